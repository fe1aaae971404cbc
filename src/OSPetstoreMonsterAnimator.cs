/*
 * Adds a smile to the idle loop: after a random 5 to 9 seconds the smile plays once, then idle
 * resumes and the next smile is scheduled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OSPetstoreMonsterAnimator : OSSceneAnimator, OSIAnimationController
{
	public OSSceneAnimationClip SmileClip;

	protected override void Initialize()
	{
		base.Initialize();
		Animator.Controller = this;
		Animator.AddClip( SmileClip.name, SmileClip.GetClip() );
		SetRandomSmile();
	}

	private void SetRandomSmile()
	{
		LeanTween.delayedCall( Random.Range( 5, 10 ), () =>
		{
			Animator.Play( SmileClip.name );	
		} );
	}

	public void OnAnimationFinished( string animationName )
	{
		if ( animationName == SmileClip.name )
		{
			Animator.PlayLoop( IdleClip.name );
			SetRandomSmile();
		}
	}
}
