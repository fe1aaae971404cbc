/*
 * A main-menu button built on Unity's Button that reports hover, selection and clicks to
 * VerticalButtonPanel.Instance by its Index and plays menu sounds through SoundManager. Awake
 * caches components, the starting width and Y, and the text and icon colors; the other methods
 * tween the width for selection and the Y for falling and rising. CanOnClick gates clicks: Update
 * clears it on any frame where the anchored position changed and sets it again on a still frame,
 * so clicks are ignored while the button moves.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.EventSystems;

public class MainMenuButton : Button
{
	protected override void Awake()
	{
		this.Rect = base.GetComponent<RectTransform>();
		this.Image = base.GetComponent<Image>();
		this.Text = base.GetComponentInChildren<Text>();
		this.Localization = base.GetComponentInChildren<Localize>();
		// The width and Y read here are the rest values that ScaleMe multiplies and GetUp returns
		// to, so they must be taken before any tween runs.
		this.DefaultWidth = this.Rect.sizeDelta.x;
		this.DefaultY = this.Rect.localPosition.y;
		this.DefaultY = this.Rect.anchoredPosition.y;
		if (this.Text != null)
		{
			// The disabled colors copy the active ones with alpha set to 0.5; Color is a struct,
			// so changing the copy leaves ActiveColor as it was.
			this.DisabledColor = (this.ActiveColor = this.Text.color);
			this.DisabledColor.a = 0.5f;
		}
		if (this.Icon)
		{
			this.DisabledIconColor = (this.ActiveIconColor = this.Icon.color);
			this.DisabledIconColor.a = 0.5f;
		}
		this.CanOnClick = true;
	}

	private void Update()
	{
		// PrevPos starts at zero, so a button resting anywhere else cannot be clicked on its first
		// frame.
		if (this.PrevPos != base.transform.GetComponent<RectTransform>().anchoredPosition)
		{
			this.CanOnClick = false;
			this.PrevPos = base.transform.GetComponent<RectTransform>().anchoredPosition;
		}
		else
		{
			this.CanOnClick = true;
		}
	}

	public void SetupUnderCamera()
	{
		Vector2 anchoredPosition = this.Rect.anchoredPosition;
		// The shift is relative, so each call moves the button another 200 units down.
		anchoredPosition.y -= 200f;
		this.Rect.anchoredPosition = anchoredPosition;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (this.CanOnClick)
		{
			// A click on a disabled button only plays the disabled sound and never reaches the
			// base click handling.
			if (!this.interactable)
			{
				SoundManager.Instance.PlayMenuSound("ButtonClickDisabled");
				return;
			}
			base.OnPointerClick(eventData);
		}
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (!this.interactable)
		{
			return;
		}
		// Hover goes to the panel's OnSelect with false, while a selection from the EventSystem
		// passes true.
		VerticalButtonPanel.Instance.OnSelect(this.Index, false);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		VerticalButtonPanel.Instance.OnDeselect(this.Index);
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		VerticalButtonPanel.Instance.OnSelect(this.Index, true);
		LeanTween.value(base.gameObject, this.ScaleMe, 1f, MainMenuButton.SelectedScale, 0.1f);
		SoundManager.Instance.PlayMenuSound("ButtonHighlight");
	}

	public void OnDeselect()
	{
		LeanTween.value(base.gameObject, this.ScaleMe, MainMenuButton.SelectedScale, 1f, 0.1f);
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
		this.OnDeselect();
	}

	private void ScaleMe(float factor)
	{
		// Only the width changes; for example, a button 200 wide reaches 240 at the selected scale
		// of 1.2.
		this.Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.DefaultWidth * factor);
	}

	public void OnClick()
	{
		if (this.CanOnClick)
		{
			VerticalButtonPanel.Instance.OnClick(this.Index);
			SoundManager.Instance.PlayMenuSound("ButtonClick");
		}
	}

	public void FallDown(float delay)
	{
		this.CanOnClick = false;
		LeanTween.moveY(this.Rect, -200f, 0.4f).setDelay(delay);
	}

	public void GetUp(float delay)
	{
		// Clicks are allowed again only when the rise completes, after the delay plus 0.5 seconds.
		LeanTween.moveY(this.Rect, this.DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve).setOnComplete(this.OnGetUp);
	}

	private void OnGetUp()
	{
		this.CanOnClick = true;
	}

	public void Shrink()
	{
		LeanTween.value(base.gameObject, this.ScaleMe, MainMenuButton.SelectedScale, 1f, 0.2f).setEase(VerticalButtonPanel.Instance.ShrinkingCurve);
	}

	public void SetText(string text)
	{
		this.Text.text = text;
	}

	public void SetTextAndIcon(string text, Sprite sprite)
	{
		this.Text.text = text;
		this.Icon.sprite = sprite;
	}

	public void SetIcon(Sprite sprite)
	{
		this.Icon.sprite = sprite;
	}

	public void SetTerm(string term)
	{
		this.Localization.SetTerm(term, null);
	}

	public void SetInteractable(bool interactableToSet)
	{
		this.interactable = interactableToSet;
		if (this.Text)
		{
			this.Text.color = ((!interactableToSet) ? this.DisabledColor : this.ActiveColor);
		}
		if (this.Icon)
		{
			this.Icon.color = ((!interactableToSet) ? this.DisabledIconColor : this.ActiveIconColor);
		}
	}

	private RectTransform Rect;

	private Image Image;

	private Text Text;

	private static float SelectedScale = 1.2f;

	private float DefaultWidth;

	private float DefaultY;

	public bool CanOnClick = true;

	private Vector2 PrevPos = Vector2.zero;

	private Localize Localization;

	public int Index;

	public Sprite Normal;

	public Sprite Selected;

	public Image Icon;

	private Color ActiveColor;

	private Color DisabledColor;

	private Color ActiveIconColor;

	private Color DisabledIconColor;
}
