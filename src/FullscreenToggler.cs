/*
 * Toggles fullscreen from a UI button and keeps the button's ON/OFF label in step. IsFullScreen is
 * seeded from Screen.fullScreen in Awake and afterwards changes only in OnToggleFullscreenButton.
 * The label is written once on the first LateUpdate and again after each toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullscreenToggler : MonoBehaviour {

	public GameObject FullScreenButton;

	private int PreviousScreenWidth = -1;
	private int PreviousScreenHeight = -1;
	private bool WasFirstLateUpdate = false;
	private bool IsFullScreen = false;

	private void Awake()
	{
		IsFullScreen = Screen.fullScreen;

	}

	void LateUpdate () 
	{
		if (!WasFirstLateUpdate)
		{
			this.UpdateFullscreenButton();
			WasFirstLateUpdate = true;
		}

	}

	public void OnToggleFullscreenButton()
	{
		// The windowed size is saved so that leaving fullscreen can restore it; fullscreen uses
		// the last entry of Screen.resolutions.
		if (!this.IsFullScreen)
		{
			this.PreviousScreenWidth = Screen.width;
			this.PreviousScreenHeight = Screen.height;
			Resolution[] availableResolutions = Screen.resolutions;
			if (availableResolutions.Length > 0)
			{
				Screen.SetResolution(availableResolutions[availableResolutions.Length - 1].width, availableResolutions[availableResolutions.Length - 1].height, true);
			}
			this.IsFullScreen = true;
			Screen.fullScreen = true;
		}
		else
		{
			Resolution[] availableResolutions = Screen.resolutions;
			if (PreviousScreenWidth != -1)
			{
				Screen.SetResolution(PreviousScreenWidth, PreviousScreenHeight, false);
			}
			else if (availableResolutions.Length > 1)
			{
				Screen.SetResolution(availableResolutions[(int)(availableResolutions.Length * 0.5f)].width, availableResolutions[(int)(availableResolutions.Length * 0.5f)].height, false);
			}
			this.IsFullScreen = false;
			Screen.fullScreen = false;
		}

		this.UpdateFullscreenButton();
	}

	private void UpdateFullscreenButton()
	{
		const bool onState = true;
		if (!this.FullScreenButton)
		{
			return;
		}

		bool isFullScreenOnState = (this.IsFullScreen == onState);
		// Passing true includes inactive Text children, so every label under the button is
		// rewritten.
		Text[] onOffTextObjects = this.FullScreenButton.GetComponentsInChildren<Text>(true);
		foreach (Text textObj in onOffTextObjects)
		{
			if (isFullScreenOnState)
			{
				textObj.text = "ON";
			}
			else
			{
				textObj.text = "OFF";
			}
		}

	}
}
