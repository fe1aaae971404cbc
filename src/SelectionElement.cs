/*
 * Drives one slot of a selection wheel that shows either a gentleman, with an animated sprite and
 * voice lines, or a scene portrait. Index is the slot's offset from the wheel middle, and every
 * layout value is read from SelectionWheeler's Widths, Positions and Colors at MiddleIndex +
 * Index. Moved picks new content from the visible list using the wheel Offset, and SetIndexAndMove
 * tweens the slot to its new place and reports back through OnMovementComplete. Only the middle
 * slot, Index 0, shows the info button and answers clicks. After OnApprove, the end of the voice
 * clip calls OnAudioClipFinished, which asks the wheel to fall down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectionElement : MonoBehaviour, IAudioClipListener
{
    private Canvas Canvas;
    public RectTransform CanvasRectTransform;
    public SelectionButton SelectionButton;
    public Image GentelmanImage;
    public Image InfoButton;
    public Image InfoLogo;
    public Text Label;
    public RectTransform UnlockedFrame;
    public Image Frame;
    public Sprite GreenFrameSprite;
    public Sprite BlueFrameSprite;
    public Image TournamentFinishedIcon;

    /// <summary>
    /// Offset from the wheel middle: 0 is the centred slot, and with MiddleIndex 2 an Index of -1
    /// reads array slot 1.
    /// </summary>
    public int Index;
    public string ID;
    public string Name;
    public Google2u.GentelmenListRow GentelmanDesc;
    public Google2u.SceneListRow SceneDesc;

    private float CurrentCanvasWidth;
    private float WidthToSet;
    /// <summary>
    /// Set when a side slot has just been chosen, so the click that chose it does not also open
    /// info; cleared when the movement ends.
    /// </summary>
    private bool JustSelected;
    private bool JumpAndShift;
    private bool Shaking;
    private bool Locked;

    public OSGentelmanAnimator GentelmanAnimator;
    /// <summary>
    /// True for gentleman content and false for scene content; animator and voice calls are skipped
    /// for scenes.
    /// </summary>
    private bool AsGentelman;

    private void Awake()
    {
        SelectionButton = GetComponentInChildren<SelectionButton>();
        SelectionButton.Parent = this;
        // Clicks on the child button are routed to OnClick below.
        SelectionButton.onClick.AddListener(() => OnClick());

        Canvas = GetComponent<Canvas>();
        CanvasRectTransform = Canvas.GetComponent<RectTransform>();
        Label = GetComponentInChildren<Text>();
        JumpAndShift = false;
    }

    public void SetupAnimator(string scheme, GentelmanSpritesheet spritesheet)
    {
        // The animator is created on the first setup; later setups reuse it and only reload the
        // scheme and spritesheet.
        if (GentelmanAnimator == null)
        {
            GentelmanAnimator = GetComponent<OSGentelmanAnimator>();
            GentelmanAnimator.Initialize(scheme, spritesheet, GentelmanImage, false);
        }
        else
        {
            GentelmanAnimator.ResetupAnimator(scheme, spritesheet);
        }

        GentelmanImage.rectTransform.anchoredPosition = new Vector2(0f, 2f);
        GentelmanImage.SetNativeSize();

        AsGentelman = true;
    }

    public void SetupGentelman(string gentelmanID, string gentelmanName, string scheme, GentelmanSpritesheet spritesheet, Google2u.GentelmenListRow gentelmanDesc, bool resetup = false)
    {
        ID = gentelmanID;
        Name = gentelmanName;
        Label.text = Name;

        if (resetup)
        {
            // resetup expects SetupAnimator to have run already, since it uses GentelmanAnimator
            // directly; the scheme comes from the row, not from the scheme argument.
            GentelmanAnimator.ResetupAnimator(gentelmanDesc._AnimationScheme, spritesheet);
        }
        else
        {
            SetupAnimator(scheme, spritesheet);
        }

        GentelmanDesc = gentelmanDesc;
        AsGentelman = true;

        // Locked only when the row is marked locked and the save state has not unlocked this ID.
        Locked = (gentelmanDesc._Locked && !GameState.Instance.IsGentelmanUnlocked(ID));

        if (Locked)
        {
            // Locked entries show a black silhouette, the localised LOCKED label, and the lock
            // icon in place of the info icon.
            GentelmanImage.color = Color.black;
            Label.text = I2.Loc.ScriptLocalization.Get("Selection/LOCKED");
            InfoButton.sprite = SelectionWheeler.Instance.LockIcon;
            InfoLogo.gameObject.SetActive(false);
        }
        else
        {
            GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];
            InfoButton.sprite = SelectionWheeler.Instance.InfoIcon;
            InfoLogo.gameObject.SetActive(true);
        }

        UnlockedFrame.gameObject.SetActive(GameState.Instance.IsNewUnlock(ID));

        TournamentFinishedIcon.gameObject.SetActive(GameSettings.Instance.IsTournament() && GameState.Instance.HasFinishedTournament(ID));

        // Only the middle slot shows the info button.
        InfoButton.gameObject.SetActive(this.Index == 0);
    }

    public void SetupScene(string sceneID, Google2u.SceneListRow sceneDesc, Sprite scenePortait)
    {
        ID = sceneID;
        Name = sceneDesc._Name;
        Label.text = Name;
        SceneDesc = sceneDesc;
        AsGentelman = false;

        // Pausing stops the gentleman animation while the image holds a scene portrait.
        if(GentelmanAnimator != null) { GentelmanAnimator.Pause(); }
        GentelmanImage.sprite = scenePortait;
        Locked = (sceneDesc._Locked && !GameState.Instance.IsSceneUnlocked(ID));
        
        // In single-player story mode every scene is shown as unlocked, whatever the save state.
        if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
        {
            Locked = false;
        }

        if (Locked)
        {
            Label.text = I2.Loc.ScriptLocalization.Get("Selection/LOCKED");
            InfoButton.sprite = SelectionWheeler.Instance.LockIcon;
            GentelmanImage.color = Color.black;
            InfoLogo.gameObject.SetActive(false);
            // A locked scene shows the lock icon only in the middle slot, while unlocked scenes
            // hide it in every slot.
            InfoButton.gameObject.SetActive(this.Index == 0);
        }
        else
        {
            GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];
            InfoButton.gameObject.SetActive(false);
            GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];
        }

        UnlockedFrame.gameObject.SetActive(GameState.Instance.IsNewUnlock(ID));

        GentelmanImage.SetNativeSize();
    }

    private void RefreshAnimator()
    {
        // Only the middle gentleman animates; gentlemen in side slots stay paused.
        if (AsGentelman)
        {
            if (this.Index == 0)
            {
                GentelmanAnimator.Resume();
            }
            else
            {
                GentelmanAnimator.Pause();
            }
        }
    }

    public void RefreshElement(bool moving = false)
    {
        RefreshAnimator();

        if (!Locked)
        {
            Label.text = Name;
        }
        // Hidden while moving; in the middle slot it shows for any gentleman and for a locked
        // scene.
        InfoButton.gameObject.SetActive(this.Index == 0 && !moving && (this.AsGentelman || Locked));
    }

    public void Moved(int startIndex)
    {
        if (AsGentelman)
        {
            // With 5 visible gentlemen, Offset 7 and startIndex -2, currentOffset is 2 and the
            // list index is (5 - 2 + 2) % 5 = 0. Adding Count keeps the sum non-negative as long
            // as startIndex + currentOffset is at least -Count. An empty list makes the modulo
            // throw.
            int currentOffset = SelectionWheeler.Instance.Offset % GameState.Instance.VisibleGentelman.Count;
            string newGentelmanID = GameState.Instance.VisibleGentelman[(GameState.Instance.VisibleGentelman.Count + startIndex + currentOffset) % GameState.Instance.VisibleGentelman.Count];
            Google2u.GentelmenListRow row = Google2u.GentelmenList.Instance.GetRow(newGentelmanID);
            GentelmanSpritesheet gentelmanSpritesheet = new GentelmanSpritesheet(row._Spritesheet, row._SpritesheetOffsetX, row._SpritesheetOffsetY);
            // Passes resetup as true, so the existing animator is reloaded rather than created.
            SetupGentelman(newGentelmanID, row._Name, row._AnimationScheme, gentelmanSpritesheet, row,  true);
        }
        else
        {
            int currentOffset = SelectionWheeler.Instance.Offset % GameState.Instance.VisibleScenes.Count;
            string newSceneID = GameState.Instance.VisibleScenes[(GameState.Instance.VisibleScenes.Count + startIndex + currentOffset) % GameState.Instance.VisibleScenes.Count];
            Google2u.SceneListRow row = Google2u.SceneList.Instance.GetRow(newSceneID);
            // _PortraitIndex selects the portrait sprite from GameSettings.ScenePortraits.
            SetupScene(newSceneID, row, GameSettings.Instance.ScenePortraits[row._PortraitIndex]);
        }
    }

    public void RemoveAnimator()
    {
        if (AsGentelman)
        {
            GentelmanAnimator.RemoveAnimator();
        }
    }

    public void SetIndex(int index)
    {
        this.Index = index;
        // Snaps width, x position and colour straight to the slot values without tweening, unlike
        // SetIndexAndMove.
        CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SelectionWheeler.Instance.Widths[SelectionWheeler.Instance.MiddleIndex + this.Index]);
        Vector3 newPosition = this.gameObject.transform.localPosition;
        newPosition.x = SelectionWheeler.Instance.Positions[SelectionWheeler.Instance.MiddleIndex + this.Index];
        this.gameObject.transform.localPosition = newPosition;

        if (!Locked)
        {
            GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + this.Index];
        }
        RefreshElement();
    }

    public void SetIndexAndMove(int index)
    {
        this.Index = index;
        RefreshElement(true);
        // The width tween starts from the current size, so an interrupted move continues from
        // wherever it stopped.
        CurrentCanvasWidth = CanvasRectTransform.sizeDelta.x;

        Debug.LogWarning(SelectionWheeler.Instance.MiddleIndex + this.Index);
        WidthToSet = SelectionWheeler.Instance.Widths[SelectionWheeler.Instance.MiddleIndex + this.Index];
        CanvasRectTransform.localRotation = Quaternion.identity;

        // Cancelling stops any running shake or earlier move on this object; its completion
        // callbacks do not run, so rotation is reset above and Shaking is cleared here.
        LeanTween.cancel(this.gameObject);
        Shaking = false;
        LeanTween.value(this.gameObject, OnUpdate, 0f, 1f, 0.25f);
        // Only the x-position tween reports completion, which tells the wheel that this slot has
        // arrived.
        LeanTween.moveLocalX(this.gameObject, SelectionWheeler.Instance.Positions[SelectionWheeler.Instance.MiddleIndex + this.Index], 0.25f).setOnComplete(OnMovementComplete);
        if (!Locked)
        {
            LeanTween.color(GentelmanImage.rectTransform, SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + this.Index], 0.25f);
        }    
    }

    private void OnUpdate(float factor)
    {
        // Going from 120 toward 200 at factor 0.25 gives 120 + 80 * 0.25 = 140.
        CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentCanvasWidth + ((WidthToSet - CurrentCanvasWidth) * factor));
    }

    private void OnMovementComplete()
    {
        // The wheel receives the slot's final Index, then the per-move flags are reset and the
        // info button is refreshed.
        SelectionWheeler.Instance.OnMovementComplete(this.Index, JumpAndShift);
        JumpAndShift = false;
        JustSelected = false;
        RefreshElement();
    }

    public void OnSelect()
    {

        // Choosing a side slot asks the wheel to bring it to the middle; the centred slot does
        // nothing here.
        if (this.Index != 0)
        {
            JustSelected = true;
            SelectionWheeler.Instance.OnSelect(this.Index);
        }
    }

    public void OnClick()
    {

        if (!AsGentelman)
        {
            return;
        }
        // Only the settled middle gentleman reacts: unlocked ones open info, and locked ones shake
        // and laugh.
        if (!JustSelected && this.Index == 0)
        {
            if (!Locked)
            {
                NewSelectionController.Instance.OnInfo();
            }
            else
            {
                // Shaking stops the shake and the voice clip from restarting until the rotation
                // tween completes.
                if (!Shaking)
                {
                    Shake();
                    VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "HAHA"));
                }
            }
        }
    }

    public void OnInfo(bool show)
    {
        if (!AsGentelman)
        {
            return;
        }
        // Showing info plays the approve animation and the introduction line; hiding it shakes the
        // slot and returns the animator to idle.
        if (show)
        {
            GentelmanAnimator.OnSelectAndApprove();
            VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "INTRODUCTION"));
        }
        else
        {
            Shake();
            GentelmanAnimator.OnIdle();
        }
    }

    public void OnApprove()
    {
        if (AsGentelman)
        {
            GentelmanAnimator.OnSelectAndApprove();
            // Passing this registers the element as listener, so OnAudioClipFinished runs when the
            // name line ends.
            VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "NAME"), this);
        }
        else
        {
            // Scenes play their own selection sound, keyed by scene ID.
            SoundManager.Instance.PlaySceneSound(ID, "Selection");
        }
    }

    public void OnFallDown()
    {
        if (AsGentelman)
        {
            VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "FALL"));
            // Pairs the fall line with the critical loose-hit animation.
            GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.CRITICAL);
        }
    }

    private void OnLooseHitFinished()
    {
    }

    private void PlayPainClip()
    {
    }

    public void Enable(bool enabled)
    {
        // Enable(false) and DisableButton both leave the slot's button non-interactable.
        this.SelectionButton.interactable = enabled;
    }

    public void OnAudioClipFinished()
    {
        SelectionWheeler.Instance.FallDown();
    }

    public bool IsLocked()
    {
        return this.Locked;
    }

    public void Shake()
    {
        Shaking = true;
        // Tilts up to 5 degrees along the wheel's ShakeCurve over 0.4 s and clears Shaking when
        // done.
        LeanTween.rotateZ(this.gameObject, 5f, 0.4f).setEase(SelectionWheeler.Instance.ShakeCurve).setOnComplete(() => { Shaking = false; });
    }

    public void DisableButton()
    {
        this.SelectionButton.interactable = false;
    }
}
