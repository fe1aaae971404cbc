/*
 * InputField for the main menu that swaps between the Normal and Selected sprites and reports
 * hover and end of editing to VerticalButtonPanel by Index. IsDuringEditing turns on with a click
 * or a value change and off at end edit, and it decides whether the Selected sprite survives
 * pointer exit. SetupUnderCamera, FallDown and GetUp slide the field like the button panels,
 * returning it to the y saved in Awake. GetPassword hands back the typed text.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MainMenuInput : InputField
{
	private RectTransform Rect;
	private Text Text;
	private float DefaultY = 0;

	public int Index = -1;

	public Sprite Normal;
	public Sprite Selected;
	private Image MyImage;

	public bool IsDuringEditing = false;

	protected override void Awake()
	{
		this.Rect = this.GetComponent<RectTransform>();
		this.Text = this.GetComponentInChildren<Text>();
		this.DefaultY = this.transform.localPosition.y;
		Vector2 pos = this.Rect.anchoredPosition;
		// DefaultY ends up as the anchored y, which is the value GetUp tweens back to.
		this.DefaultY  = pos.y;

		this.onEndEdit.AddListener(this.OnEndEdit);
		this.onValueChange.AddListener(this.OnValueChange);
		this.MyImage = this.GetComponent<Image>();
	}

	public void SetupUnderCamera()
	{
		Vector2 pos = this.Rect.anchoredPosition;
		pos.y -= 200f;
		this.Rect.anchoredPosition = pos;
	}

	public void OnEndEdit(string value)
	{
		this.IsDuringEditing = false;
		VerticalButtonPanel.Instance.OnDeselect(this.Index);
		this.MyImage.sprite = Normal;
	}

	public void OnValueChange(string value)
	{
		this.IsDuringEditing = true;
	}

	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		this.IsDuringEditing = true;
	}

	/// <summary>
	/// Base enter handling is not called; only the panel selection and the sprite change run.
	/// </summary>
	public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		VerticalButtonPanel.Instance.OnSelect(this.Index, false);
		this.MyImage.sprite = Selected;
	}

	public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		VerticalButtonPanel.Instance.OnDeselect(this.Index);
		if (!this.isFocused || !this.IsDuringEditing)
		{
			this.MyImage.sprite = Normal;
		}
	}

	public void FallDown(float delay)
	{
		LeanTween.moveY(this.Rect, -200f, 0.4f).setDelay(delay);
	}

	public void GetUp(float delay)
	{
		LeanTween.moveY(this.Rect, this.DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve);
	}

	public string GetPassword()
	{
		return this.text;
	}
}
