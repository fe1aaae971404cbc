/*
 * Animates a menu text label. It remembers its anchored resting height, starts 200 units lower,
 * drops to y = -200 on FallDown and eases back to the resting height on GetUp.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLabel : MonoBehaviour
{
	RectTransform Rect;
	float DefaultY;
	public Text MyText;

	void Awake()
	{
		Rect = GetComponent<RectTransform>();
		DefaultY = Rect.localPosition.y;
		DefaultY = Rect.anchoredPosition.y;
		if (!MyText)
		{
			// Without an assigned Text, the last active child Text found is used.
			Text[] texts = GetComponentsInChildren<Text>(true);
			foreach (Text text in texts)
			{
				if (text.gameObject.GetActive())
				{
					MyText = text;
				}
			}
		}
	}

	public void SetupUnderCamera()
	{
		Vector2 pos = Rect.anchoredPosition;
		pos.y -= 200;
		Rect.anchoredPosition = pos;
	}

	public void FallDown(float delay)
	{
		LeanTween.moveY(Rect, -200, 0.4f).setDelay(delay);
	}

	public void GetUp(float delay)
	{
		LeanTween.moveY(Rect, DefaultY, 0.5f).setDelay(delay).setEase(VerticalButtonPanel.Instance.ButtonsGetUpCurve);
	}

	public void SetText(string newText)
	{
		if (MyText)
		{
			MyText.text = newText;
		}
	}
}
