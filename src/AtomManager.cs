/*
 * Abstract base that tracks a two-player round: each player's hand, the sentence being built and
 * the atom types allowed next, plus a shared cloud and a pool of unused atoms. PrepareGame must
 * run first to allocate the per-player arrays at indexes 0 and 1. OnTurnBegin then sets the player
 * whose allowed types IsNextAtomValid checks. OnAtomChoosing validates a choice and hands it to
 * the subclass's OnAtomChosen. That method, together with ValidateUnusedAtoms and OnRoundBegin,
 * holds the game-specific rules.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class AtomManager : MonoBehaviour {

    protected static AtomManager _Instance = null;
    /// <summary>
    /// Logs an error when no subclass has set _Instance, but still returns null.
    /// </summary>
    public static AtomManager Instance
    {
        get
        {
            if ( _Instance == null )
            {
                Debug.LogError( "No AtomManager Instance created" );
            }
            return _Instance;
        }
    }

    public Sentence[] CurrentSentences;
    protected List<Atom.AtomType>[] ValidNextAtomTypes;
    protected int CurrentPlayerIndex;
    protected List<Atom> ThisRoundUnusedAtoms;
    public List<Atom>[] CurrentPlayerHands;
    public List<Atom> CurrentCloud;
    protected List<Atom> AllAtomsMultiplied;

    public Dictionary<string, Atom> Atoms = new Dictionary<string, Atom>();
    public Dictionary<string, Atom> CoreAtoms = new Dictionary<string, Atom>();
    protected List<Atom> FailAtoms = new List<Atom>();

    public enum AtomChoiceResult
    {
        SUCCESS,
        FAIL,
        FORCED_PASS
    }

	public virtual void Load()
    {
    }

	public virtual void LoadScene(string sceneId)
    {
    }

	public virtual void PrepareGame()
	{
		ThisRoundUnusedAtoms = new List<Atom>();
		CurrentSentences = new Sentence[2];
		CurrentSentences[0] = new Sentence();
		CurrentSentences[1] = new Sentence();
		ValidNextAtomTypes = new List<Atom.AtomType>[ 2 ];
		ValidNextAtomTypes[0] = new List<Atom.AtomType>();
		ValidNextAtomTypes[1] = new List<Atom.AtomType>();
		ValidNextAtomTypes[ 0 ].Add( Atom.AtomType.OBJECT );
		ValidNextAtomTypes[ 1 ].Add( Atom.AtomType.OBJECT );
		// Stays at -1 until OnTurnBegin. IsNextAtomValid indexes with it, so calling that earlier
		// throws.
		CurrentPlayerIndex = -1;
		CurrentPlayerHands = new List<Atom>[2];
		CurrentPlayerHands[0] = new List<Atom>();
		CurrentPlayerHands[1] = new List<Atom>();
		CurrentCloud = new List<Atom>();		
	}

	public void OnGameBegin()
	{		
	}

    public abstract void OnRoundBegin( List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false );

    /// <summary>
    /// Draws up to count random atoms from ThisRoundUnusedAtoms into a cleared hand and stops early
    /// when the pool is empty. Each draw is passed to ValidateUnusedAtoms, where the subclass
    /// updates the pool.
    /// </summary>
    public virtual void GenerateRandomHand( int playerIndex, int count, List<string> toSet = null )
    {
        CurrentPlayerHands[playerIndex].Clear();
        
        for ( int i = 0; i < count; ++i )
        {
            if ( ThisRoundUnusedAtoms.Count == 0 )
            {
                break;
            }
            int index = UnityEngine.Random.Range( 0, ThisRoundUnusedAtoms.Count );
            Atom atom = ThisRoundUnusedAtoms[ index ];
            CurrentPlayerHands[ playerIndex ].Add( atom );
            ValidateUnusedAtoms( atom );            
        }              
    }

    protected abstract bool ValidateUnusedAtoms( Atom lastChosenAtom );

    public virtual void OnRoundEnd()
	{
		for ( int i = 0; i <= 1; ++i )
		{
			CurrentSentences[ i ].Clear();
			// The emptied lists allow no atom type until a subclass fills them again for the next
			// round.
			ValidNextAtomTypes[ i ].Clear();
			GameBaseController.Instance.Players[ i ].SetActiveSentenceText( string.Empty );
		}
		ThisRoundUnusedAtoms.Clear();
	}

	public void OnTurnBegin( int playerIndex )
	{
		CurrentPlayerIndex = playerIndex;
	}

	public AtomChoiceResult OnAtomChoosing( Atom chosenAtom, int playerIndex, bool fromCloud = true )
	{
		// Without both controllers the fail-counter reset is skipped.
		if ( SceneController.Instance && GameBaseController.Instance )
		{
			GameBaseController.Instance.Players[playerIndex].SideNotifierUI.CurrentFailsCount = 0;
		}

		// Validity is checked against CurrentPlayerIndex, not playerIndex. A valid finisher gives
		// FORCED_PASS instead of SUCCESS, and FAIL leaves all state unchanged.
		if ( IsNextAtomValid( chosenAtom ) )
		{
			OnAtomChosen( chosenAtom, playerIndex );
			return chosenAtom.IsFinisher() ? AtomChoiceResult.FORCED_PASS : AtomChoiceResult.SUCCESS;
		}
		else
		{
			return AtomChoiceResult.FAIL;
		}
	}

	public bool IsNextAtomValid( Atom nextAtom )
	{
		Debug.LogError( "IsNextAtomValid " + CurrentPlayerIndex );
		return ValidNextAtomTypes[ CurrentPlayerIndex ].Contains( nextAtom.GetAtomType() );
	}

	/// <summary>
	/// Returns space-separated type names with a trailing space, such as "OBJECT VERBPHRASE ". An
	/// empty list gives an empty string.
	/// </summary>
	public string GetNextAtomValidAsString( int playerIndex )
	{
		string validTypes = string.Empty;
		foreach ( Atom.AtomType atomType in ValidNextAtomTypes[playerIndex] )
		{
			validTypes += atomType.ToString() + " ";
		}

		return validTypes;
	}

	/// <summary>
	/// Unknown IDs throw KeyNotFoundException, and the same atom can be added more than once.
	/// </summary>
	public void AddToCurrentCloud( string atomID )
	{
		CurrentCloud.Add( Atoms[atomID] );
	}

    public virtual void AddToCurrentHand( int playerIndex, string atomID )
    {
        Debug.LogWarning( "AddToCurrentHand " + playerIndex + " " + atomID );
        CurrentPlayerHands[playerIndex].Add( Atoms[atomID] );
    }

    public abstract void OnTurnEnd( int playerIndex, bool pass = false );

    public abstract void OnAtomChosen( Atom chosenAtom, int playerIndex );

    public abstract float ComputeCurrentRoundScoreForPlayer( int playerIndex, Dictionary<string, int> combos = null );

    public abstract bool ShouldNextEnderBePlural( int playerIndex, int phraseIndex = -1 );

    public virtual void OnCritical( int playerIndex )
    {
    }

    public virtual bool SentenceCanBeFinished( int playerIndex )
    {
        return true;
    }

    /// <summary>
    /// FailAtoms must not be empty: Random.Range(0, 0) returns 0, and indexing an empty list
    /// throws.
    /// </summary>
    public Atom GetFailedAtom()
    {
        return FailAtoms[UnityEngine.Random.Range( 0, FailAtoms.Count )];
    }

    /// <summary>
    /// Holds the chosen atoms with the Plurals and Subjects flag lists, plus the sentence text in
    /// String. Clear resets all four.
    /// </summary>
    public class Sentence
    {
        public List<Atom> Atoms = new List<Atom>();
        public List<bool> Plurals = new List<bool>();
        public List<bool> Subjects = new List<bool>();
        public string String = string.Empty;

        public void Clear()
        {
            String = string.Empty;
            Atoms.Clear();
            Plurals.Clear();
            Subjects.Clear();
        }

        /// <summary>
        /// Appends one false per atom, so Subjects matches Atoms in length only if it started
        /// empty.
        /// </summary>
        public void CheatSubjects()
        {
            for ( int i = 0; i < Atoms.Count; ++i )
            {
                Subjects.Add( false );
            }
        }
    }
}
