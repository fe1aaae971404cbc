/*
 * Slides a two-button row vertically with LeanTween. Awake saves the resting anchored y, and
 * SetupUnderCamera drops the row 200 units. FallDown locks both buttons and moves the row to y
 * -200 in 0.4 s after the delay. GetUp returns it to the saved y in 0.5 s on the shared curve and
 * unlocks the buttons only when that tween completes.
 */
using UnityEngine;

public class MainMenuHorizontalButtonPanel : MonoBehaviour
{
	public MainMenuButton Left;
	public MainMenuButton Right;

	private RectTransform Rect;
	private float DefaultY = 0;

	private void Awake()
	{
		this.Rect = this.GetComponent<RectTransform>();
		this.DefaultY = this.Rect.anchoredPosition.y;
	}

	public void SetupUnderCamera()
	{
		Vector2 pos = this.Rect.anchoredPosition;
		pos.y -= 200f;
		this.Rect.anchoredPosition = pos;
	}

	public void FallDown(float delay)
	{
		this.Left.CanOnClick = false;
		this.Right.CanOnClick = false;

		LeanTween.moveY(this.Rect, -200f, 0.4f).setDelay(delay);
	}

	public void GetUp(float delay)
	{
		LeanTween.moveY(this.Rect, this.DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve).setOnComplete(this.OnGetUp);
	}

	private void OnGetUp()
	{
		this.Left.CanOnClick = true;
		this.Right.CanOnClick = true;
	}
}
