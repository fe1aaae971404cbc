/*
 * Plays frame-by-frame sprite clips on either a SpriteRenderer or a UI Image. The caller must
 * choose a target with SetSpriteRenderer or SetImage and register clips by name with AddClip
 * before starting one with Play or PlayLoop. After that, UpdateAnimation must be called once per
 * frame. Frames can send named messages to Context, and a one-shot clip reports its end to
 * Controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OSAnimator
{
	public Sprite Portrait;
	public Sprite Shadow;

	private OSAnimationClip CurrentClip;
	private int CurrentFrame;
	private bool Looping;
	private bool Playing;

	public GameObject Context;

	private bool AnimateSprite; // if false, animates UI.Image
	private SpriteRenderer SpriteRendererToAnimate;
	private Image ImageToAnimate;
	public Dictionary<string, OSAnimationClip> Clips = new Dictionary<string, OSAnimationClip>();

	public OSIAnimationController Controller;

	float DelayBetweenFrames = 1.0f;
	float DelayBetweenFramesCounter = 0.0f;
	float AnimationSpeed = 1.0f;

	public OSAnimator ()
	{
	}

	public void SetSpriteRenderer( SpriteRenderer spriteRenderer )
	{
		AnimateSprite = true;
		SpriteRendererToAnimate = spriteRenderer;
	}

	public void SetImage( Image image )
	{
		AnimateSprite = false;
		ImageToAnimate = image;
	}

	public void AddClip( string name, OSAnimationClip clip )
	{
		Clips.Add( name, clip );
	}

	public void UpdateAnimation()
	{
		if ( !CurrentClip.HasFrames() || !Playing )
		{
			return;
		}

		// The countdown carries any overshoot forward through the += below, so timing does not
		// drift. At 12 fps the delay is about 0.083 s, and an AnimationSpeed of 2 halves it. At
		// most one frame advances per call, however long the frame was.
		DelayBetweenFramesCounter -= Time.deltaTime * AnimationSpeed;

		if ( DelayBetweenFramesCounter <= 0.0f )
		{
			CurrentFrame++;

			// This is tested right after the increment, so an event keyed at Frames.Length fires
			// once the last frame has elapsed, before the clip wraps or stops.
			bool animationFinished = ( CurrentFrame == CurrentClip.Frames.Length );
			CheckEvent();

			if ( animationFinished )
			{
				if ( Looping )
				{
					CurrentFrame = 0;
				}
				else
				{
					// A one-shot clip leaves its last frame on screen, and Controller must be set
					// or this call throws.
					Playing = false;
					Controller.OnAnimationFinished( CurrentClip.GetName() );
					return;
				}
			}

			if ( AnimateSprite )
			{
				if ( SpriteRendererToAnimate )
				{
					SpriteRendererToAnimate.sprite = GetCurrentFrame( CurrentFrame );
				}
			}
			else
			{
				if ( ImageToAnimate )
				{
					ImageToAnimate.sprite = GetCurrentFrame( CurrentFrame );
				}
			}
			DelayBetweenFramesCounter += DelayBetweenFrames;
		}
	}

	void CheckEvent()
	{
		if ( CurrentClip.ToInvoke.ContainsKey( CurrentFrame ) )
		{
			Debug.Log( "invoking " + CurrentClip.ToInvoke[CurrentFrame]);
			Context.SendMessage( CurrentClip.ToInvoke[CurrentFrame] );
		}
	}

	private Sprite GetCurrentFrame( int frame )
	{
        if (CurrentClip.ToReplace.ContainsKey(frame))
        {
            OSAnimationClip.RandomFrame replacement = CurrentClip.ToReplace[frame];
            // Chance is out of ten: Random.Range(0, 10) yields 0 to 9, so a Chance of 3 swaps in
            // the replacement about 30% of the time, re-rolled each time the frame is shown.
            if ( Random.Range( 0, 10 ) < replacement.Chance )
            {
                return replacement.Sprite;
            }
        }
        return CurrentClip.Frames[frame];
    }

	public void Play(string animationName )
	{
		PlayClip( animationName, false );
	}

	public void PlayLoop( string animationName )
	{
		PlayClip( animationName, true );
	}

	void PlayClip( string animationName, bool looping )
	{
		Looping = looping;
		// An unregistered name throws KeyNotFoundException. Frame 0 is shown and its event fired
		// at once, before the first delay elapses.
		CurrentClip = Clips[animationName];
		CurrentFrame = 0;

		DelayBetweenFrames = 1.0f / CurrentClip.GetFrameRate();
		DelayBetweenFramesCounter = DelayBetweenFrames;

		if ( AnimateSprite )
		{
			SpriteRendererToAnimate.sprite = GetCurrentFrame( 0 );
		}
		else
		{
			ImageToAnimate.sprite = GetCurrentFrame( 0 );
		}

		CheckEvent();

		Playing = true;
	}

	void StartAnimatorCoroutine()
	{
	}

	void StopAnimatorCoroutine()
	{
		Playing = false;
		Looping = false;
		DelayBetweenFrames = 0.0f;
		DelayBetweenFramesCounter = 0.0f;
	}
}
