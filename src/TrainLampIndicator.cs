/*
 * Marks the turn by lighting one lamp. OnRoundBegin lights the lamp at the round index, Switch
 * plays the Turn sound and moves the light to the next lamp, and Disable switches every lamp off.
 */
using UnityEngine;

public class TrainLampIndicator : Indicator
{
	public SpriteRenderer[] Lamps;

	int CurrentLamp;


	public override void Disable()
	{
		for (int i = 0; i < Lamps.Length; i++)
		{
			Lamps[i].gameObject.SetActive(false);
		}
	}

    public override void OnRoundBegin(int index)
    {
        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Turn");
		CurrentLamp = index;
		Lamps[CurrentLamp].gameObject.SetActive(true);
	}

	public override void Switch()
	{
        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Turn");
		Lamps[CurrentLamp].gameObject.SetActive(false);
		// Wraps around past the last lamp: with 3 lamps, lamp 2 moves to lamp 0.
		CurrentLamp = (CurrentLamp + 1) % Lamps.Length;
		Lamps[CurrentLamp].gameObject.SetActive(true);
	}
}
