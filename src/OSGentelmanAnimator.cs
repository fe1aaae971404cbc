/*
 * Drives a duelling character's animations by keeping a few flags (win or loose state, talking,
 * thinking, near-loose, sentence force) and mapping them to a looping clip. The sprite animator
 * comes from OSAnimationManager and reports back to this object as its Controller. So when a
 * one-shot clip such as a hit or tea ends, OnAnimationFinished re-enters the looping clip for the
 * current flags. Enabled tracks whether the animator's list node is registered with the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a spritesheet path and its X and Y offsets, which are handed to the animation manager when
/// an animator is built or rebuilt.
/// </summary>
public class GentelmanSpritesheet
{
	public string Path;
	public float OffsetX;
	public float OffsetY;

	public GentelmanSpritesheet( string path, float offsetX, float offsetY )
	{
		Path = path;
		OffsetX = offsetX;
		OffsetY = offsetY;
	}
}

public class OSGentelmanAnimator : MonoBehaviour, OSIAnimationController
{
	private enum PersonState
	{
		GAME,
		WIN,
		LOOSE
	}

	public enum SentenceForce
	{
		LOW,
		MEDIUM,
		CRITICAL,
	}

	private PersonState State;
	private SentenceForce Force;
	private bool Talking;
	private bool Thinking;
	private bool NearLoose;
	public bool Enabled;
	
	private OSAnimator animator;
	private LinkedListNode<OSAnimator> AnimatorNode;

	/// <summary>
	/// Both public overloads set a renderer or image before FinalizeInitilize, because its
	/// OnStateUpdate immediately starts a clip on that target.
	/// </summary>
	public void Initialize( string animationScheme, GentelmanSpritesheet spritesheet, SpriteRenderer renderer, bool enable = true )
	{
        Initialize( animationScheme, spritesheet );
		animator.SetSpriteRenderer( renderer );
		FinalizeInitilize( enable );
	}

	public void Initialize( string animationScheme, GentelmanSpritesheet spritesheet, UnityEngine.UI.Image image, bool enable = true )
	{
		Initialize( animationScheme, spritesheet );
		animator.SetImage( image );
		FinalizeInitilize( enable );
	}

	private void Initialize( string animationScheme, GentelmanSpritesheet spritesheet )
	{
		animator = OSAnimationManager.Instance.CreateAnimator( animationScheme, spritesheet );
		animator.Controller = this;
		animator.Context = gameObject;

		State = PersonState.GAME;
		Talking = false;
		Thinking = false;
		NearLoose = false;
	}

	private void FinalizeInitilize( bool enable )
	{
		OnStateUpdate();

		// The node is created once and reused, so Pause and Resume remove and re-add the same
		// entry.
		AnimatorNode = new LinkedListNode<OSAnimator>( animator );
		if ( enable )
        {
            OSAnimationManager.Instance.AddSpriteAnimator(AnimatorNode);
			Enabled = true;
		}
	}

    public void ResetupAnimator( string animationScheme, GentelmanSpritesheet spritesheet )
    {
        // Restarts the looping clip for the current flags after the manager has rebuilt the
        // animator's clips.
        OSAnimationManager.Instance.ResetupAnimator( animator, animationScheme, spritesheet );
        Resetup();
    }

	public void Resetup()
	{		
		OnStateUpdate();
	}

	public Sprite GetShadow()
	{
		return animator.Shadow;
	}

	public Sprite GetPortrait()
	{
		return animator.Portrait;
	}

	public void RemoveAnimator()
	{
		OSAnimationManager.Instance.RemoveSpriteAnimator( AnimatorNode );
		Enabled = false;
	}

	public void Pause()
	{
		// The Enabled check keeps repeated Pause or Resume calls from removing or adding the node
		// twice.
		if ( Enabled )
		{
			OSAnimationManager.Instance.RemoveSpriteAnimator( AnimatorNode );

			Enabled = false;
		}
	}

	public void Resume()
	{
		if ( !Enabled )
		{
			OSAnimationManager.Instance.AddSpriteAnimator( AnimatorNode );
            Enabled = true;
		}
	}

#region Revolvered States
	/// <summary>
	/// OnTalk clears Thinking and OnThinking clears Talking, since OnStateUpdate gives Thinking
	/// priority over Talking.
	/// </summary>
	public void OnTalk( SentenceForce force )
	{
		Talking = true;
		Thinking = false;
		Force = force;
		OnStateUpdate();
	}

	public void OnStopTalking()
	{
		Talking = false;
		OnStateUpdate();
	}

	public void OnThinking()
	{
		Thinking = true;
		Talking = false;
		OnStateUpdate();
	}

	public void OnStopThinking()
	{
		Thinking = false;
		OnStateUpdate();		
	}

	public void OnTea()
	{
		animator.Play( "tea" );		
	}

	public void OnWinHit()
	{
    }

	/// <summary>
	/// Plays a one-shot hit clip, and OnAnimationFinished returns to the state clip when it ends. A
	/// force outside the three cases plays nothing.
	/// </summary>
	public void OnLooseHit( SentenceForce hitType )
	{
		switch ( hitType )
		{
		case SentenceForce.LOW:
			animator.Play( "hitlow" );
			break;
		case SentenceForce.MEDIUM:
			animator.Play( "hitmedium" );
			break;
		case SentenceForce.CRITICAL:
			animator.Play( "hitcritical" );
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// OnWin, OnLoose and OnNearLoose only set flags. The change shows at the next OnStateUpdate,
	/// for instance after talking stops or a one-shot clip ends.
	/// </summary>
	public void OnWin()
	{
		State = PersonState.WIN;
	}

	public void OnLoose()
	{
		State = PersonState.LOOSE;
	}

	public void OnNearLoose()
	{
		NearLoose = true;
	}
#endregion

	public void OnAnimationFinished( string animationName )
	{
		OnStateUpdate();
    }

	/// <summary>
	/// Priority runs thinking, then talking, then idle. For example, State WIN with Talking true
	/// plays "wintalk", and State GAME with no talking and NearLoose true plays "nearlooseidle".
	/// Force matters only while talking in GAME.
	/// </summary>
	private void OnStateUpdate()
	{
		if ( Thinking )
		{
			animator.PlayLoop( "think" );
		}
		else if ( Talking )
		{
			switch ( State )
			{
			case PersonState.GAME:
				switch ( Force )
				{
				case SentenceForce.LOW:
					animator.PlayLoop( "talklow" );
					break;
				case SentenceForce.MEDIUM:
					animator.PlayLoop( "talkmedium" );
					break;
				case SentenceForce.CRITICAL:
					animator.PlayLoop( "talkcritical" );
					break;								
                default:
					break;
				}	
				break;
			case PersonState.WIN:
				animator.PlayLoop( "wintalk" );
				break;
			case PersonState.LOOSE:
				animator.PlayLoop( "loosetalk" );
				break;
			}
		}
		else
		{
			switch ( State )
			{
			case PersonState.GAME:
				
				if ( NearLoose )
				{
					animator.PlayLoop( "nearlooseidle" );
				}
				else
				{
					animator.PlayLoop( "idle" );	
				}
				break;
                
			case PersonState.WIN:
				animator.PlayLoop( "winidle" );
				break;
			case PersonState.LOOSE:
				animator.PlayLoop( "looseidle" );
				break;
			}
		}			
	}

	/// <summary>
	/// These two play a clip directly and ignore the flags, so the next OnStateUpdate replaces it.
	/// </summary>
	public void OnSelectAndApprove()
	{
		animator.PlayLoop( "select" );
	}

	public void OnIdle()
	{
		animator.PlayLoop( "idle" );
	}
}
