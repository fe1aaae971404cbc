/*
 * Shows a side label that fades in and, after two seconds, fades out, deactivates and reports to
 * its controller with its index. NotifyPermanent instead shows a combo count that stays until
 * FadeOut is called. Awake records the label's resting position, and each notification restarts
 * from that position.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideNotifierUI : MonoBehaviour
{
	private SideNotifierUIController Controller;
	private int Index;
	private Text Text;
	private Vector2 DefaultPosition = new Vector2(0f, 0f);
	private Vector3 ToPosition = new Vector3(210f, 0f, 0f);
	private Vector3 FadeOutPosition = new Vector3(0f, 0f, 0f);
	private void Awake()
	{
		Text = GetComponent<Text>();
		Vector2 anchoredPosition = Text.rectTransform.anchoredPosition;
		DefaultPosition = anchoredPosition;
		// Keeps the label's own vertical position for the target points.
		ToPosition = new Vector3(ToPosition.x, anchoredPosition.y, 0f);
		FadeOutPosition = new Vector3(FadeOutPosition.x, anchoredPosition.y, 0f);
	}
	public void Setup(SideNotifierUIController controller, int index)
	{
		Controller = controller;
		Index = index;
	}
	public void Notify(string text)
	{
		base.gameObject.SetActive(value: true);
		Text.text = text;
		Text.rectTransform.anchoredPosition = DefaultPosition;
		LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
		// Schedules the fade-out that eventually hands the label back through Hide.
		LeanTween.delayedCall(2f, FadeOut);
	}
	public void UpdateCombo(Atom atom, int value)
	{
		Text.text = atom.ComboDesc.ToUpper() + " X " + value;
	}
	public void NotifyPermanent(Atom atom, int value)
	{
		base.gameObject.SetActive(value: true);
		UpdateCombo(atom, value);
		Text.rectTransform.anchoredPosition = DefaultPosition;
		LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
	}
	private void WaitAndFadeOut()
	{
		LeanTween.textAlpha(Text.rectTransform, 0f, 0.5f).setDelay(0.5f);
	}
	public void FadeOut()
	{
		LeanTween.textAlpha(Text.rectTransform, 0f, 0.5f).setOnComplete(Hide);
	}
	private void Hide()
	{
		base.gameObject.SetActive(value: false);
		// Tells the controller that this slot is free again.
		Controller.NotifierReady(this, Index);
	}
}
