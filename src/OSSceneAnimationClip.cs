/*
 * Wraps inspector-set frames and frame rate into an OSAnimationClip, named after this GameObject
 * and built in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class OSSceneAnimationClip : MonoBehaviour
{
	public Sprite[] Frames;
	public float FrameRate;

	private OSAnimationClip Clip;

	private void Awake()
	{
		Clip = new OSAnimationClip( this.gameObject.name, FrameRate );
		Clip.Frames = Frames;		
	}

	public OSAnimationClip GetClip()
	{
		return Clip;
	}
}
