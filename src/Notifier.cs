/*
 * Shows a short on-screen notification on a Text component reached through the static Instance.
 * Each Notify variant sets the text, snaps it to a start position and tweens it into place.
 * WaitAndFadeOut then holds it for GameSettings.NotifierTimeout before fading and lifting it away,
 * and Hide deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Notifier : MonoBehaviour
{
    public static Notifier Instance;
    private Text Text;
    /// <summary>
    /// Start point sits 30 units above the resting ToPosition, so each notification drops into
    /// place with the easeOutBack overshoot.
    /// </summary>
    private Vector2 DefaultPosition = new Vector2(0f, 140f);
    private Vector3 ToPosition = new Vector3(0f, 110f, 0f);
    private Vector3 FadeOutPosition = new Vector3(0f, 250f, 0f);

    private void Awake()
    {
        Instance = this;
        Text = GetComponent<Text>();
    }

    public void Notify(Atom atom, int value)
    {
        gameObject.SetActive(true);

        // An atom whose Text is "fire" with value 3 shows "FIRE X 3".
        Text.text = atom.Text.ToUpper() + " X " + value;
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.move(Text.rectTransform, ToPosition, 0.25f).setOnComplete(WaitAndFadeOut).setEase(LeanTweenType.easeOutBack);
        LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
    }

    public void Notify(string text)
    {

        gameObject.SetActive(true);

        Text.text = text;
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.move(Text.rectTransform, ToPosition, 0.25f).setOnComplete(WaitAndFadeOut).setEase(LeanTweenType.easeOutBack);
        LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
    }

    public void NotifyLoc(string key)
    {
        gameObject.SetActive(true);

        Text.text = I2.Loc.ScriptLocalization.Get(key);
        Text.rectTransform.anchoredPosition = DefaultPosition;
        LeanTween.move(Text.rectTransform, ToPosition, 0.25f).setOnComplete(WaitAndFadeOut).setEase(LeanTweenType.easeOutBack);
        LeanTween.textAlpha(Text.rectTransform, 1f, 0.25f);
    }

    private void WaitAndFadeOut()
    {
        // Fade and rise share the same delay, so both begin together once the timeout has passed;
        // Hide is the completion callback of the 1-second rise.
        LeanTween.textAlpha(Text.rectTransform, 0f, 0.5f).setDelay(GameSettings.Instance.NotifierTimeout);
        LeanTween.move(Text.rectTransform, FadeOutPosition, 1f).setOnComplete(WaitAndFadeOut).setDelay(GameSettings.Instance.NotifierTimeout).setOnComplete(Hide);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
