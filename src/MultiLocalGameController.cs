/*
 * Runs a two-player match on one device by overriding the shared game-controller flow. A hand or
 * cloud button passes the chosen word to AtomManager. A failed choice plays the fail sequence, and
 * OnFailFinished then either ends the game or moves to the next turn; any other result ends the
 * turn at once. NextTurn either closes the round or hands play to the other player. NextRound
 * alternates who opens, and OnGameFinished tells each side whether it won or lost. The SceneState,
 * CurrentPlayerIndex, ThisRoundPlayerIndex and WinnerIndex fields are shared between these steps,
 * and input is ignored unless SceneState is ROUND.
 */
using UnityEngine;

public class MultiLocalGameController : GameBaseController
{

    private void Awake()
    {
        base.Awake();
        // Set in Awake, which runs before any Start, so the shared Instance points at this
        // controller from the start.
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        print("MultiLocalGameController");
        // The turn timer stays hidden until OnGameBegin starts it.
        Timer.Instance.gameObject.SetActive(false);
        SceneState = State.HIDE_SPLASH;
        CameraController.SetFadeInProgress(0, true);
        // Makes touches produce mouse events, so on a phone both players can use the same
        // pointer-driven buttons.
        Input.simulateMouseWithTouches = true;

        ClearAtomButtons();
        CameraController.GameController = this;
        CameraController.FadeIn(0);
    }

	// Update is called once per frame
	void Update () {
        // This Update hides the base method, so it must call the base to keep its per-frame logic
        // running.
        base.Update();
    }

    public override void OnGameBegin()
    {
        Debug.Log("OnGameBegin");
        base.OnGameBegin();

        AtomManager.Instance.OnGameBegin();

        // The first round starts before the first turn, so AtomManager has a round to deal into
        // when the opening player's turn begins.
        AtomManager.Instance.OnRoundBegin(null, null, null, false);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        RefreshAtomButtons(true);

        RefreshCloudAndHandsToMatchSentences();

        // Only the player whose index equals ThisRoundPlayerIndex is told that it opens.
        Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, true);
        Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, true);
        SetPersonFirstToSpeak(ThisRoundPlayerIndex);

        Timer.Instance.gameObject.SetActive(true);
        // The timer is started with -1 here, and NextTurn restarts it with the same value.
        Timer.Instance.TimerStart(-1);
    }

    public override void NextRound()
    {
        base.NextRound();

        // Alternates who opens each round: 0 goes to 1, and 1 goes back to 0.
        ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
        CurrentPlayerIndex = ThisRoundPlayerIndex;

        // The old round is closed before the new one begins, so its sentences are cleared first.
        AtomManager.Instance.OnRoundEnd();
        AtomManager.Instance.OnRoundBegin(null, null, null, false);
        RefreshAtomButtons(true);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);

        RefreshCloudAndHandsToMatchSentences();

        Players[0].OnRound(0 == ThisRoundPlayerIndex, true);
        Players[1].OnRound(1 == ThisRoundPlayerIndex, true);

        Cloud.Instance.SetInteractable(true);
    }

    public override void OnHandButton(int index)
    {
        // Clicks outside the ROUND state, for example during the fail sequence, are ignored.
        if (SceneState != State.ROUND) return;

        base.OnHandButton(index);
        Timer.Instance.TimerStop();
        var clicked = Players[CurrentPlayerIndex].Hand[index];
        Atom atom = clicked.GetComponent<AtomHolder>().Atom;
        AtomManager.AtomChoiceResult choiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, false);
        print(choiceResult);
        // A forced pass is not FAIL, so after the player is told about it the turn still ends
        // below.
        if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
        }

        if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
        {
            // The turn is not ended here; OnFailFinished ends it once the fail sequence is over.
            PlayFail(clicked.gameObject);
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
        }
    }

    public override void OnGameFinished()
    {
        SceneController.Instance.DisableIndicators();
        Timer.Instance.gameObject.SetActive(false);
        Players[WinnerIndex].OnWin();
        // The loser is the other index: with WinnerIndex 1, player 0 gets OnLoose.
        Players[(WinnerIndex + 1) % 2].OnLoose();
        AtomManager.Instance.OnRoundEnd();
        RefreshAtomButtons(false);
        PlayOutro();
    }

    public override bool OnCloudButton(int index)
    {
        if (SceneState != State.ROUND) return false;

        base.OnCloudButton(index);
        Timer.Instance.TimerStop();

        Atom atom = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;
        AtomManager.AtomChoiceResult choiceResult = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, true);

        if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
        }

        if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
            // Returns false for a failed choice and true when the choice was accepted and the turn
            // ended.
            return false;
        }

        AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
        return true;
    }

    public override void OnPassed(int playerIndex)
    {
        // A pass only counts from the player whose turn it is and only during a round.
        if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
        {
            Debug.LogWarning("Ignoring OnPassed event");
            return;
        }
        base.OnPassed(playerIndex);
        Timer.Instance.TimerStop();
        AtomManager.Instance.OnTurnEnd(playerIndex, true);
    }

    public override void NextTurn(bool currentPlayerBonusTurn = false)
    {
        base.NextTurn(currentPlayerBonusTurn);

        // When the round can close, the end-round sequence plays and no new turn begins.
        if (CanFinishTurn())
        {
            PlayEndRound();
            return;
        }

        // Without a bonus turn, the current player is told that its turn is over and play may
        // switch to the other player. With a bonus turn the same player goes again.
        if (!currentPlayerBonusTurn)
        {
            Players[CurrentPlayerIndex].OnTurn(false, true);
            SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
        }
        Players[CurrentPlayerIndex].OnTurn(true, true);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        RefreshCloudAndHandsToMatchSentences();
        Cloud.Instance.SetInteractable(true);
        Timer.Instance.TimerRestart(-1);
    }

    public override void OnTeaDrinking()
    {
        if (SceneState != State.ROUND)
        {
            Debug.LogWarning("Ignoring OnTeaDrinking event");
            return;
        }
        base.OnTeaDrinking();

        // Asks AtomManager for a new random hand for the current player, with a count argument of
        // 2, then redraws that hand.
        AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2, null);
        Players[CurrentPlayerIndex].RefreshHand();
    }

    public override void OnFailFinished()
    {
        // Turns input back on, since a failed choice leaves SceneState outside ROUND while the
        // fail sequence plays.
        SceneState = State.ROUND;
        SceneController.Instance.Fail.gameObject.SetActive(false);
        if (Players[CurrentPlayerIndex].IsDead())
        {
            //Wygrał drugi gracz << Tak
            WinnerIndex = (CurrentPlayerIndex + 1) % 2;
            OnGameFinished();
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
            NextTurn(false);
        }
    }
}
