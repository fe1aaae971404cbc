/// <summary>
/// Single callback that receives the name of a finished animation.
/// </summary>
public interface OSIAnimationController
{
	void OnAnimationFinished( string animationName );
}
