/*
 * Runs a scripted tutorial match between player 0, driven by the user's input, and player 1, whose
 * moves the code makes, by stepping through rows of a lesson table. SetNewPhase reads the row at
 * LessonPhase and advances the index, unless Looped is set, in which case it replays the current
 * row; OnPhase then acts on the row's type. Phases move forward from several sources: a click
 * after narration, tea drinking, turn ends through NextTurn, round ends through NextRound, and
 * game end. When the rows run out, either a Yes/No prompt or the closing splash follows, and
 * OnCloseScene loads the next scene.
 */
using Google2u;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialGameController : GameBaseController, IAudioClipListener
{
    /// <summary>
    /// Overwritten in Start with the index of the basic or advanced lesson row.
    /// </summary>
    const int INITIAL_PHASE = 70; //Using 'greetings';
    public ShortPointingHand ShortPointingHandPrefab;
    /// <summary>
    /// Created in Start from the prefab, and hidden before every phase and on each atom press or
    /// pass.
    /// </summary>
    ShortPointingHand ShortPointingHand;
    
    /// <summary>
    /// The row being acted on; it stays the same while Looped is set, so repeated SetNewPhase calls
    /// replay it.
    /// </summary>
    TutorialBasicLessonRow BasicLessonRow;
    int LessonPhase = INITIAL_PHASE;
    int LessonRound;
    /// <summary>
    /// These three flags are copied from setup rows and applied during player phases; a LOOPED
    /// player row forces finish and tea back to true.
    /// </summary>
    bool EnableHand = true;
    bool EnableFinish = true;
    bool EnableTea = true;
    /// <summary>
    /// Set by the first start row; it picks full game begin over per-round calls and stops setup
    /// rows from calling AtomManager.OnGameBegin again.
    /// </summary>
    bool GameBegun;
    /// <summary>
    /// Set by TEA rows so that OnTeaDrinking moves the lesson on; at other times drinking tea only
    /// deals cards.
    /// </summary>
    bool WaitingForTea;
    
    /// <summary>
    /// When true, SetNewPhase replays BasicLessonRow instead of reading the next row.
    /// </summary>
    bool Looped;
    /// <summary>
    /// Set by start rows and cleared by NextRound; while false, player and both rows return without
    /// acting unless they are LOOPED.
    /// </summary>
    bool Started;
    /// <summary>
    /// Set after narration rows; LateUpdate turns the next click into SetNewPhase.
    /// </summary>
    bool WaitingForClick;
    /// <summary>
    /// The side the turn UI currently shows: -1 right after a start row, otherwise 0 or 1. Player
    /// and cpu rows call OnTurn only when this changes.
    /// </summary>
    int TutorialPlayerIndex = -1;

    GameObject TutorialPrompt;
    /// <summary>
    /// Set by the prompt buttons and read by OnCloseScene to choose the next scene.
    /// </summary>
    bool ProceedToAdvancedLesson;

    void Awake()
    {
        base.Awake();
        // Tutorial voice clips are loaded before Start and before any comment row asks VOManager
        // for them.
        VOManager.Instance.LoadTutorial();
    }

    //Use this for initialization
    void Start()
    {
        print("TutorialGameController");

        Instance = this; // There can only be one

        // The single-player game type selects the lesson: the row named basic for TUTORIAL_BASIC,
        // otherwise the row named advanced.
        LessonPhase = GetTutorialLessonIndex((GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC) ? "basic" : "advanced");
        Timer.Instance.gameObject.SetActive(false);

        // Starting in HIDE_SPLASH makes OnFadedIn prepare the game and play the round instead of
        // showing the splash.
        SceneState = State.HIDE_SPLASH;
        CameraController.SetFadeInProgress(0, true);

        Input.simulateMouseWithTouches = true;
        ClearAtomButtons();
        CameraController.GameController = this;
        CameraController.FadeIn(0);

        ShortPointingHand = UnityEngine.Object.Instantiate(ShortPointingHandPrefab);

        if (AchieveThat.Get())
        {
            AchieveThat.Get().Achievements.Unlock("I_KNOW_INSULTS");
        }

        // GameObject.Find only returns active objects, so the listeners are wired before the
        // prompt is hidden.
        TutorialPrompt = GameObject.Find("/InGameUI/TutorialPrompt");
        GameObject.Find("/InGameUI/TutorialPrompt/PanelBackground/Buttons/Yes").GetComponent<Button>().onClick.AddListener(OnAdvancedTutorial);
        GameObject.Find("/InGameUI/TutorialPrompt/PanelBackground/Buttons/No").GetComponent<Button>().onClick.AddListener(OnReturnToMenu);
        TutorialPrompt.SetActive(false);
    }

    void LateUpdate()
    {
        if (WaitingForClick && !Paused)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Debug.Log("GetMouseButtonDown");
                // The phase is captured at click time. The delayed call advances only if the game
                // is still waiting, unpaused and in that same phase. As a result, several clicks
                // inside the 0.25 s window move the lesson on at most once, because the first call
                // clears WaitingForClick.
                int phase = LessonPhase;
                LeanTween.delayedCall(0.25f, () =>
                {
                    if (WaitingForClick && !Paused && LessonPhase == phase)
                    {
                        Debug.Log("SetNewPhase form click");
                        WaitingForClick = false;
                        SetNewPhase();
                    }
                });                
            }
        }
    }

    public override void OnGameBegin()
    {
        print("OnGameBegin");
        base.OnGameBegin();
        // This is a default; setup rows overwrite it with the row's starting player.
        CurrentPlayerIndex = 0;
        SetNewPhase();
    }

    public override void OnFailFinished()
    {
        SceneState = State.ROUND;
        SceneController.Instance.Fail.gameObject.SetActive(false);

        // A fail that leaves the current player dead ends the game and the other index wins, e.g.
        // current player 1 makes the winner 0.
        if (Players[CurrentPlayerIndex].IsDead())
        {
            WinnerIndex = (CurrentPlayerIndex + 1) % 2;
            OnGameFinished();
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex); //PROCESSOR OFF
            NextTurn(false);
        }
    }

    //Game has ended.
    public override void OnGameFinished()
    {
        Debug.Log("Tutorial - OnGameFinished");
        // Looped is cleared so that SetNewPhase reads the finish row rather than repeating the
        // current one.
        Looped = false;
        LessonPhase = GetTutorialLessonIndex("finish");
        SetNewPhase();
    }

    //Sentences have been validated, team is done with them, generate new phrases, change setup and start again.
    public override void NextTurn(bool currentPlayerBonusTurn = false)
    {
        Debug.Log("TutorialNextTurn");
        base.NextTurn(currentPlayerBonusTurn);

        // A finished turn shows player 1's current sentence and plays the end-of-round sequence;
        // otherwise the player index is switched as needed and the lesson moves to its next phase.
        if (CanFinishTurn())
        {
            Players[1].SetActiveSentenceText(AtomManager.Instance.CurrentSentences[1].String);
            PlayEndRound();
            Looped = false;
        }
        else
        {
            SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
            SetNewPhase();
        }
    }
    public override void NextRound()
    {
        Debug.Log("NextRound");
        SceneState = State.ROUND;
        AtomManager.Instance.OnRoundEnd();

        Players[0].SentenceClear();
        Players[1].SentenceClear();
        // With Started false, player and both rows do nothing until a start row runs again.
        Started = false;
        SetNewPhase();
    }

    //Cloud Button were pressed
    public override bool OnCloudButton(int index)
    {
        // Cloud and hand presses are ignored outside the ROUND state.
        if (SceneState != State.ROUND) { return false; }

        base.OnCloudButton(index);
        return OnAtomButton(Cloud.Instance.CloudButtons[index]);
    }

    //My hand button was pressed
    public override void OnHandButton(int index)
    {
        if (SceneState != State.ROUND) { return; }

        base.OnHandButton(index);
        OnAtomButton(Players[CurrentPlayerIndex].Hand[index]);
    }

    /// <summary>
    /// Shared by cloud and hand presses. A FAIL result plays the fail sequence and returns false,
    /// leaving OnFailFinished to end the turn. Any other result, a forced pass included, ends the
    /// turn at once and returns true.
    /// </summary>
    bool OnAtomButton(AtomButton atomButton)
    {
        ShortPointingHand.HideHand();
        AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atomButton.AtomHolder.Atom, CurrentPlayerIndex);
        if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
        }

        if (result == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(atomButton.gameObject);
            return false;
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex); //PROCESSOR OFF
            return true;
        }
    }

    //Only called by firstPlayer TEA BUTTON
    override public void OnTeaDrinking()
    {
        base.OnTeaDrinking();
        // Every tea drink deals the current player two random atoms; only when a TEA row is
        // waiting does it also unlock the hand and advance the lesson.
        AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
        Players[CurrentPlayerIndex].RefreshHand();

        if (WaitingForTea)
        {
            WaitingForTea = false;
            Players[0].CardsUI.SetHandInteractable(true);
            SetNewPhase();
        }
    }

    //Only called by firstPlayer PASS BUTTON
    override public void OnPassed(int playerIndex)
    {
        // Passes outside ROUND, or from a player whose turn it isn't, are logged and dropped.
        if ((SceneState != State.ROUND || CurrentPlayerIndex != playerIndex))
        {
            Debug.LogWarning("Ignoring OnPassed event");
            return;
        }

        ShortPointingHand.HideHand();
        base.OnPassed(playerIndex);
        AtomManager.Instance.OnTurnEnd(playerIndex, true); //PROCESSOR OFF
    }

    //
    // MISC HELPERS
    //
    void SetNewPhase()
    {
        Debug.Log("SetNewPhase");
        // Narration is muted at the start of every phase.
        Players[1].SentenceMute();

        // A row is read and LessonPhase advanced only when not looping. Past the last row, the
        // basic lesson shows the advanced-tutorial prompt and any other lesson starts the closing
        // splash.
        if (!Looped)
        {
            if (LessonPhase >= TutorialBasicLesson.Instance.Rows.Count)
            {
                //Ended lesson
                if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC)
                {
                    TutorialPrompt.gameObject.SetActive(true);
                }
                else
                {
                    PlayShowSplash();
                }
                return;
            }
            BasicLessonRow = TutorialBasicLesson.Instance.Rows[LessonPhase];
            LessonPhase++;
        }

        ShortPointingHand.HideHand();

        OnPhase();
    }


    void OnPhase()
    {
        Debug.Log("OnTutorialPhase: " + BasicLessonRow._Type);

        // Setup, start and goto rows chain straight into another row. Comment, outro and gameoutro
        // rows wait for a click. Player and both rows wait for input or turn events. Cpu rows
        // schedule a move, and prompt rows wait for a button.
        switch (BasicLessonRow._Type)
        {
            case "setup":
                if (!GameBegun)
                {
                    AtomManager.Instance.OnGameBegin();
                }


                // The round's starting player and the current player both come from the row, and
                // AtomManager receives the row's cloud and both hands.
                ThisRoundPlayerIndex = CurrentPlayerIndex = BasicLessonRow._PlayerToStartIndex;
                AtomManager.Instance.OnRoundBegin(BasicLessonRow._Cloud, BasicLessonRow._HandLeft, BasicLessonRow._HandRight, true);
                AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);

                SceneController.Instance.StartIndicators(CurrentPlayerIndex);

                RefreshAtomButtons(true);
                RefreshCloudAndHandsToMatchSentences();

                EnableHand = BasicLessonRow._EnableHand;
                EnableFinish = BasicLessonRow._EnableFinish;
                EnableTea = BasicLessonRow._EnableTea;

                // The cloud stays locked until a player or both row opens it.
                Cloud.Instance.SetInteractable(false);

                SetNewPhase();
                break;
            case "start":
                // The first start row begins the game for both players; later ones only start a
                // new round.
                if (GameBegun)
                {
                    Players[0].OnRound(true, true);
                    Players[1].OnRound(false, true);
                }
                else
                {
                    Players[0].OnGameBegin(true, true);
                    Players[1].OnGameBegin(false, true);

                    Players[0].SentenceClear();
                    Players[1].SentenceClear();

                    GameBegun = true;
                }


                // Resetting to -1 makes the next both row start with CurrentPlayerIndex and makes
                // the next player or cpu row call OnTurn.
                TutorialPlayerIndex = -1;
                Started = true;
                SetNewPhase();
                break;
            case "comment":
                Debug.Log("OnTutorialPhase, setting comment: " + BasicLessonRow._Commentary);
                Players[1].SentenceSpeak(BasicLessonRow._Commentary);
                // The commentary appears on player 1 and its first clip plays with this controller
                // as listener; OnAudioClipFinished mutes the text, but only a click moves the
                // lesson on.
                VOPlayer.Instance.Play(VOManager.Instance.GetTutorialClip(BasicLessonRow._Commentary_VO_ID[0]), this, 1, 5); //Play first one
                WaitingForClick = true;
                break;
            case "player":
                if (!Started)
                {

                    // Before a start row, a LOOPED player row is skipped; any other player row
                    // returns without advancing.
                    if (BasicLessonRow._Choice == "LOOPED")
                    {
                        Looped = false;
                        SetNewPhase();
                    }
                    return;
                }

                // Once player 0 has passed, the looped player turn is over and the next row is
                // read.
                if (Players[0].HasPassed())
                {
                    Looped = false;
                    SetNewPhase();
                    return;
                }

                if (TutorialPlayerIndex != 0)
                {

                    Players[0].OnTurn(true, EnableHand);
                    Players[1].OnTurn(false, EnableHand);
                    TutorialPlayerIndex = 0;
                }

                Players[0].CardsUI.EnableFinish(EnableFinish);
                Players[0].CardsUI.EnableTea(EnableTea);

                AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
                RefreshCloudAndHandsToMatchSentences();

                // An ATOM row with no atoms opens the whole cloud and hand. With atoms, both are
                // limited to them, and everything opens again if neither holds a match. When
                // exactly one atom is listed and it is found in the cloud, the pointing hand marks
                // it.
                if (BasicLessonRow._Choice == "ATOM")
                {
                    if (BasicLessonRow._Atom.Count == 0)
                    {
                        Cloud.Instance.SetInteractable(true);
                        Players[0].CardsUI.SetHandInteractable(true);
                    }
                    else
                    {
                        CloudButton btn = Cloud.Instance.LimitCloudTo(BasicLessonRow._Atom);
                        HandButton btn2 = Players[0].LimitHandTo(BasicLessonRow._Atom);

                        if (btn == null && btn2 == null)
                        {
                            Cloud.Instance.SetInteractable(true);
                            Players[0].CardsUI.SetHandInteractable(true);
                        }

                        if (BasicLessonRow._Atom.Count == 1)
                        {
                            if (btn != null)
                            {
                                ShortPointingHand.ShowHand(btn.GetComponent<RectTransform>(), true);
                            }
                        }

                    }
                }
                else if (BasicLessonRow._Choice == "TEA")
                {
                    // Everything except tea is locked, and WaitingForTea lets OnTeaDrinking
                    // advance the lesson.
                    Players[0].CardsUI.SetHandInteractable(false);
                    Cloud.Instance.SetInteractable(false);
                    Players[0].CardsUI.EnableFinish(false);
                    Players[0].CardsUI.EnableTea(true);
                    WaitingForTea = true;
                    ShortPointingHand.ShowHand(Players[0].CardsUI.Tea, false);
                }
                else if (BasicLessonRow._Choice == "FINISH")
                {
                    // Only the pass button stays usable, and the pointing hand marks it.
                    Players[0].CardsUI.SetHandInteractable(false);
                    Cloud.Instance.SetInteractable(false);
                    Players[0].EnableTea(false);
                    Players[0].EnableFinish(true);
                    ShortPointingHand.ShowHand(Players[0].CardsUI.Pass, false);
                }
                else if (BasicLessonRow._Choice == "LOOPED")
                {
                    // Everything is unlocked and Looped is set, so later SetNewPhase calls, e.g.
                    // from NextTurn, replay this row until player 0 passes.
                    EnableFinish = true;
                    EnableTea = true;
                    Players[0].EnableFinish(true);
                    Players[0].EnableTea(true);
                    Cloud.Instance.SetInteractable(true);
                    Players[0].CardsUI.SetHandInteractable(true);
                    Looped = true;
                }
                break;
            case "cpu":
                if (TutorialPlayerIndex != 1)
                {
                    Players[0].OnTurn(false, EnableHand);
                    Players[1].OnTurn(true, EnableHand);
                    TutorialPlayerIndex = 1;
                }

                // Player 1 is the opponent here, and its cards are locked so that only the
                // scheduled move acts.
                AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
                RefreshCloudAndHandsToMatchSentences();

                Cloud.Instance.SetInteractable(false);
                Players[1].CardsUI.SetInteractable(false);

                Players[1].SetActiveSentenceText(AtomManager.Instance.CurrentSentences[1].String);

                // Each move runs two seconds later and reads BasicLessonRow._Atom when it runs,
                // not when it was scheduled.
                if (BasicLessonRow._Choice == "CLOUD")
                {
                    LeanTween.delayedCall(2.0f, () =>
                    {
                        Cloud.Instance.ChooseFromCloud(BasicLessonRow._Atom);
                    });
                }
                else if (BasicLessonRow._Choice == "HAND")
                {
                    LeanTween.delayedCall(2.0f, () =>
                    {
                        Players[1].ChooseFromHand(BasicLessonRow._Atom);
                    });
                }
                else if (BasicLessonRow._Choice == "FINISH")
                {
                    LeanTween.delayedCall(2.0f, () =>
                    {
                        Players[1].OnPassed(true);
                    });
                }

                break;
            case "both":
                if (!Started)
                {
                    if (BasicLessonRow._Choice == "LOOPED")
                    {
                        Looped = false;
                        SetNewPhase();
                    }
                    return;
                }
                // A finished turn ends the loop and the next row is read.
                if (CanFinishTurn())
                {
                    Looped = false;
                    SetNewPhase();
                    return;
                }
               

                // If one side has passed or continued, the other side plays. Otherwise the first
                // turn uses CurrentPlayerIndex and later turns alternate, e.g. 0, 1, 0.
                if (Players[0].HasPassed() || Players[0].HasContinued())
                {
                    TutorialPlayerIndex = 1;
                }
                else if (Players[1].HasPassed() || Players[1].HasContinued())
                {
                    TutorialPlayerIndex = 0;
                }
                else if (TutorialPlayerIndex == -1)
                {
                    TutorialPlayerIndex = CurrentPlayerIndex;
                }
                else
                {
                    TutorialPlayerIndex = (TutorialPlayerIndex + 1) % 2;
                }

                CurrentPlayerIndex = TutorialPlayerIndex;
                Debug.LogError("EnableHand used: " + EnableHand);

                Players[0].OnTurn(TutorialPlayerIndex == 0, EnableHand);
                Players[1].OnTurn(TutorialPlayerIndex == 1, EnableHand);


                AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
                RefreshCloudAndHandsToMatchSentences();

                // The cloud is usable only on player 0's turn.
                Cloud.Instance.SetInteractable(TutorialPlayerIndex == 0);

                if (BasicLessonRow._Choice == "LOOPED")
                {
                    Looped = true;
                }

                // On player 1's turn, the AI takes the row's strategy and chooses two seconds
                // later.
                if (TutorialPlayerIndex == 1)
                {
                    Players[1].CardsUI.SetInteractable(false);
                    AIController.Instance.SetStrategy(BasicLessonRow._AIStrategy);
                    AIController.Instance.Gentelman = Players[1];

                    LeanTween.delayedCall(2.0f, () =>
                    {
                        AIController.Instance.MakeChoice();
                    });
                }
                else
                {
                    Players[0].EnableFinish(true);
                    Players[0].EnableTea(true);
                    Cloud.Instance.SetInteractable(true);
                    Players[0].CardsUI.SetHandInteractable(true);
                }

                break;

            case "outro":
                //Waiting for click
                Debug.Log("OnTutorialPhase, setting comment: " + BasicLessonRow._Commentary);
                // The commentary holds two variants separated by '|'. Variant 0 is used when
                // player 0's sentence score is above zero, otherwise variant 1; the same index
                // selects the voice id.
                string[] parts = BasicLessonRow._Commentary.Split('|');
                int R = Players[0].GetGameSentenceScore() > 0 ? 0 : 1;
                VOPlayer.Instance.Play(VOManager.Instance.GetTutorialClip(BasicLessonRow._Commentary_VO_ID[R]), this, 1, 5);
                Players[1].SentenceSpeak(parts[R]);
                WaitingForClick = true;

                break;
            case "gameoutro":
                Debug.Log("OnTutorialPhase, setting comment: " + BasicLessonRow._Commentary);
                string[] parts2 = BasicLessonRow._Commentary.Split('|');
                // Variant 0 is used when player 0 is dead, otherwise variant 1.
                int R2 = Players[0].IsDead() ? 0 : 1;
                VOPlayer.Instance.Play(VOManager.Instance.GetTutorialClip(BasicLessonRow._Commentary_VO_ID[R2]), this, 1, 5);
                Players[1].SentenceSpeak(parts2[R2]);
                WaitingForClick = true;
                break;
            case "goto":
                // The jump to the named row happens only while both players are alive; otherwise
                // the next row is read. Looped is cleared in both branches so that SetNewPhase
                // reads a new row.
                if (Players[0].IsDead() || Players[1].IsDead())
                {
                    Looped = false;
                    SetNewPhase();
                }
                else
                {
                    Looped = false;
                    LessonPhase = GetTutorialLessonIndex(BasicLessonRow._Choice);
                    SetNewPhase();
                }
                break;
            case "prompt":
                // The lesson stops here until the Yes or No button handler runs.
                TutorialPrompt.SetActive(true);
                break;
        }


    }

    public override void OnFadedIn()
    {
        IsFadedIn = true;
        // A pending show-splash request overrides the current state.
        if (IsShowSplash)
        {
            SceneState = State.SHOW_SPLASH;
        }

        switch (SceneState)
        {
            case State.SHOW_SPLASH:
                PlaySplash();
                break;
            case State.HIDE_SPLASH:
                // After the first fade-in from Start, the loading screen is hidden, the game is
                // prepared and the round begins.
                LoadingScreen.Instance.ShowLoadingScreen = false;
                GameSettings.Instance.StartWithFadeIn = true;
                PrepareGame();
                PlayRound();
                break;
        }

        base.OnFadedIn();
    }

    //IAudioClipListener
    public void OnAudioClipFinished()
    {
        // Only mutes the narration; comment rows still wait for a click.
        Players[1].SentenceMute();
    }

    public override bool CanExpandOnHover(int playerIndex)
    {
        // Hover expansion is allowed only for player 1, during player rows, in the ROUND state;
        // CanHideOnHover uses the same test.
        return ((SceneState == State.ROUND) && (BasicLessonRow._Type == "player") && playerIndex == 1);
    }

    public override bool CanHideOnHover(int playerIndex)
    {
        return ((SceneState == State.ROUND) && (BasicLessonRow._Type == "player") && playerIndex == 1);
    }


    /// <summary>
    /// Maps a row name to its rowIds value, e.g. "finish" gives that row's index; an unknown name
    /// logs an error and returns -1.
    /// </summary>
    public int GetTutorialLessonIndex(string id)
    {
        int i = -1;
        try
        {
            i = (int)Enum.Parse(typeof(TutorialBasicLesson.rowIds), id);
        }
        catch (ArgumentException)
        {
            Debug.LogError(id + " is not a member of the rowIds enumeration.");
        }
        return i;
    }

    void OnAdvancedTutorial()
    {
        TutorialPrompt.SetActive(false);
        // Both prompt buttons close the prompt and start the closing splash; only this flag
        // differs, and OnCloseScene reads it.
        ProceedToAdvancedLesson = true;
        PlayShowSplash();
    }

    void OnReturnToMenu()
    {
        TutorialPrompt.SetActive(false);
        ProceedToAdvancedLesson = false;
        PlayShowSplash();
    }

    /// <summary>
    /// Called once we have finished playing the show splash sequence.
    /// </summary>
    protected override void OnCloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();
        // The advanced path sets the game type to TUTORIAL_ADVANCED before loading the gym scene
        // with the loading screen shown; otherwise the menu scene loads without it.
        if (ProceedToAdvancedLesson)
        {
            LoadingScreen.Instance.ShowLoadingScreen = true;
            GameSettings.Instance.SinglePlayerGameType = GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED;
            GameSettings.Instance.LoadScene("gym", true);
        }
        else
        {
            LoadingScreen.Instance.ShowLoadingScreen = false;
            GameSettings.Instance.LoadScene("menu", true);
        }
    }
}
