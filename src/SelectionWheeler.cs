/*
 * Drives a seven-slot carousel of selection elements. Awake builds the elements and slot tables,
 * SetupGentelman or SetupScenes fills them from the visible list, and OnSelect rotates them so the
 * picked element lands in slot 0. Slots run from -3 to 3, and IndexToElement maps each slot to an
 * index in Elements; it is rebuilt on each rotation and patched in OnMovementComplete when an
 * element pushed past an end wraps to the other end. Input stays disabled from OnSelect until
 * seven movement completions arrive. FallDown, RiseUp, OnShowInfo and OnHideInfo chain LeanTween
 * callbacks that end by re-enabling input or calling back into NewSelectionController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectionWheeler : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake; SelectionButton reads it to check whether a pick is approved.
	/// </summary>
	public static SelectionWheeler Instance;

	public Image					Frame;
	public SelectionElement 		SelectionElementPrefab;
	public AnimationCurve			RiseUpCurve;
	public AnimationCurve			ShakeCurve;
	public AnimationCurve			InfoSlideInCurve;
	public AnimationCurve			ElementSlideInCurve;
	public Image					Portrait;

	public Sprite					InfoIcon;
	public Sprite					LockIcon;
	/// <summary>
	/// Replaced in Awake with seven freshly instantiated prefabs, so anything assigned in the
	/// inspector is discarded.
	/// </summary>
	public SelectionElement[]		Elements = new SelectionElement[7];

	/// <summary>
	/// Entry in Positions, Widths and Colors that belongs to slot 0; slot k uses entry k +
	/// MiddleIndex.
	/// </summary>
	public int 						MiddleIndex;
	/// <summary>
	/// Running count of rotation steps: each OnSelect adds its step, and the setup methods reduce
	/// it modulo the element count to decide which element gets which list entry.
	/// </summary>
	public int 						Offset;
	/// <summary>
	/// List positions passed to an element when it wraps to slot 3 (right) or slot -3 (left) in
	/// OnMovementComplete.
	/// </summary>
	public int 						RightIndexOnList;
	public int 						LeftIndexOnList;

	/// <summary>
	/// Nine entries, so entries 0 and 8 lie beyond the seven visible slots; the loops in this class
	/// only touch entries 1 to 7.
	/// </summary>
	[HideInInspector]
	public float[] 					Positions = new float[9];
	[HideInInspector]
	public float[] 					Widths = new float[9];
	[HideInInspector]
	public Color[]					Colors = new Color[9];


	private bool 					InfoSliding = false;

	/// <summary>
	/// -1 means nothing is approved; both setup methods reset it, and OnSelectionApproved stores
	/// the element index of slot 0.
	/// </summary>
	private int 					ApprovedIndex = -1;

	/// <summary>
	/// Slot number to index in Elements. Between OnSelect and the wrap in OnMovementComplete it can
	/// briefly hold a key of 4 or -4.
	/// </summary>
	private Dictionary<int, int>	IndexToElement = new Dictionary<int, int>();

	void Awake () {

		Instance = this;

		Elements = new SelectionElement[7];
		for (int i = 0; i < 7; i++) {
			Elements[i] = Instantiate(SelectionElementPrefab);
			Elements[i].transform.parent = transform;
			Elements[i].transform.localPosition = Vector3.zero;
			Elements[i].transform.localScale = Vector3.one;
		}
		// Moving the frame to the last sibling draws it above the seven new elements, since later
		// UI siblings render on top.
		Frame.transform.SetAsLastSibling();	


		// Values mirror around entry 4, so slot -1 sits at -164 and slot 1 at 164; widths and
		// colors below mirror the same way.
		Positions = new float[9];
		Positions[0] = -400f;
		Positions[1] = -375f;
		Positions[2] = -288f;
		Positions[3] = -164f;
		Positions[4] = 00f;
		Positions[5] = -Positions[3];
		Positions[6] = -Positions[2];
		Positions[7] = -Positions[1];
		Positions[8] = -Positions[0];

		Widths = new float[9];
		Widths[0] = 0f;
		Widths[1] = 60f;
		Widths[2] = 90f;
		Widths[3] = 140f;
		Widths[4] = 170f;
		Widths[5] = Widths[3];
		Widths[6] = Widths[2];
		Widths[7] = Widths[1];
		Widths[8] = Widths[0];

		Colors = new Color[9];
		Colors[0] = new Color32(10, 10, 10, 255);
		Colors[1] = new Color32(50, 50, 50, 255);
		Colors[2] = new Color32(100, 100, 100, 255);
		Colors[3] = new Color32(200, 200, 200, 255);
		Colors[4] = Color.white;
		Colors[5] = Colors[3];
		Colors[6] = Colors[2];
		Colors[7] = Colors[1];
		Colors[8] = Colors[0];

		// Slot -3 starts at Elements[0] and slot 3 at Elements[6], so Elements[3] is the middle
		// after Awake.
		IndexToElement.Clear();
		IndexToElement[-3] = 0;
		IndexToElement[-2] = 1;
		IndexToElement[-1] = 2;
		IndexToElement[ 0] = 3;
		IndexToElement[ 1] = 4;
		IndexToElement[ 2] = 5;
		IndexToElement[ 3] = 6;

		MiddleIndex = 4;

		Elements[0].SetIndex(-3);
		Elements[1].SetIndex(-2);
		Elements[2].SetIndex(-1);
		Elements[3].SetIndex(0);
		Elements[4].SetIndex(1);
		Elements[5].SetIndex(2);
		Elements[6].SetIndex(3);

		// GameObject.Find looks the object up by name; without an object named EventSystem the
		// GetComponent call throws.
		EventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

		// The frame takes the middle slot's width, 170.
		Frame.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Widths[MiddleIndex]);

		InfoSliding = false;
	}

	public void SetupGentelman() {
		ApprovedIndex = -1;

		int gentelmenCount = GameState.Instance.VisibleGentelman.Count;
		// Offset % 7 lies in -6..6, so adding Elements.Length keeps the element index
		// non-negative, and reducing offset by the list length does the same for the list index.
		// Example with 10 entries and Offset 2: i = 0 puts entry 2 into Elements[2], i = 5 puts
		// entry 7 into Elements[0]. Fewer than seven entries repeat; an empty list throws
		// DivideByZeroException.
		Offset = Offset % Elements.Length;
		int offset = Offset % gentelmenCount;
		for (int i = 0; i < Elements.Length; i++) {
			string id		    = GameState.Instance.VisibleGentelman[(gentelmenCount + offset + i) % gentelmenCount];
			Google2u.GentelmenListRow row     = Google2u.GentelmenList.Instance.GetRow(id);

			Debug.Log("SetupGentelman setting " + id + " at index " + (Elements.Length + i - Offset) % Elements.Length);

			GentelmanSpritesheet gentelmanSpritesheet = new GentelmanSpritesheet(row._Spritesheet,
																   row._SpritesheetOffsetX,
																   row._SpritesheetOffsetY);
			Elements[(Elements.Length + i + Offset) % Elements.Length].SetupGentelman(id,
																					  row._Name,
																					  row._AnimationScheme,
																					  gentelmanSpritesheet,
																					  row,
																					  false);
		}

		LeftIndexOnList = 0;
		// With 10 entries this is 6; with 4 entries it is 6 % 4 = 2.
		RightIndexOnList = (Elements.Length - 1) % gentelmenCount;

		// Only the element in slot 0 is refreshed here.
		Elements[IndexToElement[0]].RefreshElement(false);
    }

	public void SetupScenes() {
		ApprovedIndex = -1;

		// Same placement as SetupGentelman, over the visible scenes, with each scene's portrait
		// taken from GameSettings by its portrait index.
		int scenesCount = GameState.Instance.VisibleScenes.Count;
		Offset = Offset % Elements.Length;
		int offset = Offset % scenesCount;
		for (int i = 0; i < Elements.Length; i++) {
			string id = GameState.Instance.VisibleScenes[(scenesCount + offset + i) % scenesCount];
			Google2u.SceneListRow row = Google2u.SceneList.Instance.GetRow(id);

			Elements[(Elements.Length + i + Offset) % Elements.Length].SetupScene(id, row, GameSettings.Instance.ScenePortraits[row._PortraitIndex]);
		}
			
		LeftIndexOnList = 0;
		RightIndexOnList = (Elements.Length - 1) % scenesCount;
	}

	void Start () {
		SetupGentelman();

		// Elements[3] holds slot 0 right after Awake.
		EventSystem.SetSelectedGameObject(Elements[3].SelectionButton.gameObject);

		EnableAllElements(false);
    }

    void Update() {
    }

	/// <summary>
	/// index is the picked element's slot relative to the middle. Every element's slot drops by
	/// index, so picking slot 1 moves it to 0 and pushes the slot -3 element to -4, which
	/// OnMovementComplete wraps to 3.
	/// </summary>
	public void OnSelect(int index) {
		SoundManager.Instance.PlayMenuSound("SlideInMed");
		EnableAllElements(false);

		// Read before the map is cleared, since the clear loses the slot lookup.
		SelectionElement selected = Elements[IndexToElement[index]];
		NewSelectionController.Instance.SetPortrait(selected, selected.IsLocked());

		IndexToElement.Clear();

		// Reset so OnMovementComplete can count the seven moves of this step.
		movementCompleteCounter = 0;

		// A two-slot jump is split into two single steps: this step moves by one, and the flag
		// replays OnSelect(±1) after all seven moves finish.
		if (index == 2) {
			ShiftBackward = true;
			index = 1;
        } else if (index == -2) {
			ShiftForward = true;
			index = -1;
        }
	
		Offset += index;

		for (int i = 0; i < 7; i ++) {
			Elements[i].SetIndexAndMove(Elements[i].Index - index);

			IndexToElement[Elements[i].Index] = i;
		}

		SelectionFrame.Instance.OnSelect(index);
	}

	/// <summary>
	/// index is taken as an element's new slot. Slot 4 or -4 is the element pushed off one end; it
	/// is re-keyed to the opposite end slot and handed that end's list position.
	/// </summary>
	public void OnMovementComplete(int index, bool jumpAndShift) {
		if (index == 4) {
			int indexOfElement = IndexToElement[index];

			IndexToElement.Remove(index);
			IndexToElement[-3] = indexOfElement;

			Elements[indexOfElement].SetIndex(-3);

			Elements[indexOfElement].Moved(LeftIndexOnList);
		}

		if (index == -4) {
			int indexOfElement = IndexToElement[index];

			IndexToElement.Remove(index);
			IndexToElement[3] = indexOfElement;

			Elements[indexOfElement].SetIndex( 3);

			Elements[indexOfElement].Moved(RightIndexOnList);
		}

		movementCompleteCounter ++;

		Debug.LogWarning("OnMovementComplete " + movementCompleteCounter);

		// Only the seventh completion re-enables input and runs a pending second step; that nested
		// OnSelect resets the counter before the flag is cleared.
		if (movementCompleteCounter == 7) {
			EnableAllElements(true);

			if (ShiftForward) {
				OnSelect(-1);
				ShiftForward = false;
			}

			if (ShiftBackward) {
				OnSelect(1);
				ShiftBackward = false;
			}
        }
    }
	
	public void OnSelectionApproved() {
		// Stores the element index, not the slot; SelectionButton ignores selection while it is
		// set.
		ApprovedIndex = IndexToElement[0];
		Elements[IndexToElement[0]].OnApprove();

		SelectionFrame.Instance.OnApprove();
	}

	public bool IsSelectionApproved() {
		return ApprovedIndex != -1;
	}

	public SelectionElement GetSelected() {
		return Elements[IndexToElement[0]];
	}

	public void FallDown() {
		
		SoundManager.Instance.PlayMenuSound("FallDownBig");

		EnableAllElements(false);

		// Outer pairs fall first, at 0.25, 0.3, 0.35, 0.4, 0.45 and 0.5 seconds; slot 0 stays, and
		// the last tween calls SelectedGentelmanFallDown to drop it.
		LeanTween.moveY(Elements[IndexToElement[-3]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 1f);
		LeanTween.moveY(Elements[IndexToElement[ 3]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 1.2f);
		LeanTween.moveY(Elements[IndexToElement[-2]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 1.4f);
		LeanTween.moveY(Elements[IndexToElement[ 2]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 1.6f);
		LeanTween.moveY(Elements[IndexToElement[-1]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 1.8f);
		LeanTween.moveY(Elements[IndexToElement[ 1]].CanvasRectTransform, -300, 0.25f).setDelay(0.25f * 2f).setOnComplete(SelectedGentelmanFallDown);

	}

	public void RiseUp() {

		SoundManager.Instance.PlayMenuSound("SlideInBig");

		NewSelectionController.Instance.OnRiseUp();

		// i from 1 to 7 gives slots -3 to 3 with their x from Positions; each starts 300 below its
		// resting height.
		for (int i = 1; i < 8; i++) {
			Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform.anchoredPosition = new Vector2(Positions[i], -300);
		}

		float timing = 0.4f;

		// Rises left to right, 0.05 seconds apart from 0.25; the frame starts with slot 0 at 0.4,
		// and the slot 3 tween, the last to start, calls OnRiseUpFinished.
		LeanTween.moveY(Elements[IndexToElement[-3]].CanvasRectTransform, 0, timing).setDelay(0.25f * 1f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[-2]].CanvasRectTransform, 0, timing).setDelay(0.25f * 1.2f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[-1]].CanvasRectTransform, 0, timing).setDelay(0.25f * 1.4f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[ 0]].CanvasRectTransform, 0, timing).setDelay(0.25f * 1.6f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[ 1]].CanvasRectTransform, 0, timing).setDelay(0.25f * 1.8f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[ 2]].CanvasRectTransform, 0, timing).setDelay(0.25f * 2f).setEase(RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[ 3]].CanvasRectTransform, 0, timing).setDelay(0.25f * 2.2f).setOnComplete(OnRiseUpFinished).setEase(RiseUpCurve);

		LeanTween.moveY(Frame.rectTransform, 0, timing).setDelay(0.25f * 1.6f).setEase(RiseUpCurve).setOnComplete(delegate () {
			SelectionFrame.Instance.ShowHands();
		});
	}

	public void SelectedGentelmanFallDown() {

		SoundManager.Instance.PlayMenuSound("FallDownCharacter");

		Elements[IndexToElement[0]].OnFallDown();
		// In a multiplayer game at STARTGAME the middle element and frame are not animated: the
		// finish handlers run at once and the frame is hidden.
		if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.STARTGAME || 
			GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) {
			LeanTween.moveLocalY(Elements[IndexToElement[0]].gameObject,  -300, 0.25f).setDelay(0.1f).setOnComplete(OnFallDownFinished);
        } else {
			OnFallDownFinished();
        }

		SelectionFrame.Instance.HideHands();
		if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.STARTGAME ||
            GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) {
            LeanTween.moveY(Frame.rectTransform,  -300, 0.25f).setDelay(0.1f).setOnComplete(delegate () {
                SelectionFrame.Instance.OnFallDownFinished();
            });
        } else {
			Frame.gameObject.SetActive(false);
			SelectionFrame.Instance.OnFallDownFinished();
        }
	}

	void OnFallDownFinished() {
		NewSelectionController.Instance.OnFallDownFinished();
		EventSystem.SetSelectedGameObject(Elements[IndexToElement[0]].SelectionButton.gameObject);
	}

	void OnRiseUpFinished() {
		NewSelectionController.Instance.OnRiseUpFinished();
		EnableAllElements(true);
	}

	public void OnShowInfo() {
		InfoSliding = true;

		EnableAllElements(false);
		SoundManager.Instance.PlayMenuSound("SlideInBig");

		float timing = 0.25f;

		// Gap between the middle element and the panel edge, less 5. Example: panel 800 wide,
		// middle 170 wide gives (800 - 170) / 2 - 5 = 310.
		float distance = (GetComponent<RectTransform>().rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x) / 2f - 5f;

		// Slots -3 to -1 shift left and slots 1 to 3 shift right by that distance, while the
		// middle element and frame go to x = -distance to make room for the info panel.
		for (int i = 1; i < 4; i++) {
			LeanTween.moveX(Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform, Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform.anchoredPosition.x - distance, timing);
		}
		for (int i = 5; i < 8; i++) {
			LeanTween.moveX(Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform, Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform.anchoredPosition.x + distance, timing);
		}

		SelectionFrame.Instance.HideHands();
        LeanTween.moveX(Frame.rectTransform, -distance, timing);
		LeanTween.moveX(Elements[IndexToElement[0]].CanvasRectTransform, -distance, timing).setOnComplete(InfoSlideIn);
	}

	void InfoSlideIn() {
		// The info panel stops just right of the middle element, at its width plus 10.
		LeanTween.moveX(NewSelectionController.Instance.Info.RectTransform, Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x + 10, 0.5f).setEase(InfoSlideInCurve).setOnComplete(OnInfoSlideInFinished);
	}

	void OnInfoSlideInFinished() {
		OnInfoSlidingFinished();
		Elements[IndexToElement[0]].Shake();
		Elements[IndexToElement[0]].OnInfo(true);
    }

	/// <summary>
	/// Runs when a show or hide slide ends. With info open only the middle element takes input and
	/// keeps selection; otherwise every element is enabled.
	/// </summary>
	void OnInfoSlidingFinished() {
		InfoSliding = false;

		if (NewSelectionController.Instance.IsInfo()) {
			NewSelectionController.Instance.EnableBottomButtons(enabled);
			Elements[IndexToElement[0]].Enable(true);
            EventSystem.SetSelectedGameObject(Elements[IndexToElement[0]].SelectionButton.gameObject);
		} else {
			EnableAllElements(true);
		}
	}

	public void OnHideInfo() {
		InfoSliding = true;

		EnableAllElements(false);
		SoundManager.Instance.PlayMenuSound("SlideInBig");

		float timing = 0.3f;

		// Slots -3 to 0 return to their Positions at once; slots 1 to 3 wait until the info panel
		// reaches x = 800 and OnInfoSlideOutFinished brings them back.
		for (int i = 1; i < 5; i++) {
			LeanTween.moveX(Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform, Positions[i], timing).setEase(ElementSlideInCurve);
		}

		SelectionFrame.Instance.ShowHands();
		LeanTween.moveX(Frame.rectTransform, Positions[MiddleIndex], timing).setEase(ElementSlideInCurve);
		LeanTween.moveX(NewSelectionController.Instance.Info.RectTransform, 800, 0.5f).setOnComplete(OnInfoSlideOutFinished);
	}

	void OnInfoSlideOutFinished() {
		float timing = 0.3f;

		// Completion of the slot 1 tween ends the slide and tells the middle element that info is
		// closed.
		LeanTween.moveX(Elements[IndexToElement[5 - MiddleIndex]].CanvasRectTransform, Positions[5], timing).setEase(ElementSlideInCurve).setOnComplete(delegate () {
			OnInfoSlidingFinished();
			Elements[IndexToElement[0]].OnInfo(false);
        });

		for (int i = 6; i < 8; i++) {
			LeanTween.moveX(Elements[IndexToElement[i - MiddleIndex]].CanvasRectTransform, Positions[i], timing).setEase(ElementSlideInCurve);
		}
	}

	/// <summary>
	/// With includeBottomButtons false, NewSelectionController's bottom buttons are left as they
	/// are. Enabling also returns EventSystem selection to the slot 0 button.
	/// </summary>
	public void EnableAllElements(bool enabled, bool includeBottomButtons = true) {

		if (includeBottomButtons) {
			NewSelectionController.Instance.EnableBottomButtons(enabled);
        }
		SelectionFrame.Instance.EnableHandButtons(enabled);

		for (int i = 0; i < 7; i++) {
			Elements[i].Enable(enabled);
		}

		if (enabled) {
			EventSystem.SetSelectedGameObject(Elements[IndexToElement[0]].SelectionButton.gameObject);
		}
	}

	public bool IsInfoSliding() {
		return InfoSliding;
	}

	/// <summary>
	/// Linear search by ID; returns the first match, or null.
	/// </summary>
	public SelectionElement GetElementByID(string id) {

		for (int i = 0; i < Elements.Length; i++) {
			if (Elements[i].ID == id) {
				return Elements[i];
            }
        }

		return null;
	}

	/// <summary>
	/// Pending second step of a two-slot jump, set in OnSelect and consumed in OnMovementComplete.
	/// </summary>
	private bool ShiftForward   = false;
	private bool ShiftBackward  = false;

	/// <summary>
	/// Counts OnMovementComplete calls since the last OnSelect.
	/// </summary>
	private int movementCompleteCounter = 0;
	private EventSystem EventSystem;
}
