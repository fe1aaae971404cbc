/*
 * Drives two side-by-side sentence panels, Left and Right, through a single state machine: one
 * panel expands while the other collapses, one panel hits the other, queued notification texts
 * appear beside the panel that was hit, a points notification reports to a listener partway
 * through, and a message can be centred between both panels. Update hands the current State to
 * UpdateExpanding or UpdateMovement. Each of these advances ExpandingTime and, once its duration
 * has passed, calls OnUpdateFinished to choose the next state. The Set* methods and Hit fill the
 * shared two-slot arrays and CurrentThreshold, which UpdateMovement then interpolates. A Hit
 * requested while another animation is running is stored in HitWhenIdle and replayed when an
 * EXPANDING or NOTIFY_IMMEDIATE phase finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class SentenceUIController : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so it points to the most recently awakened controller.
	/// </summary>
	public static SentenceUIController Instance;

	public SentenceUI Left;
	public SentenceUI Right;

	public Text LeftNotifier;
	public Text RightNotifier;

	/// <summary>
	/// The sentence whose expansion finished last; OnHover does not expand it again.
	/// </summary>
	SentenceUI Expanded;
	/// <summary>
	/// During expansion this is the panel that grows. During a hit it is the hitting panel, and its
	/// GentelmanController receives the notification callbacks.
	/// </summary>
	SentenceUI ToExpand;
	SentenceUI ToCollapse;
	/// <summary>
	/// Seconds elapsed in the current phase, shared by every state; each Set* method, Hit and
	/// OnUpdateFinished reset it to 0.
	/// </summary>
	float ExpandingTime = 0;

	/// <summary>
	/// Makes sure the points listener fires only once per NOTIFY_POINTS phase; Hit clears it.
	/// </summary>
	bool HitNotified = false;
	float HittingTime = 0;

	public AnimationCurve ExpandingCurve;
	public AnimationCurve MiddleCurve;
	public AnimationCurve MiddleNotifyCurve;
	public AnimationCurve MiddleHitCurve;

	public AnimationCurve HittingCurve;
	public AnimationCurve HitedCurve;
	public AnimationCurve NotifyCurve;

	List<string> Notifications = new List<string>();

	/// <summary>
	/// Delay in seconds before the collapsing panel, or slot 1 in MIDDLE, starts moving.
	/// </summary>
	float CollapsingOffset = 0.02f;

	float ExpandingThreshold = 1f;

	float MiddleThreshold = 0.5f;
	float MiddleHitThreshold = 0.25f;
	float MiddleNotifyThreshold = 1f;

	float HittingThreshold = 0.5f;

	/// <summary>
	/// Slot 0 holds the active panel (expanding or hitting) and slot 1 holds the other;
	/// UpdateMovement reads all of these per-slot arrays together.
	/// </summary>
	AnimationCurve[] CurrentCurve = new AnimationCurve[2];
	float[] GotoWidth = new float[2];
	float[] CurrentWidth = new float[2];
	float[] CurrentOffset = new float[2];

	SentenceUI[] Sentences = new SentenceUI[2];

	/// <summary>
	/// Margin added to or subtracted from the half-way width in the middle states.
	/// </summary>
	float Offset = 10f;
	float PointsOffset = 30f;

	public Text MiddleText;

	bool ExpandAndSlide = false;

	enum SentenceState
	{
		IDLE,
		EXPANDING,
		HITTING,
		MIDDLE,
		MIDDLE_HIT,
		MIDDLE_NOTIFY,
		NOTIFY,
		NOTIFY_IMMEDIATE,
		NOTIFY_POINTS,
	}

    /// <summary>
    /// Duration of the current UpdateMovement phase, which also normalises curve time to the 0..1
    /// range.
    /// </summary>
    float CurrentThreshold = 0f;

	Text CurrentNotifier;

	/// <summary>
	/// Anchored position saved before the points tween moves the notifier, and restored when
	/// NOTIFY_POINTS finishes.
	/// </summary>
	Vector2 CurrentNotitierPosition;

	string MiddleMessageToSet;
	bool MiddleMessageFadeOut;
	/// <summary>
	/// Once set, MIDDLE_NOTIFY stops animating and the panels stay where they are; Middle clears
	/// it.
	/// </summary>
	bool MiddleMessageNotifyFinished = false;

	SentenceState State = SentenceState.IDLE;

	bool NotifyImmediateFlag = false;
	bool NotifyPointsFlag = false;

	IPointsInflictedListener PointsListener;
	int PointsToInflict;

	/// <summary>
	/// The latest Hit that came in while busy; an earlier deferred hit is overwritten.
	/// </summary>
	SentenceUI HitWhenIdle;

    void Awake() 
	{
		Instance = this;

		State = SentenceState.IDLE;
    }

	void Start () 
	{
		
	}

	void Update () 
	{
		// While paused, no time accumulates, so every animation freezes in place.
		if (GameBaseController.Instance == null||GameBaseController.Instance.Paused)
		{
			return;
		}

		switch(State)
		{
			case SentenceState.IDLE:

				break;
			case SentenceState.EXPANDING:
				UpdateExpanding();
				break;
			case SentenceState.HITTING:
				UpdateMovement();
				break;
			case SentenceState.MIDDLE:
				UpdateMovement();
				break;
			case SentenceState.MIDDLE_HIT:
				UpdateMovement();
				break;
			case SentenceState.MIDDLE_NOTIFY:
				// Once the middle message has finished, the state stays MIDDLE_NOTIFY with nothing
				// moving until Expand or Middle changes it.
				if(!MiddleMessageNotifyFinished)UpdateMovement();
				break;
			case SentenceState.NOTIFY:
				UpdateMovement();
				break;
			case SentenceState.NOTIFY_IMMEDIATE:
				UpdateMovement();
				break;
			case SentenceState.NOTIFY_POINTS:
				UpdateMovement();
				break;
		}
	}

	void UpdateExpanding()
    {
		ExpandingTime+= Time.deltaTime;
		// The phase lasts ExpandingThreshold + CollapsingOffset because the collapse starts
		// CollapsingOffset later. With 1 and 0.02 it ends after 1.02 s.
		if(ExpandingTime>ExpandingThreshold + CollapsingOffset)
        {
			OnUpdateFinished();
			return;
        }		

		if(ExpandingTime>CollapsingOffset && ToCollapse!=null)
        {
			// The curve is sampled on raw seconds, not on normalised time. Factor 0 gives MaxWidth
			// and factor 1 gives MinWidth.
			float factor = ExpandingCurve.Evaluate(ExpandingTime-CollapsingOffset);
			ToCollapse.UpdateImage(SentenceUI.MaxWidth-(SentenceUI.MaxWidth-SentenceUI.MinWidth)*factor);
		}

		if(ExpandingTime<=ExpandingThreshold && ToExpand!=null)
        {
			float factor = ExpandingCurve.Evaluate(ExpandingTime);
			ToExpand.UpdateImage(SentenceUI.MinWidth+(SentenceUI.MaxWidth-SentenceUI.MinWidth)*factor);

		}
	}

	void SetMiddle()
	{
		// Both panels head for half of the span minus Offset. For example, MinWidth 100 and
		// MaxWidth 500 give 300 - 10 = 290.
		GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth+(SentenceUI.MaxWidth-SentenceUI.MinWidth)/2f - Offset;

		State = SentenceState.MIDDLE;
		ExpandingTime = 0;

		Sentences[0] = ToExpand;
		Sentences[1] = ToCollapse;

		CurrentOffset[0] = 0;
		CurrentOffset[1] = CollapsingOffset;

		CurrentWidth[0] = Sentences[0].GetWidth();
		CurrentWidth[1] = Sentences[1].GetWidth();

		// The duration scales with the distance slot 0 still has to travel. At MinWidth or
		// MaxWidth it gets the full MiddleThreshold; already at the goal it gets 0.
		if(CurrentWidth[0]<GotoWidth[0])
        {
			CurrentThreshold = MiddleThreshold*(1-(CurrentWidth[0]-SentenceUI.MinWidth)/(GotoWidth[0]-SentenceUI.MinWidth));
        }
        else
        {
			CurrentThreshold = MiddleThreshold * (1-(SentenceUI.MaxWidth-CurrentWidth[0])/(SentenceUI.MaxWidth-GotoWidth[0]));
		}

		CurrentCurve[0] = CurrentCurve[1] = MiddleCurve;
	}

	void SetMiddleHit()
    {
		// Both panels start where MIDDLE left them and grow by 2*Offset past the half-way width.
		CurrentWidth[0] = CurrentWidth[1] = SentenceUI.MinWidth+(SentenceUI.MaxWidth-SentenceUI.MinWidth)/2f - Offset;

		GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2f + Offset;

		State = SentenceState.MIDDLE_HIT;
		ExpandingTime = 0;	
		
		CurrentOffset[0] = CurrentOffset[1] = 0;

		CurrentThreshold = MiddleHitThreshold;

		CurrentCurve[0] = CurrentCurve[1] = MiddleHitCurve;

		Sentences[0] = Left;
		Sentences[1] = Right;
	}

	void SetMiddleNotify()
    {
		MiddleText.text = MiddleMessageToSet;

		// Rebuilds the layout for the new text so that its sizeDelta is current before the widths
		// are computed.
		Canvas.ForceUpdateCanvases();

		CurrentWidth[0] = CurrentWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth) / 2f - Offset;

		// Each panel shrinks by half the text width, leaving a centred gap exactly as wide as the
		// message.
		GotoWidth[0] = GotoWidth[1] = SentenceUI.MinWidth + (SentenceUI.MaxWidth - SentenceUI.MinWidth)/2f - MiddleText.rectTransform.sizeDelta.x/2f;

		CurrentOffset[0] = CurrentOffset[1] = 0f;	

		CurrentThreshold = MiddleNotifyThreshold;

		CurrentCurve[0] = CurrentCurve[1] = MiddleNotifyCurve;

		State = SentenceState.MIDDLE_NOTIFY;
		ExpandingTime = 0f;	
		
		Sentences[0] = Left;
		Sentences[1] = Right;

		// Pulses the message to 1.1 scale and back once, starting at 30% of the phase.
		LeanTween.scale(MiddleText.gameObject, new Vector3(1.1f,1.1f,1.1f), 0.1f).setLoopPingPong(1).setDelay(CurrentThreshold*0.3f);
	}

	void SetNotify()
    {
		State = SentenceState.NOTIFY;
		ExpandingTime = 0f;

		// Requires a queued notification; every caller checks Notifications.Count first.
		string notification = Notifications[0].ToUpper();
		Notifications.RemoveAt(0);

		CurrentNotifier.text = notification;
		Canvas.ForceUpdateCanvases();

		float notifierWidth = CurrentNotifier.rectTransform.sizeDelta.x;

		CurrentWidth[0] = SentenceUI.MaxWidth;
		CurrentWidth[1] = SentenceUI.MinWidth;

		// Slot 0 shrinks by the notifier width to make room for the text. Sentences and
		// CurrentOffset are not reset here, so they keep the hitter/target pair and zero offsets
		// set by Hit.
		GotoWidth[0] = SentenceUI.MaxWidth-notifierWidth;
		GotoWidth[1] = SentenceUI.MinWidth;

		CurrentThreshold = 1.5f;
		CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

		SoundManager.Instance.PlayBigLetters();
	}

	void SetNotifyImmediate()
	{
		// Identical to SetNotify except for the state, which changes what OnUpdateFinished does
		// afterwards.
		State = SentenceState.NOTIFY_IMMEDIATE;
		ExpandingTime = 0f;

		string notification = Notifications[0].ToUpper();
		Notifications.RemoveAt(0);

		Debug.Log("SetNotifyImmediate "+notification);

		CurrentNotifier.text = notification;
		Canvas.ForceUpdateCanvases();

		float notifierWidth = CurrentNotifier.rectTransform.sizeDelta.x;

		CurrentWidth[0] = SentenceUI.MaxWidth;
		CurrentWidth[1] = SentenceUI.MinWidth;

		GotoWidth[0] = SentenceUI.MaxWidth -notifierWidth;
		GotoWidth[1] = SentenceUI.MinWidth;

		CurrentThreshold = 1.5f;
		CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

		SoundManager.Instance.PlayBigLetters();
	}

	void SetNotifyPoints()
	{
		Debug.Log("SetNotifyPoints");
		State = SentenceState.NOTIFY_POINTS;
		ExpandingTime = 0f;

		CurrentWidth[0] = SentenceUI.MaxWidth;
		CurrentWidth[1] = SentenceUI.MinWidth;

		string notification = Notifications[0].ToUpper();
		Notifications.RemoveAt(0);

		CurrentNotifier.text = notification;

		Canvas.ForceUpdateCanvases();

		float notifierWidth = CurrentNotifier.rectTransform.sizeDelta.x;

		GotoWidth[0] = SentenceUI.MaxWidth-notifierWidth;
		GotoWidth[1] = SentenceUI.MinWidth;

		// Shorter than the text notifications; the listener is triggered at its half-way point.
		CurrentThreshold = 1f;
		CurrentCurve[0] = CurrentCurve[1] = NotifyCurve;

		SoundManager.Instance.PlayPoints();
	}

	void UpdateMovement()
	{
		ExpandingTime+= Time.deltaTime;
		// The phase ends only after both slots have run their full duration from their own start
		// offsets.
		if(ExpandingTime>CurrentThreshold + CurrentOffset[0] && ExpandingTime>CurrentThreshold + CurrentOffset[1])
        {
			OnUpdateFinished();
			return;
        }		

		if(ExpandingTime>CurrentOffset[0] && Sentences[0]!=null)
        {
			// Time is normalised per slot. With a threshold of 0.5, offset 0 and 0.25 s elapsed,
			// the curve is read at 0.5.
			float factor = CurrentCurve[0].Evaluate((ExpandingTime-CurrentOffset[0])/CurrentThreshold);

			Sentences[0].LowLevelUpdateImage(CurrentWidth[0]+(GotoWidth[0]-CurrentWidth[0])*factor);
		}

		if(ExpandingTime>CurrentOffset[1] && Sentences[1]!=null)
        {
			float factor = CurrentCurve[1].Evaluate((ExpandingTime-CurrentOffset[1])/CurrentThreshold);

			Sentences[1].LowLevelUpdateImage(CurrentWidth[1]+(GotoWidth[1]-CurrentWidth[1])*factor);
		}

		// Side effects use slot 0's curve and ignore the offsets.
		OnUpdateMovement(CurrentCurve[0].Evaluate(ExpandingTime/CurrentThreshold));
	}

	void OnUpdateMovement(float factor)
	{
		switch (State)
		{
			case SentenceState.MIDDLE:
				if(ToCollapse!=null)
				{
					// Fades the collapsing panel out as the curve rises.
					ToCollapse.SetColor(1-factor);
				}
				break;
			case SentenceState.MIDDLE_NOTIFY:
				Color middleColor = MiddleText.color;
				// Alpha reaches 1 at half the phase and keeps rising after that.
				middleColor.a = 2f*ExpandingTime/CurrentThreshold;
				MiddleText.color = middleColor;   
				break;
			case SentenceState.NOTIFY_IMMEDIATE:
			case SentenceState.NOTIFY:
				Color notifierColor = CurrentNotifier.color;
				notifierColor.a = factor;
				CurrentNotifier.color = notifierColor;
				break;
			case SentenceState.NOTIFY_POINTS:
				// After the half-way trigger, the tweens own the notifier, so the per-frame alpha
				// updates stop.
				if (HitNotified)
					return;

				Color color = CurrentNotifier.color;
				color.a = factor;
				CurrentNotifier.color = color;

				// At half the phase the position is saved, the notifier moves up to local Y 125
				// and fades out over 0.1 s, and the listener receives the points.
				if (ExpandingTime > CurrentThreshold/2f)
				{
					HitNotified = true;

					CurrentNotitierPosition = CurrentNotifier.rectTransform.anchoredPosition;

					LeanTween.moveLocalY(CurrentNotifier.gameObject, 125f, 0.1f);
					LeanTween.alphaText(CurrentNotifier.rectTransform, 0f, 0.1f);
					
					PointsListener.OnInflicting(PointsToInflict);
				}
				break;
			default:
				break;
		}

    }

	void OnUpdateFinished()
	{
		Debug.Log("OnUpdateFinished " + State);

		ExpandingTime = 0f;

        switch (State)
        {
			case SentenceState.IDLE:
				break; 
			case SentenceState.EXPANDING:
				// The state is set to IDLE before replaying a deferred Hit, so that Hit is not
				// deferred again.
				State = SentenceState.IDLE;
				if(ToExpand!=null)
				{
					ToExpand.OnExpanded(ExpandAndSlide);
					Expanded = ToExpand;
				}

				if(HitWhenIdle!=null)
				{
					Hit(HitWhenIdle);
					HitWhenIdle = null;
				}

				break;
			case SentenceState.HITTING:
				{				
					State = SentenceState.IDLE;
					ToExpand.OnHitFinished();
					ToCollapse.OnHitFinished();

					// The impact callback fires only when nothing is queued; otherwise the
					// notification chain that follows ends the sequence.
					if(Notifications.Count == 0)
					{
						ToExpand.GentelmanController.OnHitImpact();

					}
					
					if(Notifications.Count>0)
					{
						if (NotifyImmediateFlag)
						{
							SetNotifyImmediate();
						}
						else if (NotifyPointsFlag && Notifications.Count == 1)
						{
							SetNotifyPoints();
						}
						else
						{
							SetNotify();
						}											
					}
				}
				break;
			case SentenceState.NOTIFY:
				{	
					Color notifierColor = CurrentNotifier.color;
					notifierColor.a = 0f;
					CurrentNotifier.color = notifierColor;

					// Until the controller reports it has continued, the same panel hits again.
					// Hit accepts the NOTIFY state, so each queued notification gets its own hit.
					if(!ToExpand.GentelmanController.HasContinued())
					{
						Hit(ToExpand);		
					}
					else
					{
						State = SentenceState.IDLE;
						ToExpand.GentelmanController.OnHitFinished();
					}
				}		
				break;
			case SentenceState.NOTIFY_IMMEDIATE:
				{					
					// Cleared before the callback below, so the immediate branch after it runs
					// only if NotifyImmediate is called again during that callback.
					NotifyImmediateFlag = false;

					Color notifierColor = CurrentNotifier.color;
					notifierColor.a = 0f;
					CurrentNotifier.color = notifierColor;
					State = SentenceState.IDLE;

					if(HitWhenIdle!=null)
					{
						Hit(HitWhenIdle);
						HitWhenIdle = null;
					}
					else
					{
						ToExpand.GentelmanController.OnNotifyImmediateFinished();
						if(Notifications.Count>0)
						{				
							if (NotifyImmediateFlag)
							{
								SetNotifyImmediate();
							}
							else if (NotifyPointsFlag && Notifications.Count == 1)
							{
								SetNotifyPoints();
							}
							else
							{
								SetNotify();
							}
						}
					}
				}
				break;
			case SentenceState.NOTIFY_POINTS:
				{					
					State = SentenceState.IDLE;

					CurrentNotifier.rectTransform.anchoredPosition = CurrentNotitierPosition;

					NotifyPointsFlag = false;
					
					ToExpand.GentelmanController.OnHitFinished();
				}
				break;
			case SentenceState.MIDDLE:
				// MIDDLE continues into MIDDLE_HIT, which then continues into MIDDLE_NOTIFY.
				SetMiddleHit();
				break;
			case SentenceState.MIDDLE_HIT:
				// SetMiddleNotify immediately replaces this IDLE with MIDDLE_NOTIFY.
				State = SentenceState.IDLE;
				SetMiddleNotify();
				break;
			case SentenceState.MIDDLE_NOTIFY:
				// The zero-alpha colour is used only as the fade target; without fade-out the text
				// stays visible.
				Color middleColor = MiddleText.color;
				middleColor.a = 0f;
				MiddleMessageNotifyFinished = true;
				if(MiddleMessageFadeOut)
				{
					LeanTween.colorText(MiddleText.rectTransform, middleColor, 0.25f).setDelay(0.5f);
				}
				GameBaseController.Instance.OnMiddleNotificationFinished();
				break;
			default:
				break;
        }
	}
	
	public void Expand(SentenceUI sentence, bool expandAndSlide = false)
	{
		ExpandAndSlide = expandAndSlide;

		// Brings the panel to the front of its siblings.
		sentence.gameObject.transform.SetAsLastSibling();

		if (State == SentenceState.EXPANDING)
		{
			if (sentence == ToExpand)
			{
				return;
			}

			ToCollapse = ToExpand;
			ToExpand = sentence;

			// Reverses mid-animation by swapping roles and mirroring the elapsed time, so the
			// widths continue smoothly. With a 1.02 s total and 0.3 s elapsed, time becomes 0.72.
			ExpandingTime = ExpandingThreshold + CollapsingOffset - ExpandingTime;

			ToCollapse.OnStartCollapsing();
		}
		else 
		{
			if(State == SentenceState.MIDDLE_NOTIFY)
			{
				ToExpand = sentence;
				// After a middle message both panels are at mid width, so the roles are assigned
				// explicitly.
				ToCollapse = (sentence == Left) ? Right : Left;
			}
			else if (Left == sentence)
			{
				// An already expanded panel has nothing to grow; only the opposite panel
				// collapses, and only if it is expanded.
				ToExpand = (Left.IsExpanded()) ? null : Left;
				ToCollapse = Right.IsExpanded() ? Right : null;
			}		
			else
			{
				ToExpand = (Right.IsExpanded()) ? null : Right;
				ToCollapse = Left.IsExpanded() ? Left : null;
			}

			State = SentenceState.EXPANDING;
			ExpandingTime = 0;

			if (ToCollapse != null)
			{
				ToCollapse.OnStartCollapsing();
			}
		}		
	}

	public void OnHover(SentenceUI sentence)
	{
		if(Expanded!= sentence && State == SentenceState.IDLE)
        {
			Expand(sentence, true);
        } 
	}

	public void OnHoverExit(SentenceUI sentence)
	{
    }

	public void Hit(SentenceUI hitting)
	{
		// Hits are accepted only from IDLE or NOTIFY; in any other state the hit is remembered for
		// later.
		if((State != SentenceState.IDLE) && (State != SentenceState.NOTIFY))
		{
			Debug.Log("Hit State = " + State);
			HitWhenIdle = hitting;
			return;
		}

		HittingTime = 0f;
		State = SentenceState.HITTING;
		HitNotified = false;

		ToExpand = hitting;

		CurrentWidth[0] = SentenceUI.MaxWidth;
		CurrentWidth[1] = SentenceUI.MinWidth;

		// The hitter grows beyond MaxWidth by Distance while the target shrinks below MinWidth by
		// SubMin.
		GotoWidth[0] = SentenceUI.MaxWidth + SentenceUI.Distance;
		GotoWidth[1] = SentenceUI.MinWidth   - SentenceUI.SubMin;

		CurrentOffset[0] = CurrentOffset[1] = 0f;

		CurrentThreshold = HittingThreshold;

		CurrentCurve[0] =  HittingCurve;
		CurrentCurve[1] = HitedCurve;

		ExpandingTime = 0f;
		 
		ToCollapse = (hitting == Left)?Right:Left;
		ToCollapse.OnBeingHit();

		// Notifications appear on the side of the panel being hit.
		CurrentNotifier = hitting == Left ? RightNotifier : LeftNotifier;

		Sentences[0] = ToExpand;
		Sentences[1] = ToCollapse;

        // The hit strength sound applies only when the last pending item is the points
        // notification. It is picked by comparing the points with the settings thresholds and
        // plays at the midpoint of the hit.
        if (Notifications.Count == 1 && NotifyPointsFlag)
        {
            if (PointsToInflict > GameSettings.Instance.CriticalHitThreshold)
            {
				LeanTween.delayedCall(HittingThreshold / 2f, () =>
				{
					SoundManager.Instance.PlayFistHitCritical();
				});
            }
            else if (PointsToInflict > GameSettings.Instance.MediumHitThreshold)
            {
				LeanTween.delayedCall(HittingThreshold / 2f, () =>
				{
					SoundManager.Instance.PlayFistHitNormal();
				});
				
            }
            else
            {
				LeanTween.delayedCall(HittingThreshold / 2f, () =>
				{
					SoundManager.Instance.PlayFistHitLow();
				});
            }
        }
        else
        {
			LeanTween.delayedCall(HittingThreshold / 2f, () =>
			{
				SoundManager.Instance.PlayFistHitLow();
			});
		}
    }

	public void Middle(string message,bool messageFadeOut = true)
	{
		MiddleMessageNotifyFinished = false;

		MiddleMessageToSet = message.ToUpper();
		MiddleMessageFadeOut = messageFadeOut;

		// Uses Left if it is expanded; otherwise Right.
		SentenceUI sentence = Left.IsExpanded() ? Left : Right;

		sentence.gameObject.transform.SetAsLastSibling();

		// A repeated request in MIDDLE either returns or swaps roles and mirrors time using the
		// expansion constants.
		if (State == SentenceState.MIDDLE)
		{
			if (sentence == ToExpand)
			{
				return;
			}

			ToCollapse = ToExpand;
			ToExpand = sentence;

			ExpandingTime = ExpandingThreshold + CollapsingOffset - ExpandingTime;
		}
		else
		{
			// A fresh middle sequence always places Left in slot 0.
			ToExpand = Left;
			ToCollapse = Right;			

			SetMiddle();	
		}
		
		ToExpand.OnMiddle(true);
		ToCollapse.OnMiddle(false);	
	}

	public void NotifyNotLocalized(string message)
	{
		// The text is queued without localisation and is upper-cased only when shown.
		Notifications.Add(message);
	}

	public void Notify(string key)
	{
		// Appends the localised text, which is shown after a later hit finishes.
		Notifications.Add(ScriptLocalization.Get(key));
	}

	public void NotifyImmediate(string key, SentenceUI sentence)
	{
		Debug.Log("NotifyImmediate "+key);

		// Inserted at the front so it is the text shown right after the hit started below.
		Notifications.Insert(0, ScriptLocalization.Get(key));

		NotifyImmediateFlag = true;

		Hit(sentence);
	}

	public void NotifyPoints(int points, SentenceUI sentence, IPointsInflictedListener listener)
	{
		Debug.Log("NotifyPoints");
		// Only queues the points; the animation plays when a hit finishes and this is the sole
		// remaining item.
		Notifications.Add(points.ToString());

		NotifyPointsFlag = true;
		PointsToInflict = points;
		PointsListener = listener;
	}

	public Vector3 GetPointsPositions(int points, int playerIndex)
	{
		Text notifier = (playerIndex == 0)?LeftNotifier:RightNotifier;
		// Leaves the notifier showing the points text after measuring it.
		notifier.text = string.Empty + points;
		Canvas.ForceUpdateCanvases();

		Vector3 min;
		// Maps screen points (0,0) and sizeDelta into world space; the difference in x serves as
		// the text's world width.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(notifier.rectTransform, Vector2.zero, GameBaseController.Instance.CameraController.Camera,out min);

		Vector3 max;
		RectTransformUtility.ScreenPointToWorldPointInRectangle(notifier.rectTransform, notifier.rectTransform.sizeDelta, GameBaseController.Instance.CameraController.Camera, out max);

		Vector3 position = notifier.rectTransform.position;

		// Shifts by 1.25 times that width: leftward for any player other than 0, rightward for
		// player 0.
		if (playerIndex != 0)
		{
			position.x -= Mathf.Abs(min.x - max.x) * 1.25f;
		}
		else
		{
			position.x += Mathf.Abs(min.x - max.x) * 1.25f;
		}

		return position;
	}

	public void ClearSentences()
	{
		// Clears both panels without touching the state machine or the notification queue.
		Left.Clear();
		Right.Clear();
	}
}
