/*
 * Drives one side's notification UI. This covers a pool of SideNotifierUI slots for short and
 * permanent messages, a vulnerability banner that grows, holds and shrinks through LeanTween, a
 * fail banner that also shows and applies penalty points, and a sliding waiting banner. Slots are
 * taken from the front of Notifiers and handed back through NotifierReady at their original index.
 * Banner tweens share CurrentWidth and DesiredWidth, which each step sets before it starts its
 * tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class SideNotifierUIController : MonoBehaviour
{
    /// <summary>
    /// The vulnerability and fail banners grow toward the max width and shrink back to the min.
    /// </summary>
    float VulnerabilityMaxWidth         = 300;
    float VulnerabilityMinWidth         = 100;

    public UnityEngine.UI.Image VulnerabilitiesNotifier;
    public AnimationCurve VulnerabilityCurve;
    public Sprite VulnerabilityFingerDown;
    public Sprite VulnerabilityFist;
    public UnityEngine.UI.Text VulnerabilityPoints;
    /// <summary>
    /// Start position and fully transparent colour of the points label, restored after each fail.
    /// </summary>
    Vector2 VulnerabilityPointsPosition;
    Color VulnerabilityPointsColor;

    float WaitingMaxWidth               = 250;
    float WaitingMinWidth               = 100;
    /// <summary>
    /// The x positions the waiting banner slides to when shown and when hidden.
    /// </summary>
    float WaitingShownOffset            = -30;
    float WaitingHiddenOffset           = -100;

    public UnityEngine.UI.Image WaitingNotifier;
    public UnityEngine.UI.Text WaitingNotifierText;

    Fail  Fail;

    public List<SideNotifierUI> Notifiers = new List<SideNotifierUI>();

    public UnityEngine.UI.Text VulnerabilitiesNotifierText;

    float CurrentWidth, DesiredWidth;
    float WaitingCurrentWidth, WaitingDesiredWidth;

    /// <summary>
    /// Blocks a second vulnerability banner until the current one has fully hidden.
    /// </summary>
    bool ShowingVulnerability = false;

    /// <summary>
    /// Fail count read by NotifyFail to scale the penalty; nothing here changes it.
    /// </summary>
    public int CurrentFailsCount = 0;

    int CurrentFailPoints;

	/// <summary>
	/// Gives each slot its index so NotifierReady can return it to the same place, and hides the
	/// points label by zeroing its alpha.
	/// </summary>
	void Start () 
    {
        for (int i = 0; i < Notifiers.Count; i++)
        {
            Notifiers[i].Setup(this, i);
        }

        VulnerabilityPointsPosition = VulnerabilityPoints.rectTransform.anchoredPosition;
        VulnerabilityPointsColor = VulnerabilityPoints.color;
        VulnerabilityPointsColor.a = 0;
        VulnerabilityPoints.color = VulnerabilityPointsColor;
	}
	
	void Update () 
    {
	}

    /// <summary>
    /// Takes the first free slot; with none free, the message is logged as an error and dropped.
    /// </summary>
    public void Notify(string text)
    {
        if (Notifiers.Count > 0)
        {
            SideNotifierUI notifier = Notifiers[0];
            Notifiers.RemoveAt(0);
            notifier.Notify(text);
        }
        else
        {
            Debug.LogError("Not enough notifiers...");
        }
    }

    /// <summary>
    /// Returns the slot used, or null when none is free.
    /// </summary>
    public SideNotifierUI NotifyCombo(Atom atom, int value)
    {
        return NotifyPermanent(atom, value);
    }

    SideNotifierUI NotifyPermanent(Atom atom, int value)
    {
        if (Notifiers.Count > 0)
        {
            SideNotifierUI notifier = Notifiers[0];
            Notifiers.RemoveAt(0);
            notifier.NotifyPermanent(atom, value);
            return notifier;
        }
        else
        {
            Debug.LogError("Not enough notifiers...");
            return null;
        }
    }

    /// <summary>
    /// Clamping to Count keeps the insert in range. With slots 0 to 2, if slot 2 returns while only
    /// one slot is in the list, it goes to position 1, the end.
    /// </summary>
    public void NotifierReady(SideNotifierUI notifier, int index)
    {
        Notifiers.Insert(Mathf.Min(index, Notifiers.Count), notifier);
    }

    /// <summary>
    /// Grows the banner to the max width over 0.5 s; two seconds later HideVulnerability shrinks it
    /// again.
    /// </summary>
    public void NotifyVulnerability(string text)
    {
        if (ShowingVulnerability) return;
        ShowingVulnerability = true;

        CurrentWidth                    = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        DesiredWidth                    = VulnerabilityMaxWidth;
        VulnerabilitiesNotifierText.text = text;

        LeanTween.value(gameObject, OnVulnerabilityUpdate, 0, 1, 0.5f)
        .setOnComplete(delegate { HideVulnerability(2); })
        .setEase(VulnerabilityCurve);

        SoundManager.Instance.PlayVulnerability();
    }

    /// <summary>
    /// Shows the finger-down sprite at once and the fist sprite when shrinking starts timeOffset
    /// seconds later. The width endpoints are captured now, before the delay, and
    /// OnVulnerabilityHidden ends the cycle.
    /// </summary>
    public void HideVulnerability(int timeOffset)
    {
        VulnerabilitiesNotifier.sprite = VulnerabilityFingerDown;

        CurrentWidth = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        DesiredWidth = VulnerabilityMinWidth;

        LeanTween.delayedCall(timeOffset, delegate
        {
            VulnerabilitiesNotifier.sprite = VulnerabilityFist;

            LeanTween.value(gameObject, OnVulnerabilityUpdate, 0, 1, 0.5f)
            .setOnComplete(delegate { OnVulnerabilityHidden(); });
        });
    }

    /// <summary>
    /// Linear blend of the endpoints by the tween factor: from 100 to 300, a factor of 0.5 gives
    /// 200.
    /// </summary>
    void OnVulnerabilityUpdate(float factor)
    {
        VulnerabilitiesNotifier.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentWidth + (DesiredWidth - CurrentWidth) * factor);
    }

    /// <summary>
    /// Shares the vulnerability banner, but its grow tween stops at factor 0.9, so from 100 it
    /// reaches 100 + 200 × 0.9 = 280.
    /// </summary>
    public void NotifyFail(string text, Fail fail)
    {
        Fail                            = fail;
        CurrentWidth                    = VulnerabilitiesNotifier.rectTransform.sizeDelta.x;
        DesiredWidth                    = VulnerabilityMaxWidth;
        VulnerabilitiesNotifierText.text = text;

        // Up to one fail gives the base points. Above that, the base is multiplied by the
        // multiplier raised to the count and truncated: two fails with base 10 and multiplier 1.5
        // give 10 × 2.25 = 22.5, so 22.
        if (CurrentFailsCount <= 1)
        {
            CurrentFailPoints = GameSettings.Instance.FailPoints;
        }
        else
        {
            CurrentFailPoints = (int)(GameSettings.Instance.FailPoints * Mathf.Pow(GameSettings.Instance.FailPointsMultiplierEveryNextFail, CurrentFailsCount));
        }
        VulnerabilityPoints.text = CurrentFailPoints.ToString();
        

        // Once grown, the banner holds for one second before shrinking; half a second in,
        // HidePoints applies the points and flies them off.
        LeanTween.value(gameObject, OnVulnerabilityUpdate, 0, 0.9f, 0.5f)
        .setOnComplete(delegate { HideVulnerability(1); LeanTween.delayedCall(0.5f, HidePoints); })
        .setEase(VulnerabilityCurve);

        LeanTween.alphaText(VulnerabilityPoints.rectTransform, 1f, 0.1f);
    }

    /// <summary>
    /// Applies the penalty to the stored Fail, then lifts the label to local y 125 while fading it
    /// out.
    /// </summary>
    void HidePoints()
    {
        Fail.OnInflicting(CurrentFailPoints);
        LeanTween.moveLocalY(VulnerabilityPoints.gameObject, 125, 0.1f);
        LeanTween.alphaText(VulnerabilityPoints.rectTransform, 0f, 0.1f);
        SoundManager.Instance.PlayPoints();
    }

    /// <summary>
    /// Resets the label's position and transparent colour for the next fail.
    /// </summary>
    void OnVulnerabilityHidden()
    {
        ShowingVulnerability = false;

        VulnerabilityPoints.rectTransform.anchoredPosition = VulnerabilityPointsPosition;
        VulnerabilityPoints.color = VulnerabilityPointsColor;
    }

    /// <summary>
    /// Slides the waiting banner to its shown x position; HideWaiting slides it back to the hidden
    /// one.
    /// </summary>
    public void NotifyWaiting(string text)
    {
        WaitingCurrentWidth                    = WaitingNotifier.rectTransform.sizeDelta.x;
        WaitingDesiredWidth                    = WaitingMaxWidth;
        WaitingNotifierText.text               = text;

        LeanTween.moveX(WaitingNotifier.rectTransform, WaitingShownOffset, 0.5f).setEase(VulnerabilityCurve);
    }

    public void HideWaiting()
    {
        WaitingCurrentWidth = WaitingNotifier.rectTransform.sizeDelta.x;
        WaitingDesiredWidth = WaitingMinWidth;

        LeanTween.moveX(WaitingNotifier.rectTransform, WaitingHiddenOffset, 0.5f).setEase(VulnerabilityCurve);
    }
}
