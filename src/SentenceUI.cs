/*
 * Shows one character's line of uppercase text in a bubble that types in letter by letter, scrolls
 * a window of about MaxCharsInLine characters over longer text, and resizes between MinWidth and
 * MaxWidth. Update runs one mode per frame, in priority order: typing (followed by a red highlight
 * pause, then the listener is notified), automatic sliding toward SlideToIndex, and mouse-drag
 * sliding that springs back on release. Widths are pushed in through UpdateImage. Expansion is
 * asynchronous: Expand asks SentenceUIController, which later calls OnExpanded, so AddText and Hit
 * calls made while Expanding are stored and replayed there.
 */
using UnityEngine;
using UnityEngine.UI;

public class SentenceUI : MonoBehaviour
{
	/// <summary>
	/// Seconds between typed characters.
	/// </summary>
	private float TypingTimeThreshold = StandardTypingTimeThreshold;
	private const float StandardTypingTimeThreshold = 0.025f;
	public static float MinWidth = 60f;
	public static float MaxWidth = 395f;
	public static float Distance = 15f;
	public static float SubMin = 10f;
	private static int MaxCharsInLine = 103;
	private Text TextUI;
	private Image ImageUI;
	private Mask ClipperUI;
	private string Text;
	private bool Expanded;
	private bool TypingText;
	private int CurrentIndex;
	private float TypingTimePassed;
	private float RedTextTimeThreshold;
	private bool Highlighting;
	private bool Sliding;
	private int SlideToIndex;
	/// <summary>
	/// Index in Text of the first character shown in the window; the sliding code and the dot
	/// prefixes are based on it.
	/// </summary>
	private int FirstLetterIndex;
	private bool StartTextFromBeginning;
	private bool SlidingByMouse;
	private int PreviousFirstLetterIndex;
	private bool IgnoreFirstSlideByMouse;
	private float SlidingTimeThreshold = 0.025f;
	private bool Expanding;
	private bool WaitingForExpand;
	private string AddWhenExpanded;
	private ITypingListener TypingListenerWhenExpanded;
	public bool Hitting;
	private bool HitWhenExpanded;
	private ITypingListener TypingListener;
	public PersonController GentelmanController;
	private void Awake()
	{
		ImageUI = GetComponentInChildren<Image>();
		ClipperUI = GetComponentInChildren<Mask>();
		TextUI = ClipperUI.GetComponentInChildren<Text>();
		ImageUI.color = Color.gray;
		Expanded = false;
		TypingText = false;
		SlidingByMouse = false;
		IgnoreFirstSlideByMouse = false;
		Expanding = false;
		WaitingForExpand = false;
		PreviousFirstLetterIndex = 0;
		Hitting = false;
		HitWhenExpanded = false;
	}
	private void Update()
	{
		if (TypingText)
		{
			// Uses unscaled time when the game is paused, so typing still advances at timeScale 0.
			TypingTimePassed += ((!(Time.timeScale > 0f)) ? Time.unscaledDeltaTime : Time.deltaTime);
			if (!Highlighting)
			{
				if (TypingTimePassed > TypingTimeThreshold)
				{
					TypingTimePassed = 0f;
					// Past the window, the whole line is redrawn as a tail. For example, with
					// CurrentIndex 110 the window starts at 7 and shows "..." plus characters 7 to
					// 110.
					if (CurrentIndex > MaxCharsInLine)
					{
						FirstLetterIndex = CurrentIndex - MaxCharsInLine;
						TextUI.text = CalculateDots(CurrentIndex) + Text.Substring(CurrentIndex - MaxCharsInLine, MaxCharsInLine + 1);
					}
					else
					{
						FirstLetterIndex = 0;
						TextUI.text += Text[CurrentIndex];
					}
					CurrentIndex++;
				}
				// RedTextTimeThreshold is measured on the same timer, so the red highlight lasts
				// PauseBetweenTurns seconds after the last character.
				if (CurrentIndex == Text.Length)
				{
					RedTextTimeThreshold = TypingTimePassed + GameSettings.Instance.PauseBetweenTurns;
					Highlighting = true;
					TextUI.color = Color.red;
				}
			}
			else if (TypingTimePassed > RedTextTimeThreshold)
			{
				// The highlight pause is over: restore black text, stop typing mode, then notify
				// the listener.
				TextUI.color = Color.black;
				TypingText = false;
				if (TypingListener != null)
				{
					TypingListener.OnTypingFinished();
				}
			}
		}
		else if (Sliding)
		{
			TypingTimePassed += ((!(Time.timeScale > 0f)) ? Time.unscaledDeltaTime : Time.deltaTime);
			if (TypingTimePassed > SlidingTimeThreshold)
			{
				TypingTimePassed = 0f;
				// Moves one character per tick toward SlideToIndex, left here and right in the
				// else branch.
				if (FirstLetterIndex > SlideToIndex)
				{
					FirstLetterIndex--;
					string dots = CalculateDots(FirstLetterIndex);
					string backDots = CalculateBackDots(FirstLetterIndex);
					TextUI.text = dots + Text.Substring(FirstLetterIndex, MaxCharsInLine - dots.Length - backDots.Length) + backDots;
				}
				else
				{
					FirstLetterIndex++;
					// Reaching the end of the text shows the tail without trailing dots and stops
					// sliding, even if SlideToIndex lies further on.
					if (FirstLetterIndex + MaxCharsInLine >= Text.Length)
					{
						TextUI.text = CalculateDots(FirstLetterIndex) + Text.Substring(FirstLetterIndex);
						Sliding = false;
					}
					else
					{
						string dots = CalculateDots(FirstLetterIndex);
						string backDots = CalculateBackDots(FirstLetterIndex);
						TextUI.text = dots + Text.Substring(FirstLetterIndex, MaxCharsInLine - dots.Length - backDots.Length) + backDots;
					}
				}
				if (FirstLetterIndex == SlideToIndex)
				{
					Sliding = false;
				}
			}
		}
		else if (Input.GetMouseButton(0) && Expanded && !IgnoreFirstSlideByMouse)
		{
			// Mouse dragging only applies while expanded and when the press did not begin before
			// SetSpeaking. Text that fits in one line never scrolls.
			if (Text.Length <= MaxCharsInLine)
			{
				return;
			}
			float axis = Input.GetAxis("Mouse X");
			if (!SlidingByMouse)
			{
				// Remembers where the drag started so that releasing the button can spring back
				// there.
				PreviousFirstLetterIndex = FirstLetterIndex;
				SlidingByMouse = true;
			}
			if (axis > 0f && FirstLetterIndex + MaxCharsInLine < Text.Length)
			{
				// The jump scales with the remaining text. For example, with a 200-character text,
				// FirstLetterIndex 50 and axis 0.1, the target is 50 + 15 = 65.
				SlideTextTo(FirstLetterIndex + (int)((Text.Length - FirstLetterIndex) * Mathf.Clamp(axis, -1f, 1f)));
			}
			else if (axis < 0f && FirstLetterIndex > 0)
			{
				// The jump scales with the hidden prefix. For example, with FirstLetterIndex 50
				// and axis -0.2, the target is 50 - 10 = 40.
				SlideTextTo(FirstLetterIndex + (int)(FirstLetterIndex * Mathf.Clamp(axis, -1f, 1f)));
			}
		}
		else
		{
			if (Input.GetMouseButton(0))
			{
				return;
			}
			// The button has been released, so the next press may drag again, and any drag slides
			// back to its start position.
			IgnoreFirstSlideByMouse = false;
			if (SlidingByMouse && Expanded)
			{
				SlideTextTo(PreviousFirstLetterIndex, forceSlide: true);
				SlidingByMouse = false;
			}
		}
	}
	public void SetSpeaking(bool active, bool startTextFromBeginning = false, bool slideAutomaticalyToRight = false)
	{
		StartTextFromBeginning = startTextFromBeginning;
		SlidingByMouse = false;
		Sliding = false;
		TypingText = false;
		// If the button is already held when the speaker changes, that press is ignored until it
		// is released.
		IgnoreFirstSlideByMouse = Expanded && Input.GetMouseButton(0);
		if (active)
		{
			Expand(slideAutomaticalyToRight);
		}
	}
	public void Expand(bool slideAutomaticalyToRight = false)
	{
		Debug.Log("Expand " + Expanded);
		if (!Expanded)
		{
			Expanding = true;
			// The controller animates the width and finishes by calling OnExpanded.
			SentenceUIController.Instance.Expand(this, slideAutomaticalyToRight);
		}
	}
	public void SetExpanding()
	{
		Expanding = true;
	}
	private void Collapse()
	{
	}
	public void Hit()
	{
		// While expanding, the hit is deferred and OnExpanded replays it.
		if (!Expanding)
		{
			Debug.Log("Hit " + GentelmanController.Index);
			Hitting = true;
			SentenceUIController.Instance.Hit(this);
		}
		else
		{
			HitWhenExpanded = true;
		}
	}
	public void OnBeingHit()
	{
		Debug.Log("OnBeingHit " + GentelmanController.Index);
		Hitting = true;
	}
	public void OnHitFinished()
	{
		Debug.Log("OnHitFinished " + GentelmanController.Index);
		Hitting = false;
	}
	public void LowLevelUpdateImage(float width)
	{
		ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		ClipperUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width - 30f);
	}
	/// <summary>
	/// While Hitting, only the background is resized and the text stays untouched. Otherwise,
	/// widths that move against the current transition are dropped: shrinking below MaxWidth while
	/// expanding, and growing above MinWidth while collapsing.
	/// </summary>
	public void UpdateImage(float width)
	{
		if (!Hitting)
		{
			ClipperUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width - 30f);
		}
		if (Hitting)
		{
			ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			return;
		}
		if (Expanding)
		{
			if (width < ImageUI.rectTransform.sizeDelta.x && width < MaxWidth)
			{
				return;
			}
		}
		else
		{
			if (Hitting)
			{
				return;
			}
			if (width > ImageUI.rectTransform.sizeDelta.x && width > MinWidth)
			{
				return;
			}
		}
		ImageUI.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		float factor;
		if (width >= MaxWidth)
		{
			factor = 1f;
		}
		else if (width <= MinWidth)
		{
			factor = 0f;
		}
		else
		{
			// For example, width 227.5 gives (227.5 - 60) / 335 = 0.5.
			factor = (width - MinWidth) / (MaxWidth - MinWidth);
		}
		if (factor == 0f)
		{
			// Collapsed placeholder: empty when there is no text, "(...)" if the character has
			// continued, "...!" if they passed, otherwise "...".
			TextUI.text = ((Text.Length != 0) ? ((!GentelmanController.HasContinued()) ? ((!GentelmanController.HasPassed()) ? "..." : "...!") : "(...)") : string.Empty);
			FirstLetterIndex = 0;
		}
		else if (StartTextFromBeginning)
		{
			// Reveals a prefix in proportion to the width. Once it exceeds MaxCharsInLine * factor
			// characters, it is capped there and trailing dots are added.
			int visibleLength = (int)(Text.Length * factor);
			if (visibleLength > (int)(MaxCharsInLine * factor))
			{
				TextUI.text = Text.Substring(0, (int)(MaxCharsInLine * factor)) + CalculateBackDots(0);
			}
			else
			{
				TextUI.text = Text.Substring(0, visibleLength);
			}
			FirstLetterIndex = 0;
		}
		else
		{
			// Reveals text ending at the proportional point. For example, with 200 characters and
			// factor 0.5, visibleLength is 100, the cap is 51, and FirstLetterIndex becomes 49.
			int visibleLength = (int)(Text.Length * factor);
			if (visibleLength > (int)(MaxCharsInLine * factor))
			{
				FirstLetterIndex = visibleLength - (int)(MaxCharsInLine * factor);
				TextUI.text = CalculateDots(FirstLetterIndex) + Text.Substring(FirstLetterIndex, (int)(MaxCharsInLine * factor));
			}
			else
			{
				FirstLetterIndex = 0;
				TextUI.text = Text.Substring(0, visibleLength);
			}
		}
		ImageUI.color = Color.Lerp(Color.gray, Color.white, factor);
	}
	public void OnExpanded(bool expandAndSlide)
	{
		Expanding = false;
		Expanded = true;
		if (WaitingForExpand)
		{
			// Replays text that AddText received during the expansion.
			AddText(AddWhenExpanded, TypingListenerWhenExpanded);
			WaitingForExpand = false;
			AddWhenExpanded = string.Empty;
			TypingListenerWhenExpanded = null;
		}
		if (expandAndSlide)
		{
			// Slides to the end at 0.25 seconds per character; forced, so short distances still
			// slide.
			SlideTextTo(Text.Length - 1, forceSlide: true, 0.25f);
		}
		if (HitWhenExpanded)
		{
			HitWhenExpanded = false;
			Hit();
		}
	}
	public void OnStartCollapsing()
	{
		Expanded = false;
		Expanding = false;
	}
	public void OnMiddle(bool expanding)
	{
		Expanded = false;
		Expanding = expanding;
	}
	public bool IsExpanded()
	{
		return Expanded;
	}
	public void SetText(string text)
	{
		Text = text.ToUpper();
		// When collapsed with non-empty text, nothing is redrawn here; UpdateImage redraws it on
		// the next width change.
		if (Expanded || Text.Length == 0)
		{
			if (text.Length > MaxCharsInLine)
			{
				TextUI.text = CalculateDots(text.Length - MaxCharsInLine) + text.Substring(text.Length - MaxCharsInLine).ToUpper();
			}
			else
			{
				TextUI.text = Text;
			}
		}
	}
	public void AddText(string text, ITypingListener typingListener)
	{
		// During expansion the text is queued, and a later queued call overwrites an earlier one.
		if (Expanding)
		{
			WaitingForExpand = true;
			AddWhenExpanded = text.ToUpper();
			TypingListenerWhenExpanded = typingListener;
		}
		else if (text.Length > 0)
		{
			TypingListener = typingListener;
			// Typing starts at the old end, so only the appended part is typed. Empty text outside
			// expansion starts nothing, and the listener is never called.
			CurrentIndex = Text.Length;
			Text += text.ToUpper();
			TypingText = true;
			Highlighting = false;
			TypingTimePassed = 0f;
		}
	}
	public string GetText()
	{
		return Text;
	}
	public void SetColor(Color color)
	{
		TextUI.color = color;
	}
	public Transform GetTransform()
	{
		return TextUI.transform;
	}
	public void SlideTextTo(int index, bool forceSlide = false, float slidingTimeThreshold = 0.025f)
	{
		// Slides only when the text overflows the line and the target differs. Moving right also
		// requires the window end to be within the text and, unless forced, a target at least half
		// a window ahead.
		if (Text.Length > MaxCharsInLine && FirstLetterIndex != index && ((FirstLetterIndex >= index || FirstLetterIndex + MaxCharsInLine <= Text.Length) && (FirstLetterIndex >= index || FirstLetterIndex + MaxCharsInLine / 2 <= index || forceSlide)))
		{
			SlideToIndex = index;
			Sliding = true;
			TypingTimePassed = 0f;
			SlidingTimeThreshold = slidingTimeThreshold;
		}
	}
	private string CalculateDots(int index)
	{
		// Returns one dot per hidden character, up to three.
		switch (index)
		{
		case 0:
			return string.Empty;
		case 1:
			return ".";
		case 2:
			return "..";
		default:
			return "...";
		}
	}
	private string CalculateBackDots(int index)
	{
		// Counts the characters hidden after the window. For example, a 110-character text at
		// index 0 hides 7, giving "...".
		return CalculateDots(Text.Length - MaxCharsInLine - index);
	}
	private void OnGUI()
	{
	}
	public void SetColor(float factor)
	{
		ImageUI.color = Color.Lerp(Color.gray, Color.white, factor);
	}
	public float GetWidth()
	{
		return ImageUI.rectTransform.sizeDelta.x;
	}
	public void Clear()
	{
		ImageUI.color = Color.gray;
		TextUI.text = string.Empty;
	}
}
