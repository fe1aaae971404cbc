/*
 * Binds a volume slider and an ON/OFF button to one exposed AudioMixer parameter. Slider values
 * from 0 to 1 map linearly from SoundManager.MinMixerValue up to the parameter's default, and each
 * change is written to the mixer and stored through GameState. The button tweens the slider down
 * to 0 or back to the remembered value.
 */
using UnityEngine;
using UnityEngine.Audio;
using I2.Loc;
using UnityEngine.UI;

public class MainMenuSlider : MonoBehaviour
{
    public AudioMixer Mixer;
	public string MixerParameter;
	public Slider Slider;
	public Button Button;
	private Text ButtonText;
	private bool On = true;

	// Use this for initialization
	void Start ()
	{
		this.Button.onClick.AddListener(this.OnOnOff);
		this.ButtonText = this.Button.GetComponentInChildren<Text>();

		this.Slider.onValueChanged.AddListener(this.OnSliderValueChanged);
		float v = 0.5f;
		GameState.Instance.Touch();
        this.Mixer.GetFloat(MixerParameter, out v);
        // The listener is already attached, so setting Slider.value here also writes the value
        // back to the mixer and GameState. For a range of -80 to 0, a mixer value of -40 gives
        // 0.5.
        this.Slider.value = (v - SoundManager.MinMixerValue) / (SoundManager.Instance.DefaultAudioValues[MixerParameter] - SoundManager.MinMixerValue);
		if (this.Slider.value == 0f)
		{
			this.On = false;
			this.ButtonText.text = "OFF";
		}
	}

	private void OnOnOff()
	{

		if (this.On)
		{
			this.On = false;
			// Saved so that switching back on can restore it. The button stays disabled for the
			// 0.25 s tween, and the OFF label is set by OnSliderValueChanged once the value
			// reaches 0.
			SoundManager.Instance.PreviousAudioValues[this.MixerParameter] = this.Slider.value;

			this.Button.interactable = false;
			LeanTween.value(this.gameObject, (v) =>
			{
				this.Slider.value = v;
			}, this.Slider.value, 0f, 0.25f).setOnComplete(() =>
			{
				this.Button.interactable = true;
			});
		}
		else
		{
			this.On = true;

			float v;
			if (!SoundManager.Instance.PreviousAudioValues.TryGetValue(this.MixerParameter, out v))
			{
				// With no remembered value, the slider is restored to 1, the parameter's default
				// level.
				v = 1f;
			}

			this.Button.interactable = false;
			LeanTween.value(this.gameObject, (val) =>
			{
				this.Slider.value = val;
			}, this.Slider.value, v, 0.25f).setOnComplete(() =>
			{
				this.Button.interactable = true;
			});
			this.ButtonText.text = "ON";
		}
	}

	private void OnUpdateSlider(float value)
	{
		this.Slider.value = value;
	}

	private void OnSliderValueChanged(float value)
	{
        this.Mixer.SetFloat(MixerParameter, SoundManager.MinMixerValue + (value * (SoundManager.Instance.DefaultAudioValues[MixerParameter] - SoundManager.MinMixerValue)));
		GameState.Instance.SetAudioSetting(MixerParameter, value);
		if (value == 0f)
		{
			this.On = false;
			this.ButtonText.text = "OFF";
		}
		else
		{
			this.On = true;
			this.ButtonText.text = "ON";
		}
	}
}
