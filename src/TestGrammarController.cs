/*
 * Test scene for building sentences from atoms as player 0. Awake registers the controller with
 * two empty player slots. Start creates the NGAtomManager singleton, prepares a game, begins
 * player 0's turn and places one TestGrammarButton per atom in the column for its type.
 * OnAtomClicked validates each atom before adding it and shows the sentence and diagnostics,
 * CalculatePoints shows the round score and Reset restarts AtomManager. The base controller's
 * game-flow hooks are left empty.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestGrammarController : GameBaseController
{
    public static TestGrammarController TestInstance;

    public TestGrammarButton TestGrammarButtonPrefab;

    public VerticalLayoutGroup objects;
    public VerticalLayoutGroup predicates;
    public VerticalLayoutGroup verbphrases;
    public VerticalLayoutGroup finishers;
    public VerticalLayoutGroup connectors;

    public Text Sentence;
    public Text Messages;
    public Text Points;

    public List<Atom> ChosenAtoms = new List<Atom>();

    private void Awake()
    {
        // Set in Awake, before any Start in the scene runs, so lookups of
        // GameBaseController.Instance made in Start find this controller.
        GameBaseController.Instance = this;
        TestInstance = this;
        this.Players = new PersonController[2];
    }

    // Use this for initialization
    void Start()
    {

        // CreateSingleton runs first, and every later step goes through AtomManager.Instance.
        NGAtomManager.CreateSingleton();
        AtomManager.Instance.PrepareGame();
        AtomManager.Instance.OnTurnBegin(0);

        foreach (Atom a in AtomManager.Instance.Atoms.Values)
        {
            TestGrammarButton atomButton = Instantiate(TestGrammarButtonPrefab);
            atomButton.SetAtom(a);

            switch (a.GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    atomButton.GetComponent<RectTransform>().SetParent(this.objects.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.VERBPHRASE:
                    atomButton.GetComponent<RectTransform>().SetParent(this.verbphrases.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.CONNECTOR:
                    atomButton.GetComponent<RectTransform>().SetParent(this.connectors.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.FINISHER:
                    atomButton.GetComponent<RectTransform>().SetParent(this.finishers.GetComponent<RectTransform>());
                    break;
                case Atom.AtomType.PREDICATE:
                    atomButton.GetComponent<RectTransform>().SetParent(this.predicates.GetComponent<RectTransform>());
                    break;
                // Atoms of any other type keep their button unparented.
                default:
                    break;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Forwards to the base controller's Update so that its per-frame work still runs.
        base.Update();
    }

    public void OnAtomClicked(Atom atom)
    {
        if (AtomManager.Instance.IsNextAtomValid(atom))
        {
            // Adds the atom to player 0's sentence; the message then lists the atom ID, the next
            // valid atom types and the plurality query for player 0.
            AtomManager.Instance.OnAtomChoosing(atom, 0, true);
            this.Sentence.text = AtomManager.Instance.CurrentSentences[0].String;
            this.Messages.text = "原子" + atom.ID + " chosen, next valid atom types: " + AtomManager.Instance.GetNextAtomValidAsString(0) + " | next plural: " + AtomManager.Instance.ShouldNextEnderBePlural(0, -1);
        }
        else
        {
            // Rejected atoms are never passed to OnAtomChoosing; the message names their type
            // instead.
            this.Messages.text = "原子" + atom.ID + " type " + atom.GetAtomType() + " is not valid";
        }
    }

    public void CalculatePoints()
    {
        this.Points.text = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(0, null).ToString();
    }

    /// <summary>
    /// Clears the three texts and restarts AtomManager for player 0; the atom buttons made in Start
    /// stay in place.
    /// </summary>
    public void Reset()
    {
        this.Messages.text = "Messages";
        this.Sentence.text = "创造一句话";
        this.Points.text = "Points";
        AtomManager.Instance.PrepareGame();
        AtomManager.Instance.OnTurnBegin(0);
    }

    /// <summary>
    /// The game-flow overrides below do nothing, and OnCloudButton always returns false.
    /// </summary>
    public override void OnFailFinished()
    {
    }

    public override void OnGameSentenceFinished(int playerIndex)
    {
    }

    public override void OnGameSentencePointsInflicted(int playerIndex)
    {
    }

    public override void NextRound()
    {
    }

    public override void OnTimerDone()
    {
    }

    public override void OnHandButton(int index)
    {
    }

    public override void OnGameFinished()
    {
    }

    public override bool OnCloudButton(int index)
    {
        return false;
    }

    public override void OnPassed(int playerIndex)
    {
    }

    public override void OnTeaDrinking()
    {
    }

    public override void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener)
    {
    }
}
