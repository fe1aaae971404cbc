/*
 * Turn indicator driven by an Animator. OnRoundBegin reactivates the object and starts on the side
 * given by the round index, Switch fires a move trigger toward the other side, and Disable hides
 * the whole object.
 */
using UnityEngine;

public class LightInidicator : Indicator
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	static LightInidicator _Instance;

	public static LightInidicator Instance
	{
		get
		{
			return _Instance;
		}
	}
	
	Animator Animator;
    AudioSource Audio;

    bool Left;
	
	void Awake ()
	{
		_Instance = this;
		Animator = GetComponent<Animator>();
        Audio = GetComponent<AudioSource>();
    }

	void Start ()
	{
		
	}
	void Update ()
	{
		
	}

    public override void OnRoundBegin(int index)
    {
        gameObject.SetActive(true);

        if (index == 0) StartLeft();
		else StartRight();
	}

	void StartLeft()
	{
		Left = true;
		// Clearing the opposite trigger stops a still-pending earlier trigger from firing after
		// this one.
		Animator.ResetTrigger("StartRight");
		Animator.SetTrigger("StartLeft");
	}

	void StartRight()
	{
		Left = false;
		Animator.ResetTrigger("StartLeft");
		Animator.SetTrigger("StartRight");
	}

	public override void Switch()
	{
		if(Left)
		{
			Animator.ResetTrigger("MoveLeft");
			Animator.SetTrigger("MoveRight");
		}
		else
		{
			Animator.ResetTrigger("MoveRight");
			Animator.SetTrigger("MoveLeft");
        }

		Left = !Left;
	}

	public override void Disable()
	{
		gameObject.SetActive(false);
	}

    public void PlayAudio()
    {
        Audio.Play();
    }
}
