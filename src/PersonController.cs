/*
 * Drives one of two duelling characters: it animates the figure, tracks and draws its HP, plays
 * its voice lines, and runs the turn, pass, continuation, tea and hand-button reactions that the
 * game controller calls. Each uses of (Index + 1) % 2 reaches the opponent through
 * GameBaseController.Instance.Players. An attack runs in a fixed order. GameSentenceSpeak scores
 * the sentence and starts a chain of SayCurrentAtom and OnAudioClipFinished, one voice clip per
 * atom. Then OnInflicting calls the opponent's InflictPoints, and the opponent calls back
 * OnPointsInflicted. Two flags, Hitting and PointsAlreadyInflicted, hold the final report until
 * both the hit animation and the damage have finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using I2.Loc;

public class PersonController : MonoBehaviour, IPointsInflictedListener, IAudioClipListener
{
    public string AnimationScheme = "osdefault";
    public string GentelmanID = "Gentelman";
    public string VoiceOverID = "默认";
    /// <summary>
    /// Slot of this character in GameBaseController.Instance.Players and AtomManager's per-player
    /// lists; the opponent is always read at (Index + 1) % 2.
    /// </summary>
    public int Index;
    private Boolean LocalPlayer = true;
    public Boolean Male = true;
    
    
    public HandButton[] Hand;
    public Button Pass;
    public Button CupButton;
    public GameObject Cup;
    
    public RectTransform HPBar;
    public RectTransform HPBarBonus;
    public GameObject HPDestMarker;
    
    public SpriteRenderer Shadow;

    public AudioClip TeaClip;
    public AudioClip PainClip;

    public GentelmanSpritesheet Spritesheet;

    public string GentelmanName;
    public Text GentelmanNameUI;

    private OSGentelmanAnimator PersonAnimator;

    public SentenceUI SentenceUI;
    public CardsUI CardsUI;
    
    public GameObject PointsSpawn;
    
    public SideNotifierUIController SideNotifierUI;
    /// <summary>
    /// Combo counts keyed by atom ID, refilled by ComputeCurrentRoundScoreForPlayer each time a
    /// sentence is scored.
    /// </summary>
    private Dictionary<String, int> CurrentCombos = new Dictionary<String, int>();
    /// <summary>
    /// Side notifiers currently on screen, keyed by the same atom IDs as CurrentCombos, so stale
    /// ones can be faded out when the combo set changes.
    /// </summary>
    private Dictionary<String, SideNotifierUI> CurrentComboNotifiers = new Dictionary<String, SideNotifierUI>();

    /// <summary>
    /// Tags that count as weak spots when the opponent uses an atom carrying any of them; filled by
    /// SetupVulnerabilities.
    /// </summary>
    private HashSet<String> Vulnerabilities = new HashSet<String>();

    public Boolean BonusHP;
    /// <summary>
    /// Full-health width of the main HP bar, read once in Start and used as the reference for every
    /// later width.
    /// </summary>
    private float HPBarInitialWidth;
    /// <summary>
    /// HP is the base maximum set by SetHP; CurrentHP is the live value, which can exceed HP by up
    /// to half when bonus HP is on.
    /// </summary>
    private float HP;
    private float CurrentHP;
    
    private Boolean Passed;
    /// <summary>
    /// Set when this player chose continuation; GameSentenceSpeak then skips scoring, and OnRound
    /// keeps the sentence text for the next round.
    /// </summary>
    private Boolean Continued;
    /// <summary>
    /// Set by OnCritical when an opponent's critical hit cancels a pending continuation, so the
    /// next GameSentenceSpeak announces the break.
    /// </summary>
    private Boolean BrokenContinuation;
    private Boolean ToucheNotified;
    private Boolean ComboNotified;
    private Boolean SayThinkShort;
    private Boolean WaitForNotifyFinish;
    
    /// <summary>
    /// Atom position and character offset reached while reading the scored sentence aloud; both
    /// reset to 0 when a new reading starts.
    /// </summary>
    private int CurrentGameSentenceAtomIndex;
    private int CurrentGameSentenceCharIndex;
    private int GameSentenceScore;

    private int PointsToInflict;
    private IPointsInflictedListener PointsInflictedListener;
    /// <summary>
    /// Hitting is true while the hit animation runs; PointsAlreadyInflicted records that the
    /// opponent has already applied the damage, whichever of the two finishes first.
    /// </summary>
    private Boolean Hitting;
    private Boolean PointsAlreadyInflicted;
    
    /// <summary>
    /// DrunkTea blocks a second drink within a round; DrinkingTea asks the next OnTurn to show the
    /// cup again.
    /// </summary>
    private Boolean DrunkTea;
    private Boolean DrinkingTea;

    private String VulnerabilitiesText;

    /// <summary>
    /// Looping colour tween from OnSuddenDeath, kept so CancelSuddenDeathTween can stop it and
    /// restore the bar colour.
    /// </summary>
    private LTDescr SuddenDeathBlinkTween = null;
    static readonly Color SuddenDeathBlinkColor = new Color(1, 1, 1, 0.5f);

    void Awake () {

    }
    
	// Use this for initialization
	void Start ()
    {
        // The animator must be fetched and initialized before the shadow sprite is read from it
        // below.
        PersonAnimator = GetComponent<OSGentelmanAnimator>();
        PersonAnimator.Initialize(AnimationScheme, Spritesheet, GetComponent<SpriteRenderer>(), true);
        SentenceUI.GentelmanController = this;
        SentenceUI.SetText(string.Empty);
        GentelmanNameUI.text = GentelmanName;
        // Captures the bar's editor width as 100% HP, so the bar must be at full width when Start
        // runs.
        HPBarInitialWidth = HPBar.sizeDelta.x;
        Shadow.sprite = PersonAnimator.GetShadow();

        // The bonus bar starts visible only for the "God" character and never in Twitch mode;
        // SetHP can change this later.
        HPBarBonus.gameObject.SetActive(!GameSettings.Instance.IsTwitch() && GentelmanID == "God");
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    public void SetLocal(Boolean local)
    {
        LocalPlayer = local;
    }

    void HideCup()
    {
        Cup.SetActive(false);
    }

    /// <summary>
    /// Clears DrinkingTea so the cup is shown only once after drinking, and cards become
    /// interactive only for the local player.
    /// </summary>
    public void ShowCup()
    {
        DrinkingTea = false;
        Cup.SetActive(true);
        CardsUI.SetInteractable(LocalPlayer);
    }

    public void PlayTeaClip()
    {
        print("PlayTeaClip");
        VOPlayer.Instance.Play(SoundManager.Instance.GetTeaDrinking(), null, Index);
    }
    
    void PlayPainClip()
    {
    }

    /// <summary>
    /// With bonus HP the live pool is 1.5 times the base, so the extra half fills the bonus bar: HP
    /// 100 gives CurrentHP 150 and a full bonus bar. Passing updateBar redraws with the default
    /// duration.
    /// </summary>
    public void SetHP(float hp, Boolean bonusHP = false, Boolean updateBar = false)
    {
        HP = hp;
        CurrentHP = hp;
        BonusHP = bonusHP;
        if (bonusHP)
        {
            CurrentHP *= 1.5f;
            HPBarBonus.gameObject.SetActive(true);
        }
        else
        {
            HPBarBonus.gameObject.SetActive(false);
        }
        if (updateBar)
        {
            UpdateHPBar();
        }
    }

    /// <summary>
    /// Applies damage to this character and reports back to the listener. If points is 0 or less,
    /// the listener is called at once. Otherwise it is called from OnLooseHitFinished, after the
    /// pain animation.
    /// </summary>
    public void InflictPoints(int points, IPointsInflictedListener listener)
    {
        float realPoints = points;
        // In sudden death the passed amount is replaced by the controller's per-player value, both
        // for HP and for the bar animation.
        if (GameBaseController.Instance.IsSuddenDeath())
        {
            realPoints = GameBaseController.Instance.SuddenDeathPointsInflicted(Index);
            CurrentHP -= GameBaseController.Instance.SuddenDeathPointsInflicted(Index);
        }
        else
        {
            CurrentHP -= points;
        }
        
        // Clamps HP at zero and cuts realPoints down to the damage actually absorbed: CurrentHP 10
        // and 25 points gives -15, so realPoints becomes 10 and CurrentHP 0.
        if (CurrentHP < 0)
        {
            realPoints += CurrentHP;
            CurrentHP = 0;
        }
        else if (CurrentHP < GameSettings.Instance.NearDeathThreshold)
        {
            PersonAnimator.OnNearLoose();
        }
        if (CurrentHP == 0)
        {
            SoundManager.Instance.PlayPointsKilled();
        }
        UpdateHPBar(realPoints);
        PointsInflictedListener = listener;

        // The pain tier and clip are chosen from the original points argument, not the clamped or
        // sudden-death amount.
        if (points > 0)
        {
            AudioClip clip;
            OSGentelmanAnimator.SentenceForce force = OSGentelmanAnimator.SentenceForce.LOW;
            if (points > GameSettings.Instance.CriticalHitThreshold)
            {
                force = OSGentelmanAnimator.SentenceForce.CRITICAL;
                clip = VOManager.Instance.GetSpecialClip(VoiceOverID, "PAIN_BIG");
            }
            else if (points > GameSettings.Instance.MediumHitThreshold)
            {
                force = OSGentelmanAnimator.SentenceForce.MEDIUM;
                clip = VOManager.Instance.GetSpecialClip(VoiceOverID, "PAIN_SMALL");
            }
            else
            {
                clip = VOManager.Instance.GetSpecialClip(VoiceOverID, "PAIN_SMALL");
            }
            VOPlayer.Instance.Play(clip, null, Index);
            OnLooseHit(force);
        }
        else
        {
            PointsInflictedListener.OnPointsInflicted();
            PointsInflictedListener = null;
        }
    }

    public void OnLooseHitFinished()
    {
        PointsInflictedListener.OnPointsInflicted();
        PointsInflictedListener = null;
    }

    public Boolean IsDead()
    {
        // Anything below 1 counts as dead, so a fractional remainder such as 0.5 HP is already
        // dead.
        return CurrentHP < 1;
    }

    public Boolean WillBeIsDead(int pointsToBeInflicted)
    {
        return (CurrentHP - pointsToBeInflicted) < 1;
    }
    
    /// <summary>
    /// Animates the bars toward CurrentHP, with a duration proportional to the damage. With the
    /// default -1 the duration is based on the full HP. Without bonus HP the main bar takes
    /// points/HP/2 seconds: 20 points out of 100 HP takes 0.1 s.
    /// </summary>
    void UpdateHPBar(float points = -1)
    {
        float newWidth = 0;
        float timeFromPoints = points;

        if (timeFromPoints == -1)
        {
            timeFromPoints = HP;
        }

        if (BonusHP)
        {
            // Once the bonus pool is used up, the bonus bar drains over the share of damage it
            // absorbed. Example: HP 100, CurrentHP 120, 30 points gives CurrentHP 90, so
            // timeFromPoints is 30 - 10 = 20 and the bonus bar takes 0.2 s.
            if (CurrentHP <= HP)
            {
                BonusHP = false;
                timeFromPoints = points - (HP - CurrentHP);
            }
            else
            {
                // The bonus bar width is the surplus over HP divided by the bonus size HP/2:
                // CurrentHP 125 of HP 100 gives half width.
                newWidth = HPBarInitialWidth*((CurrentHP - HP < 0 ? 0 : CurrentHP - HP)/(HP/2));
            }

            LeanTween.value(this.gameObject, UpdateHPBarBonusWidth, HPBarBonus.sizeDelta.x, newWidth,
                timeFromPoints/HP)
                .setOnComplete(() =>
                {
                    // After the bonus bar empties, the remaining damage (10 in the example above)
                    // animates the main bar in a second pass with BonusHP already cleared.
                    if (!BonusHP)
                    {
                        UpdateHPBar(points - timeFromPoints);
                    }
                });
        }
        else
        {
            newWidth = HPBarInitialWidth*((CurrentHP < 0 ? 0 : CurrentHP)/HP);
            LeanTween.value(this.gameObject, UpdateHPBarWidth, HPBar.sizeDelta.x, newWidth,
                timeFromPoints/HP/2);
        }
    }

    void UpdateHPBarWidth(float width)
    {
        HPBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    void UpdateHPBarBonusWidth(float width)
    {
        HPBarBonus.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public Boolean HasPassed()
    {
        return Passed;
    }

    /// <summary>
    /// Shows the waiting notice only while the opponent has neither passed nor continued.
    /// notifyGameController false marks the pass locally without reporting it.
    /// </summary>
    public void OnPassed(bool notifyGameController = true)
    {
        SoundManager.Instance.PlayButtonFinish();
        Passed = true;
        if (!GameBaseController.Instance.Players[(Index + 1) % 2].HasPassed() &&
            !GameBaseController.Instance.Players[(Index + 1) % 2].HasContinued())
        {
            SideNotifierUI.NotifyWaiting(ScriptLocalization.Get("Gameplay/WAIT_PASSED"));                
        }
        if (notifyGameController)
        {
            GameBaseController.Instance.OnPassed(Index);
        }
    }

    /// <summary>
    /// Unlike OnPassed, this plays no sound and does not report to the game controller; it only
    /// marks the pass and may show the waiting notice.
    /// </summary>
    public void OnForcedPassed()
    {
        if (!GameBaseController.Instance.Players[(Index + 1) % 2].HasPassed() &&
            !GameBaseController.Instance.Players[(Index + 1) % 2].HasContinued())
        {
            SideNotifierUI.NotifyWaiting(ScriptLocalization.Get("Gameplay/WAIT_PASSED"));
        }
        Passed = true;
    }

    public Boolean HasContinued()
    {
        return Continued;
    }

    /// <summary>
    /// Marks a continuation and shows the waiting notice only while the opponent is still
    /// undecided.
    /// </summary>
    public void OnContinuation()
    {
        Continued = true;
        if (!GameBaseController.Instance.Players[(Index + 1) % 2].HasPassed() &&
            !GameBaseController.Instance.Players[(Index + 1) % 2].HasContinued())
        {
            SideNotifierUI.NotifyWaiting(ScriptLocalization.Get("Gameplay/WAIT_CONTINUATION"));
        }
    }

    public void OnGameBegin(Boolean active, Boolean imLocal = true)
    {
        // Arms the short thinking voice line so the first OnTurn plays it.
        SayThinkShort = true;
        OnTurn(active, imLocal);
    }

    /// <summary>
    /// Resets per-duel flags and UI, including Continued, which OnRound otherwise keeps across a
    /// single round.
    /// </summary>
    public void Prepare(Boolean top)
    {
        ResetAnimations();
        SentenceUI.gameObject.SetActive(true);
        SentenceUI.SetText(string.Empty);
        HPBar.localScale = Vector3.one;
        Pass.gameObject.SetActive(true);
        Pass.interactable = false;
        DrunkTea = false;
        Passed = false;
        Continued = false;
        BrokenContinuation = false;
        ComboNotified = false;
        ToucheNotified = false;
        SayThinkShort = true;
    }

    public void ResetAnimations()
    {
        
    }
    
    /// <summary>
    /// Clears waiting notices, combos and the sudden-death blink before playing the win animation;
    /// OnLoose mirrors this with the loss animation.
    /// </summary>
    public void OnWin()
    {
        SideNotifierUI.HideWaiting();
        ClearCombos();
        OnTurn(false, true);
        CancelSuddenDeathTween();
        if (PersonAnimator != null)
        {
            PersonAnimator.OnWin();
        }
    }

    public void OnLoose()
    {
        SideNotifierUI.HideWaiting();
        ClearCombos();
        OnTurn(false, true);
        CancelSuddenDeathTween();
        if (PersonAnimator != null)
        {
            PersonAnimator.OnLoose();
        }
    }
    
    public void OnTalk(Boolean talk)
    {
        if (PersonAnimator != null)
        {
            PersonAnimator.OnTalk(OSGentelmanAnimator.SentenceForce.LOW);
        }
    }

    public void OnWinHit()
    {
        if (PersonAnimator != null)
        {
            PersonAnimator.OnWinHit();
        }
    }

    public void OnLooseHit(OSGentelmanAnimator.SentenceForce hitType)
    {
        if (PersonAnimator != null)
        {
            PersonAnimator.OnLooseHit(hitType);
        }
    }
    
    /// <summary>
    /// Decides locality from the game type. Online, only the networked index is local. In local
    /// multiplayer every character is local. In single player, everyone but the AI index is local,
    /// or index 0 when the controller is not a SinglePlayerGameController. Any other game type
    /// returns false.
    /// </summary>
    public Boolean IsLocalPlayer()
    {
        Boolean local = false;
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            if (Index == GameSettings.Instance.NetGentelmanIndex)
            {
                local = true;
            }
        }
        else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
        {
            local = true;
        }
        else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
        {
            if (GameBaseController.Instance.GetType() == typeof(SinglePlayerGameController))
            {
                local = Index != ((SinglePlayerGameController)GameBaseController.Instance).AIPlayerIndex;
            }
            else
            {
                local = Index == 0;
            }
        } 
        return local;
    }

    public void SetActiveSentenceText(string text)
    {
        SentenceUI.SetText(text);
    }

    /// <summary>
    /// On a bonus turn, registers a callback that shows CARRY_ON when typing ends, and sets
    /// WaitForNotifyFinish so OnNotifyImmediateFinished advances the turn.
    /// </summary>
    public void AddToActiveSentence(string text, ITypingListener typingListener)
    {
        if (typingListener.IsCurrentPlayerBonusTurn())
        {
            typingListener.SetOnTypingFinishedBonusTurn(() =>
            {
                SentenceUIController.Instance.NotifyImmediate("Gameplay/CARRY_ON", SentenceUI);
            });
            SayThinkShort = true;
            WaitForNotifyFinish = true;
        }
        SentenceUI.AddText(text, typingListener);
    }

    public void OnNotifyImmediateFinished()
    {
        // Consumes the flag so a single notification moves to the next turn only once.
        if (WaitForNotifyFinish)
        {
            GameBaseController.Instance.NextTurn(true);
            WaitForNotifyFinish = false;
        }
    }

    public void SentenceSpeak(string text)
    {
        SentenceUI.SetSpeaking(true, true, true);
        SentenceUI.SetText(text);
        SentenceUI.SetColor(Color.red);
        if (PersonAnimator != null)
        {
            PersonAnimator.OnTalk(OSGentelmanAnimator.SentenceForce.LOW);
        }
    }

    public void SentenceMute()
    {
        SentenceUI.SetSpeaking(false, false, false);
        SentenceUI.SetColor(Color.black);
        if (PersonAnimator != null)
        {
            PersonAnimator.OnStopTalking();
        }
    }

    public void SentenceClear()
    {
        SentenceUI.SetText(string.Empty);
    }

    public Transform GetActiveSentenceTransform()
    {
        return SentenceUI.GetTransform();
    }

    /// <summary>
    /// Starts this player's attack. A continuing player only thinks aloud and hits after 2 s.
    /// Otherwise the sentence is scored, the combos are refreshed, and reading starts atom by atom.
    /// </summary>
    public void GameSentenceSpeak()
    {
        CardsUI.OnTurn(false, true, false, false);
        SideNotifierUI.HideWaiting();
        if (Continued)
        {
            if (PersonAnimator != null)
            {
                PersonAnimator.OnThinking();
            }
            SentenceUI.SetSpeaking(true, true, false);
            SentenceUI.SetColor(Color.red);
            SentenceUIController.Instance.Notify("Gameplay/CONTINUATION");
            VOPlayer.Instance.Play(VOManager.Instance.GetSpecialClip(VoiceOverID, "THINK_LONG"), null, Index);
            // Invoke resolves the method by name, so renaming OnContinuationSpeakFinished silently
            // stops the hit.
            Invoke("OnContinuationSpeakFinished", 2.0f);
        }
        else
        {
            if (BrokenContinuation)
            {
                SentenceUIController.Instance.Notify("Gameplay/CONTINUATION_BROKEN");
            }
            // Cleared first because the score call fills this dictionary with the combos found in
            // the current sentence.
            CurrentCombos.Clear();
            GameSentenceScore = (int)AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(Index, 
                CurrentCombos);

            // Achievement checks run only for a local player whose sentence scored; the sentence
            // is lower-cased with '!' removed before the fixed phrases are matched.
            if (AchieveThat.Get() && GameSentenceScore > 0 && IsLocalPlayer())
            {
                foreach (var atom in AtomManager.Instance.CurrentSentences[Index].Atoms)
                {
                    if (atom && atom.Text.ToLower().Contains("撒旦"))
                    {
                        AchieveThat.Get().Achievements.Increment("THE_NUMBER_OF_THE_BEAST", 1);
                        break;
                    }
                }
                
                var sentence = AtomManager.Instance.CurrentSentences[Index].String.ToLower().Replace("!", string.Empty);
                if (sentence.Contains("a duck hunter probably murdered this poor man"))
                {
                    AchieveThat.Get().Achievements.Unlock("ITS_ELEMENTARY");
                }
                if (sentence.Contains("你亲爱的阿姨和纳粹一起办事儿"))
                {
                    AchieveThat.Get().Achievements.Unlock("FAMILY_MATTERS");
                }
                if (sentence.Contains("你母亲是只仓鼠"))
                {
                    AchieveThat.Get().Achievements.Unlock("WHAT_ARE_YOU_DOING_IN_ENGLAND");
                }
                if (sentence.Contains("你的气垫船里全是鳗鱼"))
                {
                    AchieveThat.Get().Achievements.Unlock("DIRTY_HUNGARIAN_PHRASEBOOK");
                }
                if (sentence.Contains("你的国家不属于欧洲"))
                {
                    AchieveThat.Get().Achievements.Unlock("THE_B_WORD");
                }
                if (sentence.Contains("你现在还在用windows vista而且都没看过星战"))
                {
                    AchieveThat.Get().Achievements.Unlock("HOW_DO_YOU_DO_FELLOW_KIDS");
                }
                if (sentence.Contains("你母亲就是你父亲"))
                {
                    AchieveThat.Get().Achievements.Unlock("CLASSIC");
                }
                if (sentence.Contains("你蠢得人人皆知"))
                {
                    AchieveThat.Get().Achievements.Unlock("NO_YOU_ARE");
                }
                if (sentence.Contains("你老婆喜欢摄影，你懂的"))
                {
                    AchieveThat.Get().Achievements.Unlock("SAY_NO_MORE");
                }
                if (sentence.Contains("你的儿子因为你的罪恶才死了"))
                {
                    AchieveThat.Get().Achievements.Unlock("SPARKING_CONTROVERSY");
                }
                if (GameSentenceScore >= 50)
                {
                    AchieveThat.Get().Achievements.Unlock("MMMMONSTER_INSULT");
                }
            }
            
            // Notifiers whose combo is gone fade out; keys are collected first because the
            // dictionary cannot be changed while its keys are enumerated.
            List<String> toWaitRemove = new List<string>();
            foreach (var combo in CurrentComboNotifiers.Keys)
            {
                if (!CurrentCombos.ContainsKey(combo))
                {
                    CurrentComboNotifiers[combo].FadeOut();
                    toWaitRemove.Add(combo);
                }
            }
            foreach (var combo in toWaitRemove)
            {
                CurrentComboNotifiers.Remove(combo);
            }
            // The talk intensity uses the same thresholds as the pain tiers in InflictPoints:
            // above critical, above medium, otherwise low.
            OSGentelmanAnimator.SentenceForce force = OSGentelmanAnimator.SentenceForce.LOW;
            if (GameSentenceScore > GameSettings.Instance.CriticalHitThreshold)
            {
                force = OSGentelmanAnimator.SentenceForce.CRITICAL;
            }
            else if (GameSentenceScore > GameSettings.Instance.MediumHitThreshold)
            {
                force = OSGentelmanAnimator.SentenceForce.MEDIUM;
            }
            if (PersonAnimator != null)
            {
                PersonAnimator.OnTalk(force);
            }
            SentenceUI.SetSpeaking(true, true, false);
            SentenceUI.SetColor(Color.red);
            // Resets the reading position and starts the clip chain that continues through
            // OnAudioClipFinished.
            CurrentGameSentenceAtomIndex = 0;
            CurrentGameSentenceCharIndex = 0;
            SayCurrentAtom();

            if (GameSettings.Instance.IsTwitch())
            {
                TwitchController.Instance.SendChatMessage("#" 
                    + (Index == 0 ? "1" : "2") 
                    + " " 
                    + GentelmanName 
                    + ": " 
                    + SentenceUI.GetText());
            }
        }
    }

    /// <summary>
    /// Reads one atom. When the index passes the last atom, the sentence ends. Otherwise the text
    /// slides to the end of the atoms already read, a clip is chosen for the atom kind, and the
    /// character offset moves past the form shown. The clip is played with this object as listener,
    /// so the next atom follows when it finishes.
    /// </summary>
    void SayCurrentAtom()
    {
        if (CurrentGameSentenceAtomIndex >= AtomManager.Instance.CurrentSentences[Index].Atoms.Count)
        {
            OnGameSentenceFinished();
            return;
        }

        print("SAY:" + AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex].ID);
        SentenceUI.SlideTextTo(CurrentGameSentenceCharIndex, false, 0.025f);
        Atom currentAtom = AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex];
        AudioClip currentClip = null;

        if (currentAtom.IsFinisher())
        {
            // Finishers use their alternative wording only when one exists and the opponent is not
            // Male; the offset then advances by that wording's length.
            Boolean useAlternative = currentAtom.HasAlternative() &&
                                   !GameBaseController.Instance.Players[(Index + 1) % 2].Male;
            Debug.Log("say finisher in alternative: " + useAlternative);
            currentClip = VOManager.Instance.GetFinisherClip(VoiceOverID, currentAtom.ID, useAlternative);
            CurrentGameSentenceCharIndex += (useAlternative ? currentAtom.FinisherAlternative.Length : currentAtom.Text.Length);
        }
        else if (currentAtom.IsObject())
        {
            // Subjects is indexed like Atoms and marks objects that act as the sentence subject,
            // which selects a different recording.
            Boolean isSubject = AtomManager.Instance.CurrentSentences[Index].Subjects[CurrentGameSentenceAtomIndex];
            Debug.Log("say object as subject: " + isSubject);
            currentClip = VOManager.Instance.GetObjectClip(VoiceOverID, currentAtom.ID, isSubject);
            CurrentGameSentenceCharIndex += currentAtom.Text.Length;
        }
        else if (currentAtom.IsVerbphrase())
        {
            Boolean isPlural = AtomManager.Instance.CurrentSentences[Index].Plurals[CurrentGameSentenceAtomIndex];
            Boolean useAlternative = false;
            Debug.Log("say verbphrase in plural: " + isPlural);
            
            // Uses the alternative verb recording when three atoms follow as connector, predicate
            // and subject object. In a 6-atom sentence this check runs only for indices up to 2.
            if (CurrentGameSentenceAtomIndex < AtomManager.Instance.CurrentSentences[Index].Atoms.Count - 3)
            {
                useAlternative = AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex + 1].IsConnector()
                                 && AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex + 2].IsPredicate()
                                 && AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex + 3].IsObject()
                                 && AtomManager.Instance.CurrentSentences[Index].Subjects[CurrentGameSentenceAtomIndex + 3];
                if (useAlternative)
                {
                    Debug.LogError(currentAtom.Text + " Alternative!");
                }
            }
            
            // Second rule, checked only if the first did not apply: a connector followed by
            // another verb phrase within the next two atoms.
            if (!useAlternative && CurrentGameSentenceAtomIndex < AtomManager.Instance.CurrentSentences[Index].Atoms.Count - 2)
            {
                useAlternative = AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex + 1].IsConnector()
                                     && AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex + 2].IsVerbphrase();
            }
            currentClip = VOManager.Instance.GetVerbphraseClip(VoiceOverID, currentAtom.ID, isPlural, useAlternative);
            CurrentGameSentenceCharIndex += (isPlural ? currentAtom.TextPlural.Length : currentAtom.Text.Length);
        }
        else if (currentAtom.IsPredicate())
        {
            Boolean isPlural = AtomManager.Instance.CurrentSentences[Index].Plurals[CurrentGameSentenceAtomIndex];
            Debug.Log("say predicate in plural: " + isPlural);
            currentClip = VOManager.Instance.GetPredicateClip(VoiceOverID, currentAtom.ID, isPlural);
            CurrentGameSentenceCharIndex += (isPlural ? currentAtom.TextPlural.Length : currentAtom.Text.Length);
        }
        else if (currentAtom.IsConnector())
        {
            currentClip = VOManager.Instance.GetConnectorClip(VoiceOverID, currentAtom.ID, false);
            CurrentGameSentenceCharIndex += currentAtom.Text.Length;
        }
        else if (currentAtom.IsFail())
        {
            currentClip = VOManager.Instance.GetSpecialClip(VoiceOverID, "MISTAKE");
            CurrentGameSentenceCharIndex += currentAtom.Text.Length;
        }

        // Falls back to a mumble for a missing recording or an atom of none of the kinds above; in
        // the latter case the character offset does not advance.
        if (currentClip == null)
        {
            currentClip = VOManager.Instance.GetSpecialClip(VoiceOverID, "MUMBLE");
        }
        VOPlayer.Instance.Play(currentClip, this, Index, 1f);
    }

    /// <summary>
    /// Runs after each atom's clip. Unscored sentences and Twitch mode skip it. A combo atom
    /// updates or creates its side notifier. An atom matching an opponent weakness shows TOUCHE
    /// once per round and the opponent's notice every time.
    /// </summary>
    void CheckAtomSpecialAbilities(Atom atom)
    {
        if (GameSentenceScore == 0)
        {
            Debug.Log("CheckAtomSpecialAbilities: sentence isn't finished properly - ignoring any atom's bonuses");
            return;
        }
        if (GameSettings.Instance.IsTwitch())
        {
            Debug.Log("CheckAtomSpecialAbilities: Twitch mode enabled - ignoring any atom's bonuses");
            return;
        }
        if (CurrentCombos.ContainsKey(atom.ID))
        {
            SentenceUIController.Instance.NotifyImmediate("Gameplay/COMBO", SentenceUI);
            ComboNotified = true;
            if (CurrentComboNotifiers.ContainsKey(atom.ID))
            {
                CurrentComboNotifiers[atom.ID].UpdateCombo(atom, CurrentCombos[atom.ID]);
            }
            else
            {
                SideNotifierUI combo = SideNotifierUI.NotifyCombo(atom, CurrentCombos[atom.ID]);
                // NotifyCombo may return null; then nothing is stored, and a later atom with the
                // same ID tries to create the notifier again.
                if (combo != null)
                {
                    CurrentComboNotifiers[atom.ID] = combo;
                }
            }
        }
        if (GameBaseController.Instance.Players[(Index + 1) % 2].HasVulnerability(atom))
        {
            if (!ToucheNotified)
            {
                SentenceUIController.Instance.NotifyImmediate("Gameplay/TOUCHE", SentenceUI);
                ToucheNotified = true;
            }
            GameBaseController.Instance.Players[(Index + 1) % 2].OnVulnerability();
        }
    }

    /// <summary>
    /// Handles the current atom before advancing, so CurrentGameSentenceAtomIndex must still point
    /// at the atom whose clip just ended.
    /// </summary>
    public void OnAudioClipFinished()
    {
        CheckAtomSpecialAbilities(AtomManager.Instance.CurrentSentences[Index].Atoms[CurrentGameSentenceAtomIndex]);
        CurrentGameSentenceAtomIndex++;
        SayCurrentAtom();
    }

    void OnGameSentenceFinished()
    {
        if (PersonAnimator != null)
        {
            PersonAnimator.OnStopTalking();
        }
        // Marks the hit as running and the damage as not yet applied, so OnPointsInflicted and
        // OnHitFinished can tell which arrived first.
        Hitting = true;
        PointsAlreadyInflicted = false;
        GameBaseController.Instance.OnGameSentenceFinished(Index);
    }

    /// <summary>
    /// Continued sentences show no points or critical banner; the points notice is given this
    /// object as its listener.
    /// </summary>
    public void HitAndNotifyPoints()
    {
        SentenceUI.SetSpeaking(true, true, false);
        SentenceUI.SetColor(Color.red);
        if (!Continued)
        {
            if (GameSentenceScore > GameSettings.Instance.CriticalHitThreshold)
            {
                SentenceUIController.Instance.Notify("Gameplay/CRITICAL");
            }
            SentenceUIController.Instance.NotifyPoints(GameSentenceScore, SentenceUI, this);            
        }
        SentenceUIController.Instance.Hit(SentenceUI);
    }

    public void OnTwitchScore(int score)
    {
        GameSentenceScore = score;
    }

    public void OnHitImpact()
    {
        
    }

    void GeneratePointsToInflict()
    {
        
    }

    /// <summary>
    /// Continuation path of the hit: it arms the same Hitting handshake as OnGameSentenceFinished,
    /// then triggers the sentence hit directly.
    /// </summary>
    void OnContinuationSpeakFinished()
    {
        PersonAnimator.OnStopThinking();
        Hitting = true;
        PointsAlreadyInflicted = false;
        SentenceUI.Hit();
    }

    /// <summary>
    /// A critical hit taken while continuing cancels the continuation and flags it as broken for
    /// the next GameSentenceSpeak.
    /// </summary>
    void OnCritical()
    {
        if (Continued)
        {
            Continued = false;
            BrokenContinuation = true;
        }
    }

    /// <summary>
    /// Stores the amount for the critical check in OnPointsInflicted, then applies it to the
    /// opponent, which calls back here as listener.
    /// </summary>
    public void OnInflicting(int points)
    {
        if (points > 0)
        {
            OnWinHit();
        }
        PointsToInflict = points;
        GameBaseController.Instance.Players[(Index + 1) % 2].InflictPoints(points, this);
    }

    /// <summary>
    /// Completes the attack only after the hit animation ended; if Hitting is still true,
    /// OnHitFinished calls back here later. A critical amount also notifies AtomManager and breaks
    /// the opponent's continuation.
    /// </summary>
    public void OnPointsInflicted()
    {
        PointsAlreadyInflicted = true;
        if (!Hitting)
        {
            SentenceUI.SetColor(Color.black);
            SentenceUI.SetSpeaking(false, false, false);
            if (PointsToInflict > GameSettings.Instance.CriticalHitThreshold)
            {
                AtomManager.Instance.OnCritical((Index + 1) % 2);
                GameBaseController.Instance.Players[(Index + 1) % 2].OnCritical();
            }
            GameBaseController.Instance.OnGameSentencePointsInflicted(Index);
        }
    }

    /// <summary>
    /// Re-runs OnPointsInflicted if the damage landed during the animation. A continued sentence
    /// also reports completion here.
    /// </summary>
    public void OnHitFinished()
    {
        Debug.Log("OnHitFinished");
        Hitting = false;
        if (PointsAlreadyInflicted)
        {
            OnPointsInflicted();
        }
        if (Continued)
        {
            GameBaseController.Instance.OnGameSentencePointsInflicted(Index);
        }
    }
    
    public void OnTurn(Boolean myTurn, Boolean imLocal = true)
    {
        SentenceUI.SetSpeaking(myTurn, false, false);

        // The cards also learn whether tea was drunk and whether both hand buttons are used.
        CardsUI.OnTurn(myTurn, imLocal, DrunkTea, Hand[0].Used && Hand[1].Used);
        if (PersonAnimator != null)
        {
            // Shows the cup again once after drinking tea, because ShowCup clears DrinkingTea.
            if (DrinkingTea)
            {
                ShowCup();
            }
            if (myTurn)
            {
                // Plays the short thinking line only once per arming (game start, new round, bonus
                // turn).
                if (SayThinkShort)
                {
                    VOPlayer.Instance.Play(VOManager.Instance.GetSpecialClip(VoiceOverID, "THINK_SHORT"), null, Index);
                    SayThinkShort = false;
                }
                PersonAnimator.OnThinking();
                
            }
            else
            {
                PersonAnimator.OnStopThinking();
            }
        }
    }

    /// <summary>
    /// Resets the per-round flags and refills the cup. A continued sentence stays on screen for the
    /// new round, and its flag is cleared here.
    /// </summary>
    public void OnRound(Boolean myTurn, Boolean imLocal = true)
    {
        ResetAnimations();
        DrunkTea = false;
        Passed = false;
        BrokenContinuation = false;
        ComboNotified = false;
        ToucheNotified = false;
        
        CardsUI.OnRound();
        Cup.GetComponent<SpriteRenderer>().sprite = SceneController.Instance.FullCup;
        
        if (Continued)
        {
            Continued = false;
            SentenceUI.SetText(AtomManager.Instance.CurrentSentences[Index].String);
        }
        else
        {
            SentenceUI.SetText(string.Empty);
        }

        SayThinkShort = true;
        OnTurn(myTurn, imLocal);
    }

    public void OnRoundEnd()
    {
    }

    /// <summary>
    /// Limited to once per round by DrunkTea. The cup hides now and DrinkingTea lets the next
    /// OnTurn bring it back. The game controller and cards are told.
    /// </summary>
    public void OnDrinkTea()
    {
        if (DrunkTea)
        {
            return;
        }
        DrunkTea = true;
        DrinkingTea = true;
        Cup.GetComponentInChildren<SpriteRenderer>().sprite = SceneController.Instance.EmptyCup;
        if (PersonAnimator != null)
        {
            PersonAnimator.OnTea();
        }
        HideCup();
        CupButton.interactable = false;
        GameBaseController.Instance.OnTeaDrinking();
        CardsUI.OnDrinkTea(LocalPlayer);
    }

    /// <summary>
    /// Plays the drinking visuals and marks tea as drunk without notifying the game controller or
    /// the cards, and without queuing the cup's return.
    /// </summary>
    public void JustDrinkTea()
    {
        DrunkTea = true;
        Cup.GetComponentInChildren<SpriteRenderer>().sprite = SceneController.Instance.EmptyCup;
        if (PersonAnimator != null)
        {
            PersonAnimator.OnTea();
        }
        HideCup();
    }

    public Boolean HasDrunkTea()
    {
        return DrunkTea;
    }

    /// <summary>
    /// Marks the button used, forwards the choice, and tells the cards once both of the first two
    /// buttons are used.
    /// </summary>
    public void OnHandButton(int index)
    {
        Hand[index].OnUsed(true);
        GameBaseController.Instance.OnHandButton(index);
        if (Hand[0].Used && Hand[1].Used)
        {
            CardsUI.OnHandUsed();
        }
    }

    public void OnSuddenDeath()
    {
        ClearCombos();
        // Blinks the HP bar in a ping-pong loop until CancelSuddenDeathTween stops it on win or
        // loss.
        SuddenDeathBlinkTween = LeanTween.color(HPBar, SuddenDeathBlinkColor, 0.5f)
            .setLoopPingPong();
    }

    public void ClearCombos()
    {
        CurrentCombos.Clear();
        foreach (var combo in CurrentComboNotifiers.Keys)
        {
            CurrentComboNotifiers[combo].FadeOut();
        }
        CurrentComboNotifiers.Clear();
    }

    void CancelSuddenDeathTween()
    {
        if (SuddenDeathBlinkTween != null)
        {
            LeanTween.cancel(SuddenDeathBlinkTween.id);
            HPBar.GetComponent<Image>().color = Color.white;
            SuddenDeathBlinkTween = null;
        }
    }

    public void ClearAtomButtons()
    {
        for (int i = 0; i < Hand.Length; i++)
        {
            Button atomButton = Hand[i];
            atomButton.gameObject.SetActive(false);
            atomButton.GetComponentInChildren<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Requires at least Hand.Length atoms when show is true; finisher wording follows the
    /// opponent's sex.
    /// </summary>
    public void RefreshAtomButtons(Boolean show, List<Atom> atoms)
    {
        Boolean useAlternative = !GameBaseController.Instance.Players[(Index + 1) % 2].Male;
        for (int i = 0; i < Hand.Length; i++)
        {
            HandButton atomButton = Hand[i];;
            atomButton.Resetup();
            atomButton.gameObject.SetActive(show);
            if (show)
            {
                atomButton.SetAtom(atoms[i], LocalPlayer, false, useAlternative);
            }
        }
    }

    public void RefreshHand()
    {
        // Plural wording applies only to verb phrases; hand slots map one-to-one to
        // CurrentPlayerHands[Index].
        Boolean isPlural = AtomManager.Instance.ShouldNextEnderBePlural(Index, -1);
        Boolean useAlternative = !GameBaseController.Instance.Players[(Index + 1) % 2].Male;
        for (int i = 0; i < Hand.Length; i++)
        {
            Atom atom = AtomManager.Instance.CurrentPlayerHands[Index][i];
            Boolean plural = (isPlural && atom.IsVerbphrase());
            Hand[i].gameObject.SetActive(true);
            Hand[i].SetAtom(atom, LocalPlayer, plural, useAlternative);
        }
    }

    /// <summary>
    /// Relabels visible local buttons only: verb phrases and predicates by plural, finishers by
    /// alternative; other atoms keep their text.
    /// </summary>
    public void RefreshHandToMatch(Boolean plural, Boolean alternative)
    {
        if (!LocalPlayer)
        {
            return;
        }

        foreach (var button in Hand)
        {
            if (button && button.gameObject.activeInHierarchy)
            {
                AtomHolder holder = button.AtomHolder;
                if (holder && holder.Atom)
                {
                    Text text = button.Text;
                    if (text)
                    {
                        if (holder.Atom.IsVerbphrase() || holder.Atom.IsPredicate())
                        {
                            text.text = (plural ? holder.Atom.TextPlural : holder.Atom.Text);
                        }
                        else if (holder.Atom.IsFinisher())
                        {
                            text.text = (alternative ? holder.Atom.FinisherAlternative : holder.Atom.Text);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds to the existing set without clearing it; duplicate tags collapse. The text is what
    /// OnVulnerability later shows.
    /// </summary>
    public void SetupVulnerabilities(string text, List<String> vulerabilities)
    {
        VulnerabilitiesText = text;
        foreach (var v in vulerabilities)
        {
            Vulnerabilities.Add(v);
        }
    }

    /// <summary>
    /// True as soon as any tag of the atom is in the set; an atom with no tags never matches.
    /// </summary>
    public Boolean HasVulnerability(Atom atom)
    {
        foreach (var tag in atom.Tags)
        {
            if (Vulnerabilities.Contains(tag))
            {
                return true;
            }
        }
        return false;
    }

    public void OnVulnerability()
    {
        SideNotifierUI.NotifyVulnerability(VulnerabilitiesText);
    }

    public Boolean HasVulnerability(Atom anObject, Atom verbphrase)
    {
        return HasVulnerability(anObject) ||
               HasVulnerability(verbphrase);
    }

    public Boolean HasVulnerability(Atom anObject, Atom predicate, Atom subject)
    {
        return HasVulnerability(anObject) || 
               HasVulnerability(predicate) || 
               HasVulnerability(subject);
    }
    
    /// <summary>
    /// A timeout raises the notifier's fail count, while a wrong atom resets it to zero.
    /// </summary>
    public void OnTimeoutFail()
    {
        SideNotifierUI.CurrentFailsCount++;
        SideNotifierUI.NotifyFail(ScriptLocalization.Get("Gameplay/TIMEOUT"), SceneController.Instance.Fail);
    }

    public void OnWrongAtomFail()
    {
        SideNotifierUI.CurrentFailsCount = 0;
        SoundManager.Instance.PlayAtomFail();
        SideNotifierUI.NotifyFail(ScriptLocalization.Get("Gameplay/WRONG_ATOM"), SceneController.Instance.Fail);
    }
    
    public int GetGameSentenceScore()
    {
        return GameSentenceScore;
    }

    /// <summary>
    /// Plays the first unused button whose atom ID is in the list; if none matches, it only logs.
    /// </summary>
    public void ChooseFromHand(List<String> atoms)
    {
        for (int i = 0; i < Hand.Length; i++)
        {
            if (!Hand[i].Used 
                && atoms.Contains(Hand[i].AtomHolder.Atom.ID))
            {
                OnHandButton(i);
                return;
            }
        }
        Debug.Log("Cloud.ChooseFromCloud: corresponding atom not found!");
    }

    /// <summary>
    /// Enables unused matching buttons and disables the other unused ones, leaving used buttons
    /// untouched; it returns the last matching button, or null.
    /// </summary>
    public HandButton LimitHandTo(List<String> atoms)
    {
        HandButton left = null;
        for (int i = 0; i < Hand.Length; i++)
        {
            if (!Hand[i].Used)
            {
                if (atoms.Contains(Hand[i].AtomHolder.Atom.ID))
                {
                    Hand[i].Button.interactable = true;
                    left = Hand[i];
                }
                else
                {
                    Hand[i].Button.interactable = false;
                }
            }
        }
        return left;
    }

    public void EnableTea(Boolean enable = true)
    {
        // Tea stays disabled once drunk this round, whatever enable says.
        CardsUI.EnableTea(enable && !DrunkTea);
    }
    
    public void EnableFinish(Boolean enable = true)
    {
        CardsUI.EnableFinish(enable);
    }
}
