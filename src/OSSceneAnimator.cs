/*
 * Loops a single idle clip on a scene SpriteRenderer and registers its animator with
 * OSAnimationManager on Start. Subclasses extend Initialize to add clips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OSSceneAnimator : MonoBehaviour 
{
	public SpriteRenderer SpriteToAnimate;
	public OSSceneAnimationClip IdleClip;
	protected OSAnimator Animator;

	private LinkedListNode<OSAnimator> AnimatorNode;

	private void Start()
	{
		Initialize();	
	}

	protected virtual void Initialize()
	{
		Animator = new OSAnimator();
		Animator.SetSpriteRenderer( SpriteToAnimate );
		// IdleClip.name is the GameObject name, which is the same key the clip was built with.
		Animator.AddClip( IdleClip.name, IdleClip.GetClip() );
		AnimatorNode = new LinkedListNode<OSAnimator>( Animator );
		OSAnimationManager.Instance.AddSpriteAnimator( AnimatorNode );

		Animator.PlayLoop( IdleClip.name );
	}
}
