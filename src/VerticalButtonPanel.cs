/*
 * Abstract base for a vertical menu panel. It holds the static instance, the hands, the click and
 * selection state and the animation curves, and declares the select, click and hit callbacks.
 */
using UnityEngine;

public abstract class VerticalButtonPanel : MonoBehaviour
	{
	public static VerticalButtonPanel		Instance;

	public MainMenuHands					Hands;
	
	protected MainMenuButton				ClickedButton;
	protected bool							IgnoreClick;
	protected int							SelectedIndex = -1;
	public bool								DontMoveHands;
	
	public AnimationCurve					ButtonsGetUpCurve;
	public AnimationCurve					ShakeCurve;
	public AnimationCurve					ShrinkingCurve;
	
	public abstract void OnSelect(int index, bool fromSelect = false);
	public abstract void OnDeselect(int index);
	public abstract void OnClick(int index);
	public abstract void OnHit();
	public abstract void OnHitFinished();

	void OnDestroy()
		{
		Instance = null;
		}

	/// <summary>
	/// Empty. MainMenuButtonPanel hides it with new but still calls base.Update().
	/// </summary>
	public void Update()
		{
		}
	}
