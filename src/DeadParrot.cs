/*
 * Marks whose turn it is by showing a left- or right-pointing sprite, or a separate sprite once
 * disabled. OnRoundBegin sets the starting side and Switch flips it, and each plays the scene's
 * Turn sound before SetSprite redraws.
 */
using UnityEngine;

public class DeadParrot : Indicator
{
	public Sprite PointingLeft;
	public Sprite PointingRight;
	public Sprite Dead;

	SpriteRenderer SpriteRenderer;
    bool Left;

	void Awake ()
	{
		SpriteRenderer = GetComponent<SpriteRenderer>();
	}
	
    public override void OnRoundBegin(int index)
    {
        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Turn");
		// Round index 0 starts pointing left; any other index starts pointing right.
		Left = index == 0;
		SetSprite();
	}

	public override void Switch()
	{
        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Turn");
        Left = !Left;
		SetSprite();
	}

	public override void Disable()
	{
		SpriteRenderer.sprite = Dead;
    }

	void SetSprite()
	{
		if (Left) SpriteRenderer.sprite = PointingLeft;
		else SpriteRenderer.sprite = PointingRight;
	}
}
