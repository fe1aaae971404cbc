/*
 * Runs a two-player duel scene as a state machine driven by camera fade callbacks. On a fade with
 * SceneState at HIDE_SPLASH, PrepareGame loads HP and the role-to-player map, then intro, tutorial
 * and a FIGHT notification lead into rounds. Players take turns through hand and cloud buttons
 * until a timeout or until both have passed or continued. Each round ends with both sentences
 * spoken and points inflicted, after which OnRoundFinished picks the next round, a winner or
 * sudden death. Leaving the scene goes through PlayShowSplash, a fade out, SceneCleanUp and
 * OnCloseScene. Subclasses supply OnGameFinished and OnFailFinished and extend the virtual turn
 * hooks.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameBaseController : GameController
{
    /// <summary>
    /// Current phase. OnFadedIn, OnFadedOut, OnMiddleNotificationFinished and the hover checks
    /// branch on it.
    /// </summary>
    protected GameBaseController.State SceneState;
    protected bool SuddenDeath;
    /// <summary>
    /// Per-round sudden death values, indexed by player. A new array is made in PlayEndRound, and
    /// they are rescaled by RecalculateSuddenDeathPoints before SuddenDeathPointsInflicted reads
    /// them.
    /// </summary>
    protected float[] SuddenDeathScore;

    /// <summary>
    /// Atom button picked this turn, from hand or cloud. NextTurn hides it and clears the
    /// reference.
    /// </summary>
    protected AtomButton UsedButton;

    protected bool IsFadedIn;
    /// <summary>
    /// Set by PlayShowSplash and never cleared here. While true, both fade callbacks treat the
    /// state as SHOW_SPLASH, so leaving the scene wins over any other phase.
    /// </summary>
    protected bool IsShowSplash;
    protected bool IsGameFinishedNow;
    public bool WasUpdateMultiplayerWinLoseType;

    /// <summary>
    /// Player index of the winner. It stays -1 until OnRoundFinished finds exactly one dead player.
    /// </summary>
    protected int WinnerIndex = -1;

    /// <summary>
    /// Gates CanExpandOnHover. It is cleared once a button is chosen or a pass is made, and set
    /// again at game begin and NextTurn.
    /// </summary>
    protected bool EnableHover;

    /// <summary>
    /// Makes the multiplayer disconnect exit in Update start only once.
    /// </summary>
    private bool WasCloseAfterDisconnect;
    private bool X;

    /// <summary>
    /// Index into Players of whoever is acting now. In a two-player game (i + 1) % 2 gives the
    /// other one.
    /// </summary>
    protected int CurrentPlayerIndex;

    protected int ThisRoundPlayerIndex;

    public float[] PlayerHP;

    private PointsInflicted PointsObject;

    public bool Paused;

    public PersonController[] Players;
    /// <summary>
    /// Maps role index to player index. It is copied from SceneController in PrepareGame, so the
    /// starting gentleman and the outro side follow roles rather than seats.
    /// </summary>
    public Dictionary<int, int> RoleIndexToPlayerIndex;

    public static GameBaseController Instance;

    public abstract void OnFailFinished();

    public abstract void OnGameFinished();

    protected enum State
    {
        SHOW_SPLASH,
        SPLASH,

        HIDE_SPLASH,

        INTRO,

        TUTORIAL,

        ROUND,
        END_ROUND,

        OUTRO,
        FAIL
    }

    #region COMMON

    void Awake()
    {
        base.Awake();

        Instance = this;

        IsShowSplash = false;
    }

    void Start()
    {
        Paused = false;
        Timer.Instance.gameObject.SetActive(false);

        // With SceneState at HIDE_SPLASH, the following OnFadedIn prepares the game and starts the
        // intro.
        SceneState = State.HIDE_SPLASH;

        // Whatever the state, we want the scene initially faded in
        CameraController.SetFadeInProgress(0f, true);

        Input.simulateMouseWithTouches = true;

        ClearAtomButtons();

        CameraController.FadeIn(0f);
    }

    public bool IsDuringGame()
    {
        // True only while a SceneController exists, the game has not finished, and no outro or
        // splash exit is under way.
        return SceneController.Instance != null && !IsGameFinishedNow && SceneState != State.OUTRO && SceneState != State.SHOW_SPLASH && !IsShowSplash;
    }


    public bool IsGameFinished()
    {
        return IsGameFinishedNow;
    }

    protected void RefreshCloudAndHandsToMatchSentences()
    {
        // Grammar flags for the next ender: plural comes from AtomManager for the acting player,
        // and female comes from the other player's gender. Both the cloud and the acting hand are
        // refreshed with the same pair.
        bool plural = AtomManager.Instance.ShouldNextEnderBePlural(CurrentPlayerIndex);
        bool female = !Players[(CurrentPlayerIndex + 1)%2].Male;

        Cloud.Instance.RefreshCloudToMatch(plural, female);
        Players[CurrentPlayerIndex].RefreshHandToMatch(plural, female);
    }

    protected void PlayShowSplash()
    {
        // Both guards stop a second call from starting another fade out while the exit is already
        // running.
        if (SceneState == State.SHOW_SPLASH || IsShowSplash) return;
        SceneState = State.SHOW_SPLASH;
        IsShowSplash = true;
        CameraController.FadeOut();
    }

    protected void PlaySplash()
    {
        if (SceneState == State.SPLASH) return;

        SceneState = State.SPLASH;
    }

    protected void PlayHideSplash()
    {
        if (SceneState == State.HIDE_SPLASH) return;

        SceneState = State.HIDE_SPLASH;
        CameraController.FadeOut();
    }

    protected void PlayIntro()
    {
        if (SceneState == State.INTRO) return;

        // With no intro object the state stays as it was and the chain moves straight on to the
        // tutorial.
        if (SceneController.Instance.Intro != null)
        {
            SceneState = State.INTRO;
            SceneController.Instance.Intro.gameObject.SetActive(true);
            SceneController.Instance.Intro.Play();
        }
        else PlayTutorial();
    }

    public void OnIntroFinished()
    {
        SceneController.Instance.Intro.gameObject.SetActive(false);
        PlayTutorial();
    }

    protected void PlayTutorial()
    {
        if (SceneState == State.TUTORIAL) return;

        // The state is set before the null check, so a scene without a tutorial still passes
        // through TUTORIAL on its way to PlayFight.
        SceneState = State.TUTORIAL;
        if (SceneController.Instance.Tutorial != null)
        {
            SceneController.Instance.Tutorial.gameObject.SetActive(true);
            SceneController.Instance.Tutorial.Play();
        }
        else PlayFight();
    }

    public void OnTutorialFinished()
    {
        SceneController.Instance.Tutorial.gameObject.SetActive(false);
        PlayFight();
    }

    protected void PlayFight()
    {
        // The FIGHT middle notification, once finished, leads to PlayRound through
        // OnMiddleNotificationFinished, because SuddenDeath is false at that point.
        SentenceUIController.Instance.ClearSentences();
        SentenceUIController.Instance.Middle(ScriptLocalization.Get("Gameplay/FIGHT"));

        SoundManager.Instance.PlayRoundBegin();
    }

    protected void PlayRound()
    {
        SceneState = State.ROUND;
        OnGameBegin();
        CanvasController.Instance.EnablePause(true);
    }

    protected void PlayEndRound()
    {
        SceneState = State.END_ROUND;

        Cloud.Instance.SetInteractable(false);

        Players[0].SideNotifierUI.HideWaiting();
        Players[1].SideNotifierUI.HideWaiting();

        // Only the acting player's round end runs here, and that player's sentence is spoken first
        // further down.
        Players[CurrentPlayerIndex].OnRoundEnd();

        if(SuddenDeath)
        {
            // A fresh zeroed array each end round. In Twitch mode the scores stay 0 until
            // OnTwitchVotingFinished fills and rescales them.
            SuddenDeathScore = new float[2]{0, 0};
            if (!GameSettings.Instance.IsTwitch())
            {
                SuddenDeathScore[0] = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(0);
                SuddenDeathScore[1] = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(1);
                RecalculateSuddenDeathPoints();
            }
            
        }

        // Starts the speak, finish and inflict chain. OnGameSentenceFinished and
        // OnGameSentencePointsInflicted then hand over to the other player and finally to
        // OnRoundFinished.
        Players[CurrentPlayerIndex].GameSentenceSpeak();

        SceneController.Instance.DisableIndicators();

        Timer.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Case:
    /// HP of player one = 500, player two = 400 => player one = 400, player two = 500
    /// HP of player one = 400, player two = 500 => player one = 500, player two = 400
    /// HP of player one = 500, player two = 500 => player one = 500, player two = 500
    /// 
    /// ... to preserve the winner, but apply points inflicted anywhere in a percentage way
    /// </summary>
    private void RecalculateSuddenDeathPoints()
    {
        // Worked cases with PlayerHP {500, 400}. Scores {0, 120} become {0, 500}. Scores {300,
        // 150} take the first ordered branch: entry 1 = (int)(500 * 0.5) = 250 and entry 0 = 400,
        // giving {400, 250}. Equal nonzero scores become {400, 500}. Scores {0, 0} match no branch
        // and stay zero.
        if (SuddenDeathScore[0] == 0 && SuddenDeathScore[1] != 0) SuddenDeathScore[1] = PlayerHP[0];
        else if (SuddenDeathScore[1] == 0 && SuddenDeathScore[0] != 0) SuddenDeathScore[0] = PlayerHP[1];
        else if (SuddenDeathScore[0] > SuddenDeathScore[1])
        {
            // The lower score is scaled into the other player's HP by its ratio to the higher one,
            // and the higher entry is set to the opposite player's full HP. Entry 1 is computed
            // first because it needs the original entry 0.
            SuddenDeathScore[1] = (int)(PlayerHP[0] * (SuddenDeathScore[1] / SuddenDeathScore[0]));
            SuddenDeathScore[0] = PlayerHP[1];
            // If truncation makes both entries equal, the lower side drops by one so the higher
            // scorer still comes out ahead.
            if (SuddenDeathScore[0] == SuddenDeathScore[1]) SuddenDeathScore[1]--;
        }
        else if (SuddenDeathScore[0] < SuddenDeathScore[1])
        {
            SuddenDeathScore[0] = (int)(PlayerHP[1] * (SuddenDeathScore[0] / SuddenDeathScore[1]));
            SuddenDeathScore[1] = PlayerHP[0];
            if (SuddenDeathScore[0] == SuddenDeathScore[1]) SuddenDeathScore[0]--;
        }
        else if (SuddenDeathScore[0] == SuddenDeathScore[1] && SuddenDeathScore[0] != 0)
        {
            SuddenDeathScore[0] = PlayerHP[1];
            SuddenDeathScore[1] = PlayerHP[0];
        }
    }

    protected void PlayOutro()
    {
        IsGameFinishedNow = true;

        // Duel counters and the unlock check are skipped when the concrete controller is the
        // TutorialGameController.
        if (GetType() != typeof (TutorialGameController))
        {
            if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
            {
                GameState.Instance.Data.SingleFinishedDuelsCount++;
            }
            else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
            {
                GameState.Instance.Data.LocalMultiFinishedDuelsCount++;
            }
            else if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
            {
                GameState.Instance.Data.OnlineMultiFinishedDuelsCount++;
            }
            GameState.Instance.CheckMultiGenetlmanToUnlock();
        }
        SceneState = State.OUTRO;
        CanvasController.Instance.EnablePause(false);
        if (SceneController.Instance.Outro != null)
        {
            // Turns the winning player index back into a role: the outro gets 0 when the winner
            // holds role 0, otherwise 1.
            SceneController.Instance.Outro.Play(WinnerIndex == RoleIndexToPlayerIndex[0] ? 0 : 1);
        }
        else OnOutroFinished();

        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            // The flag makes the multiplayer win/lose update and save happen at most once for this
            // controller.
            if (WasUpdateMultiplayerWinLoseType == false)
            {
                GameSettings.Instance.UpdateMultiplayerWinLoseType();
                GameState.Instance.Save();

                WasUpdateMultiplayerWinLoseType = true;
            }
        }
    }

    public void OnOutroFinished()
    {
        SentenceUIController.Instance.ClearSentences();
        SentenceUIController.Instance.Middle(ScriptLocalization.Get("Gameplay/THE_END"), false);
        // Achievements are touched only when AchieveThat.Get() returns an object. MIC_DROP needs a
        // local winner, while the hour counter grows by one for every finished game.
        if (AchieveThat.Get())
        {
            if (Players[WinnerIndex].IsLocalPlayer())
                AchieveThat.Get().Achievements.Unlock("MIC_DROP");
            AchieveThat.Get().Achievements.Increment("IT_GETS_BORING_AFTER_AN_HOUR", 1);
        }
        SoundManager.Instance.PlayRoundBegin();


    }

    public void OnMainMenu()
    {
        // Same condition as IsDuringGame without the SceneController check. The existence of that
        // controller is passed to OnAbandoned instead.
        if (!IsGameFinishedNow && SceneState != State.OUTRO && SceneState != State.SHOW_SPLASH && !IsShowSplash)
        {
            OnAbandoned(SceneController.Instance != null);
        }
        PlayShowSplash();
    }

    public virtual void OnSceneLoaded()
    {
    }

    public override void OnFadedIn()
    {
        IsFadedIn = true;

        // A pending splash exit overrides whatever phase was active.
        if (IsShowSplash) SceneState = State.SHOW_SPLASH;
        switch (SceneState)
        {
            case State.SHOW_SPLASH:
                PlaySplash();
                break;
            case State.HIDE_SPLASH:
                // HIDE_SPLASH on fade in prepares the game and starts the intro chain.
                // PlayHideSplash reaches it after OnFadedOut has already run PrepareGame once.
                LoadingScreen.Instance.ShowLoadingScreen = false;
                GameSettings.Instance.StartWithFadeIn = true;
                PrepareGame();
                PlayIntro();
                break;
        }

        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();
        print("OnFadeOut");
        if (IsShowSplash) SceneState = State.SHOW_SPLASH;
        switch (SceneState)
        {
            case State.HIDE_SPLASH:
                PrepareGame();
                CameraController.FadeIn(1f);
                break;
            // A completed fade out in SHOW_SPLASH is the exit path: animations and tweens are
            // stopped, and OnCloseScene loads the menu.
            case State.SHOW_SPLASH:
                SceneCleanUp();
                OnCloseScene();
                break;
        }
    }

    protected void SceneCleanUp()
    {
        // Animations are resumed before being stopped, so animators left paused by Pause are
        // included.
        OSAnimationManager.Instance.Resume();
        OSAnimationManager.Instance.StopAllAnimators();
        LeanTween.cancelAll();

        if (GameSettings.Instance.IsTwitch()) TwitchController.Instance.OnSceneCleanUp();
    }

    protected virtual void OnCloseScene()
    {
        Debug.Log("OnCloseScene");

        SoundManager.Instance.StopSceneAmbience();
        LoadingScreen.Instance.ShowLoadingScreen = false;

        GameSettings.Instance.LoadScene("menu", true);
    }

    protected virtual void PlayFail(GameObject WrongButton = null)
    {
        SceneState = State.FAIL;

        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);

        // A null button means a timeout, which uses the timer fail setup. Otherwise the wrong
        // atom's button drives the fail display.
        if (WrongButton == null)
        {
            SceneController.Instance.Fail.SetupFromTimer(CurrentPlayerIndex);
            Players[CurrentPlayerIndex].OnTimeoutFail();
        }
        else
        {
            SceneController.Instance.Fail.Setup(WrongButton, CurrentPlayerIndex);
            Players[CurrentPlayerIndex].OnWrongAtomFail();
        }
    }

    protected void PrepareGame()
    {
        Debug.Log("PrepareGame");
        Timer.Instance.gameObject.SetActive(false);

        // Buttons are laid out hidden, and PlayRound and NextRound later bring the round on
        // screen.
        RefreshAtomButtons(false);

        Players[0].Prepare(false);
        Players[1].Prepare(true);

        // HP is reset from GameSettings for every preparation, and sudden death is cleared with
        // it.
        PlayerHP[0] = GameSettings.Instance.GentelmenOneHP;

        PlayerHP[1] = GameSettings.Instance.GentelmenTwoHP;

        SuddenDeath = false;
        RoleIndexToPlayerIndex = SceneController.Instance.RoleIndexToPlayerIndex;
                
        SceneController.Instance.DisableIndicators();
        CanvasController.Instance.EnablePause(false);
        if (GameSettings.Instance.TwitchEnabled) TwitchController.Instance.OnPrepareGame();
    }
    protected void ClearAtomButtons()
    {
        Players[0].ClearAtomButtons();
        Players[1].ClearAtomButtons();

        // Clears every cloud button, while RefreshAtomButtons touches only as many as the current
        // cloud holds.
        for (int i = 0; i < Cloud.Instance.CloudButtons.Length; i++)
        {
            Cloud.Instance.CloudButtons[i].gameObject.SetActive(false);
            Cloud.Instance.CloudButtons[i].ClearText();
        }
    }

    public void RefreshAtomButtons(bool show = true)
    {
        Players[0].RefreshAtomButtons(show, AtomManager.Instance.CurrentPlayerHands[0]);
        Players[1].RefreshAtomButtons(show, AtomManager.Instance.CurrentPlayerHands[1]);
        
        // Only the first CurrentCloud.Count buttons are reset and filled, so the cloud must never
        // hold more atoms than CloudButtons has. Buttons past that count keep their earlier state.
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            Cloud.Instance.CloudButtons[i].Resetup();
            Cloud.Instance.CloudButtons[i].gameObject.SetActive(show);

            Cloud.Instance.CloudButtons[i].SetAtom(AtomManager.Instance.CurrentCloud[i]);
        }
        

    }
    public void SetPersonFirstToSpeak(int index)
    {
        // Both players' sentences are cleared, and index itself is used only to reach the pair.
        Players[index].SentenceClear();
        Players[(index+1)%2].SentenceClear();
    }


    #endregion

    #region COMMON_IN_GAME

    public void Update()
    {
        base.Update();

        // In multiplayer, a disconnect or either side abandoning starts the splash exit once. If a
        // splash is already showing, nothing is done and the check repeats on later frames.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && !WasCloseAfterDisconnect)
        {
            if (Disconnected || Abandoned || OpponentAbandoned)
            {
                Debug.Log("TryFadeOut");
                if (SceneState != State.SHOW_SPLASH && !IsShowSplash)
                {
                    OSAnimationManager.Instance.Resume();
                    OSAnimationManager.Instance.StopAllAnimators();
                    LeanTween.cancelAll();

                    GameSettings.Instance.StartWithFadeIn = true;
                    LoadingScreen.Instance.ShowLoadingScreen = false;
                    LoadingScreen.Instance.ShowLoadingScreenAfterLevel = true;

                    PlayShowSplash();

                    WasCloseAfterDisconnect = true;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first closes a confirm box if one is open. Otherwise it toggles pause, but
            // only after the scene has faded in and while no fade out is running.
            if (!GameSettings.TryCloseConfirmBox() && IsFadedIn)
            {
                if (!CameraController || !CameraController.IsFadeOut)
                {
                    if (Paused)
                    {
                        // On mobile and Android TV, Escape while paused goes to the main menu,
                        // while other platforms resume.
                        if (GameSettings.CheckIsAndroidTV() || Application.isMobilePlatform)
                        {
                            CanvasController.Instance.OnMainMenu();
                        }
                        else
                        {

                            CanvasController.Instance.OnResume();
                        }
                    }
                    else CanvasController.Instance.OnPause();
                }
            }

            return;
        }

    }

    public void Pause()
    {
        Debug.Log("暂停");
        // Paused is raised before anything is paused, while Resume clears it only after everything
        // has resumed.
        Paused = true;
        OSAnimationManager.Instance.Pause();
        Timer.Instance.Pause();
        VOPlayer.Instance.Pause();
    }

    public void Resume()
    {
        Debug.Log("继续");
        OSAnimationManager.Instance.Resume();
        Timer.Instance.Resume();
        VOPlayer.Instance.Resume();
        Paused = false;
    }

    public virtual void OnGameBegin()
    {
        NullFocus();
        // Each flag is true only outside Twitch mode and when that side's gentleman id is "God".
        // It is passed to SetHP alongside the HP.
        bool godLeft = !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GentelmanOneId == "God";
        bool godRight = !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GentelmanTwoId == "God";
        Players[0].SetHP(PlayerHP[0], godLeft);
        Players[1].SetHP(PlayerHP[1], godRight);
        EnableHover = true;

        // The starting player comes from the scene list row's starting gentleman index, mapped
        // through RoleIndexToPlayerIndex. ThisRoundPlayerIndex keeps that opener while
        // CurrentPlayerIndex changes turn by turn.
        ThisRoundPlayerIndex =
        CurrentPlayerIndex = RoleIndexToPlayerIndex[Google2u.SceneList.Instance.GetRow(SceneController.Instance.SceneName)._GentelmanToStartIndex];
        HintsController.Instance.Hide();
    }

    public virtual void OnGameSentenceFinished(int playerIndex)
    {
        // Twitch mode: each finished sentence is muted. The acting player's sentence hands over to
        // the opponent, and the opponent's starts viewer voting instead of inflicting points.
        if(GameSettings.Instance.IsTwitch())
        {
            Players[playerIndex].SentenceMute();

            if (playerIndex == CurrentPlayerIndex)
            {
                Players[(playerIndex + 1) % 2].GameSentenceSpeak();
            }
            else
            {
                TwitchController.Instance.StartVoting();
            }
        }
        else
        {
            // Outside Twitch mode, points are inflicted as soon as each sentence finishes.
            Players[playerIndex].HitAndNotifyPoints();
        }
    }

    public virtual void OnGameSentencePointsInflicted(int playerIndex)
    {
        // Twitch mode inflicts in reverse: voting hits the opponent first, that hit passes on to
        // the acting player, and the acting player's hit finishes the round.
        if(GameSettings.Instance.IsTwitch())
        {
            if(playerIndex != CurrentPlayerIndex)
            {
                Players[CurrentPlayerIndex].HitAndNotifyPoints();
            }
            else
            {
                OnRoundFinished();
            }
        }
        else
        {
            // Outside Twitch mode the acting player's inflicted points prompt the opponent's
            // sentence, and the opponent's finish the round.
            if (playerIndex == CurrentPlayerIndex)
            {
                Players[(playerIndex + 1)%2].GameSentenceSpeak();
            }
                
            else
            {
                OnRoundFinished();
            }
                
        }
    }

    public void OnRoundFinished()
    {
        // Both dead gives a draw that goes to sudden death. Exactly one dead sets WinnerIndex to
        // the other player, and none dead starts another round.
        if (Players[0].IsDead() && Players[1].IsDead())
        {
            PlaySuddenDeath();
        }
        else
        {
            if (Players[0].IsDead())
            {
                WinnerIndex = 1;
                OnGameFinished();
            }
            else if (Players[1].IsDead())
            {
                WinnerIndex = 0;
                OnGameFinished();
            }
            else
            {
                NextRound();
            }
        }
            
    }

    public virtual void NextRound()
    {
        SceneState = State.ROUND;
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerRestart();
    }

    public virtual void PlaySuddenDeath()
    {
        // HP is applied again with an extra flag. The DRAW notification then leads to
        // SuddenDeathRound through OnMiddleNotificationFinished, because SuddenDeath is now true.
        Players[0].SetHP(PlayerHP[0], false, true);
        Players[1].SetHP(PlayerHP[1], false, true);

        Players[0].OnSuddenDeath();
        Players[1].OnSuddenDeath();
        SuddenDeath = true;

        SentenceUIController.Instance.ClearSentences();
        SentenceUIController.Instance.Middle(ScriptLocalization.Get("Gameplay/DRAW"));

        SoundManager.Instance.PlaySuddenDeath();
    }

    public virtual void SuddenDeathRound()
    {
        SuddenDeath = true;
        NextRound();
    }

    public bool IsSuddenDeath()
    {
        return SuddenDeath;
    }
    public float SuddenDeathPointsInflicted(int playerIndex)
    {
        // During END_ROUND this returns the other index's sudden death entry, and in any other
        // state the queried player's full HP.
        if (SceneState == State.END_ROUND) return SuddenDeathScore[(playerIndex + 1) % 2];
        return PlayerHP[playerIndex];
    }
    public void OnMiddleNotificationFinished()
    {
        // After the outro, the finished THE_END notification starts the exit. Otherwise it starts
        // a round, or a sudden death round if a draw is pending.
        if (SceneState == State.OUTRO)
        {
            PlayShowSplash();
        }
        else
        {
            if (SuddenDeath)SuddenDeathRound();
            else PlayRound();
        }
    }
    public virtual void OnTimerDone()
    {
        // Example: acting player 0, so the other is 1. If player 1 has already passed or
        // continued, a timeout cannot be handed over and counts as a fail.
        int otherPlayerIndex = (CurrentPlayerIndex + 1)%2;

        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
        
        if (Players[otherPlayerIndex].HasPassed() || Players[otherPlayerIndex].HasContinued()) PlayFail();
        else
        {
            // After the UI disable delay, the turn ends without a valid move. The lambda reads
            // CurrentPlayerIndex when it runs, not when it was scheduled.
            LeanTween.delayedCall(GameSettings.Instance.TimeoutDisableUITime,
            () =>
            {
                AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
                NextTurn();
            });
        }

        SoundManager.Instance.PlayTimerTimeout();
    }

    public virtual void OnPassed(int playerIndex)
    {
        NullFocus();
        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);

        EnableHover = false;
    }

    public virtual void NextTurn(bool currentPlayerBonusTurn = false)
    {
        if (UsedButton != null)
        {
            // Hides the button used in the finished turn before hover and focus are restored for
            // the next one.
            UsedButton.OnHide();
            UsedButton = null;
        }
        
        EnableHover = true;
        NullFocus();
    }

    public virtual void OnTeaDrinking()
    {
        NullFocus();
    }

    public virtual void OnHandButton(int index)
    {
        SoundManager.Instance.PlayAtomChoosing();

        // Remembered so NextTurn can hide it. Both inputs are locked at once to stop a second pick
        // in the same turn.
        UsedButton = Players[CurrentPlayerIndex].Hand[index];

        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);

        EnableHover = false;
    }

    public virtual bool OnCloudButton(int index)
    {
        SoundManager.Instance.PlayAtomChoosing();

        UsedButton = Cloud.Instance.CloudButtons[index];

        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);

        EnableHover = false;

        return true;
    }

    #endregion

    public int GetWinnerIndex()
    {
        return WinnerIndex;
    }

    public MultiMasterGameController AsMaster()
    {
        // Returns null when the running controller is not a MultiMasterGameController, and AsSlave
        // works the same way.
        return this as MultiMasterGameController;
    }

    public MultiSlaveGameController AsSlave()
    {
        return this as MultiSlaveGameController;
    }

    public static int GetSecondPlayer(int index)
    {
        // Example: 0 gives 1 and 1 gives 0.
        return (index + 1) % 2;
    }

    public bool IsPlayerOnLeftActive()
    {
        return CurrentPlayerIndex == 0;
    }

    protected void NullFocus()
    {
        // Fails if no object exists at /InGameUI/FocusButton. Selecting that button moves UI focus
        // away from any atom button.
        var nothingButton = GameObject.Find("/InGameUI/FocusButton");
        nothingButton.GetComponent<FocusButton>().interactable = true;
        nothingButton.GetComponent<FocusButton>().Select();
    }


    public virtual void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener)
    {
        Players[playerIndex].AddToActiveSentence(toAdd, typingListener);
    }

    public virtual bool CanExpandOnHover(int playerIndex)
    {
        if (SceneState == State.ROUND)
        {
            // Only the player who is not acting can expand on hover, only during ROUND, and only
            // while EnableHover is set. Hiding ignores EnableHover.
            return playerIndex != CurrentPlayerIndex && EnableHover;
        }

        return false;
    }

    public virtual bool CanHideOnHover(int playerIndex)
    {
        if (SceneState != State.ROUND) return false;
        return playerIndex != CurrentPlayerIndex;
    }

    protected bool CanFinishTurn()
    {
        // True only when each player has either passed or continued.
        return (Players[0].HasPassed() || Players[0].HasContinued()) && (Players[1].HasPassed() || Players[1].HasContinued());
    }

    protected void SwitchCurrentPlayerIndexIfNecessary(bool currentPlayerBonusTurn)
    {
        // Moves to the other player, but if that player has passed or continued the turn returns
        // to the original one. Example: acting 0 and player 1 passed gives 0 again with no
        // indicator switch.
        CurrentPlayerIndex = (CurrentPlayerIndex + 1) % 2;

        bool nextPlayerSkipTurn = Players[CurrentPlayerIndex].HasPassed() || Players[CurrentPlayerIndex].HasContinued();
        
        if (nextPlayerSkipTurn) CurrentPlayerIndex = (CurrentPlayerIndex + 1) % 2;

        // Indicators swap only when the turn really changed hands and it was not a bonus turn. The
        // bonus flag itself does not stop the index change.
        if (!currentPlayerBonusTurn && !nextPlayerSkipTurn) SceneController.Instance.SwitchIndicators();
    }

    public int GetCurrentPlayerIndex()
    {
        return CurrentPlayerIndex;
    }

    public virtual void OnTwitchVotingFinished(int playerOneScore, int playerTwoScore)
    {
        if (IsSuddenDeath())
        {
            // In sudden death the vote counts replace the computed scores and are rescaled like
            // locally computed ones before anyone is hit.
            SuddenDeathScore[0] = playerOneScore;
            SuddenDeathScore[1] = playerTwoScore;
            RecalculateSuddenDeathPoints();
        }

        Players[0].OnTwitchScore(playerOneScore);
        Players[1].OnTwitchScore(playerTwoScore);
        
        // The opponent of the acting player is hit first. OnGameSentencePointsInflicted then
        // passes the hit on to the acting player.
        Players[(CurrentPlayerIndex + 1) % 2].HitAndNotifyPoints();
        
    }
}
