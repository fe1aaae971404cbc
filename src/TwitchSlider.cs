/*
 * Edits the Twitch delay in whole seconds from 0 to MaxValue, loading it from and writing it
 * directly to GameState.Instance.Data.TwitchDelay. The description comes from the
 * Twitch/SETTINGS_DELAY localization key.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwitchSlider : MonoBehaviour
{
	public Slider Slider;
	public Text DelayValueText;
	public Text DelayValueDesc;

	[HideInInspector]
	public int DelayValue = 0;

	public static int MaxValue = 60;

	// Use this for initialization
	void Start ()
	{
		this.Slider.onValueChanged.AddListener(this.OnSliderValueChanged);
		GameState.Instance.Touch();
		this.DelayValue = GameState.Instance.Data.TwitchDelay;
		this.Slider.value = (float)this.DelayValue / (float)MaxValue;
		this.DelayValueText.text = this.DelayValue + "s";
		this.DelayValueDesc.text = I2.Loc.ScriptLocalization.Get("Twitch/SETTINGS_DELAY");
	}

	private void OnUpdateSlider(float value)
	{
		this.Slider.value = value;
	}

	private void OnSliderValueChanged(float value)
	{
		// Truncates: a slider value of 0.51 gives 30.6 and stores 30 s. Setting the value in Start
		// also runs this listener.
		this.DelayValue = (int)((float)MaxValue * value);
		this.DelayValueText.text = this.DelayValue + "s";
		GameState.Instance.Data.TwitchDelay = this.DelayValue;
	}
}
