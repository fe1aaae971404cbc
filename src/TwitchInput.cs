/*
 * InputField that swaps to the Selected sprite on hover when interactable and back to Normal on
 * exit, unless it is focused and being edited. IsDuringEditing turns on with a click or a value
 * change and off at end edit. End edit also calls VerticalButtonPanel.OnDeselect with Index and
 * restores the Normal sprite. GetValue returns the typed text.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TwitchInput : InputField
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
		this.DefaultY = this.Rect.anchoredPosition.y;
		this.onEndEdit.AddListener(this.OnEndEdit);
		this.onValueChanged.AddListener(this.OnValueChange);
		this.MyImage = this.GetComponent<Image>();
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

	public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		if (this.interactable)
			this.MyImage.sprite = Selected;
	}

	public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
		// Keeps the Selected sprite only while the field is focused and IsDuringEditing is set; if
		// either is false, the Normal sprite is restored.
		if (!this.isFocused || !this.IsDuringEditing)
		{
			this.MyImage.sprite = Normal;
		}

	}

	public string GetValue()
	{
		return this.text;
	}
}
