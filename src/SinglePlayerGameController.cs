/*
 * Runs a two-player match in which the player at AIPlayerIndex is driven by AIController and the
 * other player is local. OnGameBegin and NextRound set up each round through AtomManager, the
 * players, the cloud and the timer. Hand, cloud, pass and tea inputs are accepted only in the
 * ROUND state. NextTurn either ends the round or hands the turn on, and when the AI's turn begins,
 * InvokeAIChoice starts a delay that Update counts down before the AI makes its choice.
 * OnFailFinished either ends the game, if the current player is dead, or moves on to the next
 * turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinglePlayerGameController : GameBaseController
{
    /// <summary>
    /// Seconds the AI waits before choosing; the choice fires on the first unpaused frame where the
    /// accumulated time exceeds this value.
    /// </summary>
    static float AIChoiceTimeThreshold = 2;

    float AIChoiceTime         = 0;
    bool WaitingForAIChoice    = false;
    public int AIPlayerIndex   = 1;

    void Start()
    {
        print("SinglePlayerGameController");

        Instance           = this;
        Timer.Instance.gameObject.SetActive(false);
        SceneState         = State.HIDE_SPLASH;

        print(CameraController);
        CameraController.SetFadeInProgress(0, true);
        Input.simulateMouseWithTouches = true;
        ClearAtomButtons();
        CameraController.GameController = this;
        CameraController.FadeIn(0);

        AIController.Instance.Gentelman = Players[AIPlayerIndex];

        // The other seat is local: with AIPlayerIndex 1, (1 + 1) % 2 gives player 0.
        Players[(AIPlayerIndex + 1) % 2].SetLocal(true);
        Players[AIPlayerIndex].SetLocal(false);
    }

    public override void OnGameBegin()
    {
        print("OnGameBegin");
        base.OnGameBegin();

        AtomManager.Instance.OnGameBegin();
        AtomManager.Instance.OnRoundBegin(null, null, null, false);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);

        RefreshAtomButtons(true);

        RefreshCloudAndHandsToMatchSentences();

        // The first argument marks the player who opens the round; the second is true only for the
        // non-AI player.
        Players[0].OnGameBegin(0 == ThisRoundPlayerIndex, !(AIPlayerIndex == 0));
        Players[1].OnGameBegin(1 == ThisRoundPlayerIndex, !(AIPlayerIndex == 1));

        SetPersonFirstToSpeak(ThisRoundPlayerIndex);

        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerStart();

        
        // Has to be enabled because of the onClick event - to show the sentence before clicking it!
        Cloud.Instance.SetInteractable(!(ThisRoundPlayerIndex == AIPlayerIndex));

        AIController.Instance.SetRandomStrategy();

        if (CurrentPlayerIndex == AIPlayerIndex)
            InvokeAIChoice();
    }

    public override void NextRound()
    {
        base.NextRound();
        AIController.Instance.SetRandomStrategy();

        // The opening player alternates each round, 0 to 1 and 1 to 0, and that player also takes
        // the first turn.
        ThisRoundPlayerIndex = (ThisRoundPlayerIndex + 1) % 2;
        CurrentPlayerIndex = ThisRoundPlayerIndex;
        
        AtomManager.Instance.OnRoundEnd();
        AtomManager.Instance.OnRoundBegin(null, null, null, false);
        
        RefreshAtomButtons(true);

        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

        SceneController.Instance.StartIndicators(CurrentPlayerIndex);

        RefreshCloudAndHandsToMatchSentences();

        Players[0].OnRound(0 == ThisRoundPlayerIndex, !(AIPlayerIndex == 0));
        Players[1].OnRound(1 == ThisRoundPlayerIndex, !(AIPlayerIndex == 1));

        Cloud.Instance.SetInteractable(!(CurrentPlayerIndex == AIPlayerIndex));

        if (CurrentPlayerIndex == AIPlayerIndex)
            InvokeAIChoice();
    }

    void InvokeAIChoice()
    {
        // This only starts the countdown; AIChoice runs later from Update, so the AI's move is
        // delayed and does not advance while the game is paused.
        WaitingForAIChoice = true;
        AIChoiceTime       = 0;
    }

	protected void Update ()
    {
        base.Update();

        if (Paused)
            return;

        if(WaitingForAIChoice)
        {
            AIChoiceTime += Time.deltaTime;
            if(AIChoiceTime > AIChoiceTimeThreshold)
            {
                WaitingForAIChoice = false;
                AIChoice();
            }
        }
    }

    public override void OnHandButton(int index)
    {
        if (SceneState != State.ROUND)
            return;
        base.OnHandButton(index);

        Timer.Instance.TimerStop();

        Button b = Players[CurrentPlayerIndex].Hand[index];
        Atom a     = b.GetComponent<AtomHolder>().Atom;

        AtomManager.AtomChoiceResult r = AtomManager.Instance.OnAtomChoosing(a, CurrentPlayerIndex);
        print(r);

        // A forced pass is not a FAIL, so it also falls through to ending the turn below.
        if (r == AtomManager.AtomChoiceResult.FORCED_PASS)
            Players[CurrentPlayerIndex].OnForcedPassed();

        // On FAIL the turn is not ended here; the chosen button's object goes to PlayFail, and the
        // turn is ended in OnFailFinished on that path.
        if (r == AtomManager.AtomChoiceResult.FAIL)
            PlayFail(b.gameObject);
        else
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
    }

    public override void OnGameFinished()
    {
        SceneController.Instance.DisableIndicators();
        Timer.Instance.gameObject.SetActive(false);

        // The loser is the other seat: a winner of 1 gives (1 + 1) % 2 = 0.
        Players[WinnerIndex].OnWin();
        Players[(WinnerIndex + 1) % 2].OnLoose();

        AtomManager.Instance.OnRoundEnd();
        RefreshAtomButtons(false);

        PlayOutro();
    }

    /// <summary>
    /// Returns false when the state refuses the input or the choice fails, and true once the turn
    /// has been ended.
    /// </summary>
    public override bool OnCloudButton(int index)
    {
        if (SceneState != State.ROUND)
            return false;

        base.OnCloudButton(index);

        Timer.Instance.TimerStop();

        Atom a = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;
        AtomManager.AtomChoiceResult r = AtomManager.Instance.OnAtomChoosing(a, CurrentPlayerIndex, true);
        if(r == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
        }
        if (r == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
            return false;
        }
        else
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);

        return true;
    }
    

    public override void OnPassed(int playerIndex)
    {
        // A pass from the player who is not on turn, or one made outside a round, is dropped, so
        // it cannot end another player's turn.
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

        // When the round can finish, the turn is not handed on and the end-of-round sequence plays
        // instead.
        if (CanFinishTurn())
        {
            PlayEndRound();
        }
        else
        {
            // A bonus turn keeps the same player: the end-of-turn notice and the player switch are
            // skipped, and only the start-of-turn steps below run.
            if(!currentPlayerBonusTurn)
            {
                Players[CurrentPlayerIndex].OnTurn(false, true);
                SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
            }

            Players[CurrentPlayerIndex].OnTurn(true, !(CurrentPlayerIndex == AIPlayerIndex));

            AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

            RefreshCloudAndHandsToMatchSentences();

            Cloud.Instance.SetInteractable(!(CurrentPlayerIndex == AIPlayerIndex));

            Timer.Instance.TimerRestart();

            if (CurrentPlayerIndex == AIPlayerIndex)
                InvokeAIChoice();

        }
    }

    void AIChoice()
    {
        AIController.Instance.MakeChoice();
    }
    
    public override void OnTeaDrinking()
    {
        if (SceneState != State.ROUND)
        {
            Debug.LogWarning("Ignoring OnTeaDrinking event");
            return;
        }

        base.OnTeaDrinking();

        // Regenerates the current player's hand at random, then refreshes it so the hand buttons
        // match.
        AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
        Players[CurrentPlayerIndex].RefreshHand();
    }

    public override void OnFailFinished()
    {
        // Going back to ROUND reopens the input handlers, which all ignore events outside that
        // state.
        SceneState = State.ROUND;
        SceneController.Instance.Fail.gameObject.SetActive(false);

        if(Players[CurrentPlayerIndex].IsDead())
        {
            // The current player has lost, so the other seat wins: a current player of 0 gives a
            // winner of 1.
            WinnerIndex = (CurrentPlayerIndex + 1) % 2;
            OnGameFinished();
        }
        else
        {
            // The turn left open by the failed choice is ended here, then NextTurn(false) hands it
            // on as after any non-bonus turn.
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex);
            NextTurn(false);
        }
        
    }

    protected override void OnCloseScene()
    {
        // Only story mode takes the custom exit below; every other single-player type uses the
        // base closing.
        if(GameSettings.Instance.SinglePlayerGameType != GameSettings.ESinglePlayerGameType.STORY)
        {
            base.OnCloseScene();
        }
        else
        {
            SoundManager.Instance.StopSceneAmbience();

            GameSettings.Instance.StartWithFadeIn = true;
            // When player 0 wins, the gentleman id pair goes to GameState; a true result loads the
            // finished scene and a false result loads the info scene.
            if (WinnerIndex == 0)
            {
                if (GameState.Instance.OnGameWon(GameSettings.Instance.GentelmanOneId, GameSettings.Instance.GentelmanTwoId))
                {
                    GameSettings.Instance.LoadScene("singlemodefinished");
                }
                else
                {
                    GameSettings.Instance.LoadScene("singlemodeinfo");
                }
            }
            else
            {
                if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
                {
                    if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
                    {
                        // The replay count for GentelmanOneId starts at 0 when it is missing, so
                        // the first loss records 1.
                        if (!GameState.Instance.GetData().GentelmanTournamentReplaysCount.ContainsKey(GameSettings.Instance.GentelmanOneId))
                            GameState.Instance.GetData().GentelmanTournamentReplaysCount.Add(GameSettings.Instance.GentelmanOneId, 0);
                        GameState.Instance.GetData().GentelmanTournamentReplaysCount[GameSettings.Instance.GentelmanOneId]++;
                    }
                }
                GameSettings.Instance.WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;
                // The state is saved before the win/lose scene loads, so the increased count is
                // stored.
                GameState.Instance.Save();
                GameSettings.Instance.LoadScene("winlose");
            }
        }
    }
}
