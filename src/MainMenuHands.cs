/*
 * Animates two hand images in the main menu by tweening their widths, with one shared instance set
 * in Awake. Show, ShowLeft and ShowRight choose which hands go to full width and which to the
 * hidden width, and Hide sends both to hidden; each records the current widths, so the tween
 * carries on from where the hands are. Hit swaps both sprites to the fist, stretches the shown
 * hands, tells VerticalButtonPanel about the hit partway through and again when it ends, then
 * brings back the pointing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHands : MonoBehaviour
{
	private void Awake()
	{
		MainMenuHands.Instance = this;
	}

	private void Update()
	{
	}

	public void ShowLeft()
	{
		this.LeftToShow = true;
		this.RightToShow = false;
		this.DoShow();
	}

	public void ShowRight()
	{
		if (this.LeftToShow)
		{
			this.LeftToShow = false;
		}
		this.RightToShow = true;
		this.DoShow();
	}

	public void Show()
	{
		this.LeftToShow = true;
		this.RightToShow = true;
		this.DoShow();
	}

	private void DoShow()
	{
		// IsShowed becomes true at once when showing, but becomes false only when a hide finishes.
		this.IsShowed = true;
		this.CurrentWidthLeft = this.LeftHand.rectTransform.sizeDelta.x;
		this.DesiredWidthLeft = ((!this.LeftToShow) ? this.HiddenWidth : this.DefaultWidth);
		this.CurrentWidthRight = this.RightHand.rectTransform.sizeDelta.x;
		this.DesiredWidthRight = ((!this.RightToShow) ? this.HiddenWidth : this.DefaultWidth);
		LeanTween.value(base.gameObject, this.OnUpdate, 0f, 1f, this.ShowTime).setOnComplete(delegate()
		{
			this.IsShowed = true;
		});
	}

	public void Hide()
	{
		this.CurrentWidthLeft = this.LeftHand.rectTransform.sizeDelta.x;
		this.CurrentWidthRight = this.RightHand.rectTransform.sizeDelta.x;
		this.DesiredWidthLeft = (this.DesiredWidthRight = this.HiddenWidth);
		LeanTween.value(base.gameObject, this.OnUpdate, 0f, 1f, this.ShowTime).setOnComplete(delegate()
		{
			this.IsShowed = false;
		});
	}

	private void OnUpdate(float factor)
	{
		// A linear blend from the recorded width to the desired one: starting at 100 and heading
		// for 300, a factor of 0.5 gives 200.
		this.LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.CurrentWidthLeft + (this.DesiredWidthLeft - this.CurrentWidthLeft) * factor);
		this.RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.CurrentWidthRight + (this.DesiredWidthRight - this.CurrentWidthRight) * factor);
	}

	public void Hit()
	{
		this.LeftHand.sprite = this.Fist;
		this.RightHand.sprite = this.Fist;
		LeanTween.delayedCall(this.OnHitDelay, this.TryOnHit);
		LeanTween.value(base.gameObject, this.OnHitUpdate, 0f, 1f, this.HitDuration).setEase(this.HitCurve).setOnComplete(this.OnHitFinished);
		SoundManager.Instance.PlayMenuSound("SelectionFistsHit");
	}

	private void OnHitUpdate(float factor)
	{
		if (this.LeftToShow)
		{
			// The stretch starts from DefaultWidth, not the current width; at a curve value of 1 a
			// hand reaches 395, and a hidden hand is left alone.
			this.LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.DefaultWidth + (this.HittingWidth - this.DefaultWidth) * factor);
		}
		if (this.RightToShow)
		{
			this.RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.DefaultWidth + (this.HittingWidth - this.DefaultWidth) * factor);
		}
	}

	private void TryOnHit()
	{
		// Hited lets the panel's OnHit fire at most once until OnHitFinished clears it.
		if (!this.Hited)
		{
			this.Hited = true;
			VerticalButtonPanel.Instance.OnHit();
		}
	}

	private void OnHitFinished()
	{
		this.LeftHand.sprite = this.Point;
		this.RightHand.sprite = this.Point;
		this.Hited = false;
		VerticalButtonPanel.Instance.OnHitFinished();
	}

	public static MainMenuHands Instance;

	public Image LeftHand;

	public Image RightHand;

	public Sprite Fist;

	public Sprite Point;

	public AnimationCurve HitCurve;

	private float HiddenWidth = 100f;

	private float DefaultWidth = 300f;

	private float HittingWidth = 395f;

	private float ShowTime = 0.25f;

	private float CurrentWidth;

	private float DesiredWidth;

	private float CurrentWidthLeft;

	private float DesiredWidthLeft;

	private float CurrentWidthRight;

	private float DesiredWidthRight;

	private bool Hited;

	public float HitDuration = 0.4f;

	public float OnHitDelay = 0.2f;

	public bool IsShowed;

	private bool LeftToShow;

	private bool RightToShow;
}
