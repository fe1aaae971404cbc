/*
 * Runs the online pre-match screen, where two connected players see each other's fighter portraits
 * and chosen scene cards, count down together and then load one shared scene. Awake works out
 * which side the local player holds (master client 0, the other 1, when two players are in the
 * room) and fills GentelmanOneId/TwoId to match. Start spawns two cards and sends a
 * ready-to-receive RPC. Network callbacks set fields or GameSettings flags, which Update polls
 * every frame to send selections, exchange ready-to-start, run the countdown and settle on a
 * common scene. FallDown animates everything away, and OnFadedOut then loads the match scene,
 * returns to the joining screen, or goes to winlose after a disconnect.
 */
using System.Collections.Generic;
using Google2u;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Pre-match controller; it relies on base GameController state such as Disconnected, Abandoned,
/// OpponentAbandoned, the portrait panels and CameraController.
/// </summary>
public class MultiModeInfoController : GameController
{
  /// <summary>
  /// Static handle set in Awake; the bottom-button lambdas call through it instead of capturing
  /// this.
  /// </summary>
  public static MultiModeInfoController Instance;
  public RectTransform SelectionBottomButtonLeft;
  public RectTransform SelectionBottomButtonRight;
  public RectTransform LeftPortrait;
  public RectTransform RightPortrait;
  public Text ConnectionInfoText;
  public Text CounterLabelText;
  public Text Label;
  public SelectionElement SelectionElement;
  public Sprite[] Scenes;
  public AnimationCurve RiseUpCurve;
  /// <summary>
  /// Gates the Escape shortcut in Update; cleared when the bottom buttons slide away and set again
  /// when a disconnect brings the back button back.
  /// </summary>
  private bool canBack = true;
  private SelectionBottomButton ButtonLeft;
  private SelectionBottomButton ButtonRight;
  private bool CounterToStartIsStarted;
  private bool CounterToStartIsFinished;
  /// <summary>
  /// Horizontal resting position of each card, recomputed in Start from the canvas width.
  /// </summary>
  private float OffsetX = 100f;
  /// <summary>
  /// Off-screen X where the opponent's card waits until SetupScenes slides it in.
  /// </summary>
  private float OutOffsetX = 450f;
  /// <summary>
  /// Distance cards drop down when they are dismissed.
  /// </summary>
  private float OffsetY = 450f;
  /// <summary>
  /// When true, OnHitFinished returns at once and ignores both buttons.
  /// </summary>
  private bool IgnoreHit;
  private bool Back;
  private bool WasFirstSetupScenes;
  /// <summary>
  /// Set when the two chosen scene IDs differ; after the countdown it makes the master pick one at
  /// random.
  /// </summary>
  private bool AreDifferentScenes;
  private bool WasSetCommonScene;
  private GameObject NetController;
  private PhotonView NetControllerPhotonView;
  private bool RemoteGentelmanReady;
  /// <summary>
  /// True once both sides agree on the scene; it gates the start sequence and whether OnFadedOut
  /// can load the match.
  /// </summary>
  private bool RemoteSceneReady;
  private bool WasSentSelections;
  private bool OpponentIsReadyToStart;
  private bool WasSentReadyToStart;
  private bool WasBeginStart;
  private bool DisconnectedWhileStarting;
  private List<SelectionElement> SelectionElements = new List<SelectionElement>();
  private bool WasFadeOut;
  /// <summary>
  /// Seconds waited after fade-out for RemoteSceneReady; -1 marks that the timeout has already
  /// fired.
  /// </summary>
  private float TimeToDisconnect;
  private bool WasHitScenes;

  public MultiModeInfoController()
  {
    
  }

  private void Awake()
  {
    // Base setup must run before the fields below are used.
    base.Awake();
    this.WasConnected = true;
    MultiModeInfoController.Instance = this;
    // Both are fetched here and destroyed in LoadMultiplayerSelectedScene just before the match
    // scene loads.
    MustacheController.Get();
    MainMenuMusic.Get();
    // Counter, label and bottom buttons start outside their resting spots (y -100 or 100) so later
    // tweens slide them to 0.
    this.CounterLabelText.gameObject.SetActive(false);
    this.CounterLabelText.rectTransform.anchoredPosition = new Vector2(0.0f, -100f);
    this.ConnectionInfoText.gameObject.SetActive(false);
    this.Label.rectTransform.anchoredPosition = new Vector2(0.0f, 100f);
    this.SelectionBottomButtonLeft.anchoredPosition = new Vector2(0.0f, -100f);
    this.SelectionBottomButtonRight.anchoredPosition = new Vector2(0.0f, -100f);
    this.LeftPortraitPanel.PortraitName.text = string.Empty;
    this.RightPortraitPanel.PortraitName.text = string.Empty;
    this.LeftPortraitPanel.PortraitMultiStat.SetActive(false);
    this.RightPortraitPanel.PortraitMultiStat.SetActive(false);
    GameSettings.IsFreshRemoteOpponentState = false;
    GameState.Instance.UpdateGlobalRankingPlace();
    this.ButtonLeft = this.SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
    this.ButtonRight = this.SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
    // Right button stays disabled; OnSelect has no body, and readiness is sent automatically from
    // Update.
    this.ButtonRight.interactable = false;
    this.ButtonLeft.OnClickAction = () => MultiModeInfoController.Instance.OnBack();
    this.ButtonRight.OnClickAction = () => MultiModeInfoController.Instance.OnSelect();
    this.ButtonLeft.OnHitFinishedAction = () => MultiModeInfoController.Instance.OnHitFinished(true);
    this.ButtonRight.OnHitFinishedAction = () => MultiModeInfoController.Instance.OnHitFinished(false);
    this.WasSentSelections = false;
    this.NetController = GameSettings.Instance.GetNetController();
    this.NetControllerPhotonView = this.NetController.GetComponent<PhotonView>();
    // Master client takes index 0 (left, green frame) and the other player 1; without two players
    // the stored index is kept.
    if (OSNetController.IsConnectedInRoomAndTwoPlayers())
      GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
    // Index 0 makes the local fighter GentelmanOne (left portrait); index 1 swaps the two IDs.
    if (GameSettings.Instance.NetGentelmanIndex == 0)
    {
      GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetMyGentelmanId;
      GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetOpponentGentelmanId;
    }
    else
    {
      GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetOpponentGentelmanId;
      GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetMyGentelmanId;
    }
  }

  private void Start()
  {
    // Places each card's centre so it sits 5 units inside its half of the screen: canvas 1920
    // wide, card 600 wide gives 960 - 300 - 5 = 655.
    if (CanvasController.Instance)
      this.OffsetX = (((RectTransform) CanvasController.Instance.transform).sizeDelta.x * 0.5f) - this.SelectionElement.CanvasRectTransform.sizeDelta.x * 0.5f - 5f;
    this.SelectionElements.Clear();
    // Two cards are cloned from the template: index 0 on the left, index 1 on the right.
    for (int index = 0; index < 2; ++index)
    {
      GameObject clone = Object.Instantiate<GameObject>(this.SelectionElement.gameObject);
      clone.transform.SetParent(this.SelectionElement.transform.parent, false);
      SelectionElement selectionElement = clone.GetComponent<SelectionElement>();
      selectionElement.transform.rotation = this.SelectionElement.transform.rotation;
      selectionElement.transform.localScale = this.SelectionElement.transform.localScale;
      selectionElement.DisableButton();
      // The local card starts at (0, 65), shows the local scene and slides to ±OffsetX; the
      // opponent's card is parked at ∓OutOffsetX until its scene ID arrives.
      if (index == GameSettings.Instance.NetGentelmanIndex)
      {
        selectionElement.CanvasRectTransform.anchoredPosition = new Vector2(0.0f, 65f);
        Google2u.SceneListRow row = SceneList.Instance.GetRow(GameSettings.Instance.NetMySceneId);
        selectionElement.SetupScene(GameSettings.Instance.NetMySceneId, row, GameSettings.Instance.ScenePortraits[row._PortraitIndex]);
        LeanTween.moveX(selectionElement.CanvasRectTransform, (index == 0 ? -1f : 1f) * this.OffsetX, 0.25f);
        LeanTween.moveY(selectionElement.CanvasRectTransform, 0.0f, 0.25f);
      }
      else if (index == 0)
        selectionElement.CanvasRectTransform.anchoredPosition = new Vector2(-this.OutOffsetX, 0.0f);
      else
        selectionElement.CanvasRectTransform.anchoredPosition = new Vector2(this.OutOffsetX, 0.0f);
      if (selectionElement.Frame)
      {
        // Frame colour follows the side (left green, right blue), not which player is local.
        if (index == 0)
          selectionElement.Frame.sprite = selectionElement.GreenFrameSprite;
        else
          selectionElement.Frame.sprite = selectionElement.BlueFrameSprite;
      }
      // Card height grows from 155 to its prefab height over 0.4 s.
      LeanTween.value(selectionElement.gameObject, factor => selectionElement.CanvasRectTransform.sizeDelta = new Vector2(selectionElement.CanvasRectTransform.sizeDelta.x, factor), 155f, selectionElement.CanvasRectTransform.sizeDelta.y, 0.4f);
      this.SelectionElements.Add(selectionElement);
    }
    SoundManager.Instance.PlayMenuSound("FallDownBig");
    // The template is hidden once both clones exist.
    this.SelectionElement.gameObject.SetActive(false);
    this.SetPortraitAndName(this.LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanOneId);
    this.SetPortraitAndName(this.RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanTwoId);
    // The opponent's reply sets GameSettings.OpponentIsReadyToReceiving, which Update polls to
    // send our selections.
    this.NetSentReadyToReceiving();
    this.LeftPortraitPanel.PortraitMultiStat.SetActive(true);
    this.RightPortraitPanel.PortraitMultiStat.SetActive(true);
    this.UpdateMultiStatsUI(GameSettings.OpponentIsReadyToReceiving, false);
  }

  private void Update()
  {
    base.Update();
    // The flag is set outside this class; it is handled here on the main loop and then cleared.
    if (GameSettings.DoOnRemoteOpponentIsReadyToStart)
    {
      this.OnRemoteOpponentIsReadyToStart();
      GameSettings.DoOnRemoteOpponentIsReadyToStart = false;
    }
    // Selections and state are sent only once; in that frame the else branch, including Escape
    // handling, is skipped.
    if (!this.WasSentSelections && GameSettings.OpponentIsReadyToReceiving)
    {
      this.WasSentSelections = true;
      this.NetSentSelectionApprove(GameSettings.Instance.NetMyGentelmanId);
      this.NetSentSceneSelectionApprove(GameSettings.Instance.NetMySceneId);
      this.NetSentOpponentState();
    }
    else
    {
      // After fade-out, if the scene was never agreed, more than 8 unscaled seconds of waiting
      // count as a disconnect and load winlose; setting -1 stops a second trigger.
      if (this.WasFadeOut && !this.RemoteSceneReady && this.TimeToDisconnect >= 0.0)
      {
        this.TimeToDisconnect += Time.unscaledDeltaTime;
        if (this.TimeToDisconnect > 8.0)
        {
          if (GameController.GCInstance)
          {
            GameController.GCInstance.OnDisconnected();
            SceneManager.LoadScene("winlose");
          }
          this.TimeToDisconnect = -1f;
        }
      }
      // Ready-to-start goes out automatically once the opponent can receive, unless the player is
      // backing out or the connection is lost.
      if (!this.WasSentReadyToStart && GameSettings.OpponentIsReadyToReceiving && (!this.Back && !this.Disconnected && (!this.Abandoned && !this.OpponentAbandoned)))
      {
        this.NetSentReadyToStart();
        this.WasSentReadyToStart = true;
      }
      // The countdown runs only after both sides have sent ready-to-start and nothing has broken.
      if (!this.Back && !this.Disconnected && (!this.OpponentAbandoned && this.WasSentReadyToStart && this.OpponentIsReadyToStart))
      {
        if (!this.CounterToStartIsStarted)
        {
          this.CounterToStartIsStarted = true;
          this.CounterLabelText.gameObject.SetActive(true);
          LeanTween.moveY(this.CounterLabelText.rectTransform, 0.0f, 0.35f);
          // Tweens 4.49 down to 0 over 4.49 s; RoundToInt makes the label read 4, 3, 2, 1, 0,
          // about a second each, never 5.
          LeanTween.value(this.CounterLabelText.gameObject, factor => this.CounterLabelText.text = Mathf.RoundToInt(factor).ToString(), 4.49f, 0.0f, 4.49f).setOnComplete(() =>
          {
            // If Back or a disconnect happened during the countdown, CounterToStartIsFinished
            // stays false and the start never begins.
            if (this.Back || this.Disconnected || this.OpponentAbandoned)
              return;
            LeanTween.moveY((RectTransform) this.CounterLabelText.transform, -100f, 0.25f);
            this.CounterToStartIsFinished = true;
          });
        }
        if (this.CounterToStartIsFinished)
        {
          // Only the master flags different scenes, so only the master picks one, 50/50.
          // NetSentCommonScene runs SetCommonScene, which clears AreDifferentScenes and later sets
          // RemoteSceneReady, so the else-if branch takes over in a later frame.
          if (this.AreDifferentScenes)
          {
            if (!this.WasSetCommonScene && PhotonNetwork.isMasterClient)
            {
              if (Random.value < 0.5)
                this.NetSentCommonScene(GameSettings.Instance.NetMySceneId);
              else
                this.NetSentCommonScene(GameSettings.Instance.NetOpponentSceneId);
            }
          }
          else if (!this.WasBeginStart && this.RemoteSceneReady)
          {
            // Once set, a later disconnect is recorded as DisconnectedWhileStarting instead of
            // showing the back button.
            this.WasBeginStart = true;
            this.HitScenes();
            this.ConnectionInfoText.gameObject.SetActive(false);
            // The one-second delay lets the HitScenes animation play before everything falls away.
            LeanTween.delayedCall(1f, () => this.FallDown());
          }
        }
      }
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        // Escape acts like a click on the left (back) button, but only when that button is active,
        // clickable and interactable and no confirm box took the key.
        if (!this.canBack || GameSettings.TryCloseConfirmBox() || (!this.ButtonLeft.CanOnClick || !this.ButtonLeft.interactable) || !this.ButtonLeft.gameObject.GetActive())
          return;
        this.ButtonLeft.ShowHandIfCan();
        this.ButtonLeft.onClick.Invoke();
      }
      else
      {
        // The gentleman images are resized to their sprites each frame Escape is not pressed.
        for (int index = 0; index < this.SelectionElements.Count; ++index)
          this.SelectionElements[index].GentelmanImage.SetNativeSize();
      }
    }
  }

  private void NetSentReadyToReceiving()
  {
    Debug.Log("NetSentReadyToReceiving");
    // Sent to the other player only; their answer flips GameSettings.OpponentIsReadyToReceiving.
    this.NetControllerPhotonView.RPC("OnReadyToReceiving", PhotonTargets.Others);
  }

  private void NetSentOpponentState()
  {
    Debug.Log("NetSentOpponentState");
    GameState.Instance.NetSentMyState(this.NetControllerPhotonView);
  }

  private void NetSentReadyToStart()
  {
    Debug.Log("NetSentReadyToStart");
    // The RPC carries the local TwitchEnabled setting; both bottom buttons then slide away and
    // Escape is turned off, so the player can no longer back out.
    this.NetControllerPhotonView.RPC("OnReadyToStart", PhotonTargets.Others, GameSettings.Instance.TwitchEnabled);
    LeanTween.moveY(this.SelectionBottomButtonLeft, -100f, 0.25f);
    this.canBack = false;
    LeanTween.moveY(this.SelectionBottomButtonRight, -100f, 0.35f);
    this.WasSentReadyToStart = true;
  }

  private void NetSentAbandoned()
  {
    // Guard so the abandon RPC and the base handling happen only once.
    if (this.Abandoned)
      return;
    this.NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, false);
    base.OnAbandoned(false);
  }

  private void NetSentSelectionApprove(string gentelmanID)
  {
    Debug.Log("NetSentSelectionApprove " + gentelmanID);
    this.NetControllerPhotonView.RPC("OnSelectionApprove", PhotonTargets.Others, gentelmanID);
  }

  private void NetSentSceneSelectionApprove(string sceneID)
  {
    Debug.Log("NetSentSceneSelectionApprove " + sceneID);
    this.NetControllerPhotonView.RPC("OnSceneSelectionApprove", PhotonTargets.Others, sceneID);
  }

  private void NetSentCommonScene(string sceneID)
  {
    // The sender applies the scene too, with fromRemote false, so its RemoteSceneReady comes after
    // 1 s while the receiver's comes after 0.1 s.
    this.NetControllerPhotonView.RPC("OnCommonScene", PhotonTargets.Others, sceneID);
    this.SetCommonScene(sceneID, false);
  }

  public void OnRemoteOpponentIsReadyToStart()
  {
    Debug.Log("OnRemoteOpponentIsReadyToStart");
    this.OpponentIsReadyToStart = true;
  }

  public void OnRemoteSelection(string gentelmanID)
  {
  }

  /// <summary>
  /// The real opponent ID arrives here, so the side and GentelmanOne/Two IDs are worked out again
  /// and both portraits refreshed; an empty ID is logged but still stored.
  /// </summary>
  public void OnRemoteSelectionApprove(string gentelmanID)
  {
    Debug.Log("OnRemoteSelectionApprove " + gentelmanID);
    if (gentelmanID.Length <= 0)
      Debug.LogError("No gentelmanID!");
    this.RemoteGentelmanReady = true;
    if (OSNetController.IsConnectedInRoomAndTwoPlayers())
      GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
    GameSettings.Instance.NetOpponentGentelmanId = gentelmanID;
    if (GameSettings.Instance.NetGentelmanIndex == 0)
    {
      GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetMyGentelmanId;
      GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetOpponentGentelmanId;
    }
    else
    {
      GameSettings.Instance.GentelmanOneId = GameSettings.Instance.NetOpponentGentelmanId;
      GameSettings.Instance.GentelmanTwoId = GameSettings.Instance.NetMyGentelmanId;
    }
    this.SetPortraitAndName(this.LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanOneId);
    this.SetPortraitAndName(this.RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GentelmanTwoId);
  }

  public void OnRemoteSceneSelectionApprove(string sceneID)
  {
    Debug.Log("OnRemoteSceneSelectionApprove " + sceneID);
    GameSettings.Instance.NetOpponentSceneId = sceneID;
    // Fade-in (or a direct OnFadedIn) leads to OnRiseUp and SetupScenes, so the opponent's card
    // only appears once their scene ID is known.
    if (GameSettings.Instance.StartWithFadeIn)
    {
      this.CameraController.SetFadeInProgress(0.0f, true);
      this.CameraController.FadeIn(0.0f);
    }
    else
      this.OnFadedIn();
    // Equal IDs mark the scene ready at once. On a mismatch only the master sets
    // AreDifferentScenes; the other side waits for OnRemoteCommonScene.
    this.AreDifferentScenes = false;
    if (GameSettings.Instance.NetOpponentSceneId != string.Empty)
    {
      if (GameSettings.Instance.NetOpponentSceneId != GameSettings.Instance.NetMySceneId)
      {
        if (PhotonNetwork.isMasterClient)
        {
          Debug.LogError("NetOpponentSceneId != NetMySceneId!");
          this.AreDifferentScenes = true;
        }
      }
      else
        this.RemoteSceneReady = true;
    }
    else
      Debug.LogError("GameSettings.Instance.NetOpponentSceneId == empty!");
  }

  public void OnRemoteCommonScene(string sceneID)
  {
    Debug.Log("OnRemoteCommonScene " + sceneID);
    this.SetCommonScene(sceneID, true);
  }

  /// <summary>
  /// Runs once: each card moves to half its width from centre so their inner edges meet, plays the
  /// hit sound, then returns to ±OffsetX. A card 600 wide goes to -300 or 300.
  /// </summary>
  private void HitScenes()
  {
    if (this.WasHitScenes)
      return;
    this.WasHitScenes = true;
    SoundManager.Instance.PlayMenuSound("SlideOutMed");
    for (int index = 0; index < this.SelectionElements.Count; ++index)
    {
      SelectionElement se = this.SelectionElements[index];
      float scaleX = index == 0 ? -1f : 1f;
      LeanTween.moveX(se.CanvasRectTransform, scaleX * se.CanvasRectTransform.sizeDelta.x * 0.5f, 0.15f).setOnComplete(() =>
      {
        SoundManager.Instance.PlayMenuSound("SelectionFistsHit");
        LeanTween.moveX(se.CanvasRectTransform, scaleX * this.OffsetX, 0.2f).setOnComplete(() => SoundManager.Instance.PlayMenuSound("SlideInMed"));
      });
    }
  }

  /// <summary>
  /// Runs once per screen. It stores the chosen SceneId; when the IDs differ, the card whose ID was
  /// not chosen drops out and the chosen card slides to centre.
  /// </summary>
  public void SetCommonScene(string sceneID, bool fromRemote = false)
  {
    if (this.WasSetCommonScene)
      return;
    this.WasSetCommonScene = true;
    GameSettings.Instance.SceneId = sceneID;
    // On the non-master side AreDifferentScenes is still false, so the mismatch is detected here
    // instead.
    if (!this.AreDifferentScenes && GameSettings.Instance.NetOpponentSceneId != GameSettings.Instance.NetMySceneId)
      this.AreDifferentScenes = true;
    Debug.Log("SetCommonScene " + sceneID);
    this.HitScenes();
    Debug.Log("Move SelectionElements");
    for (int index = 0; index < this.SelectionElements.Count; ++index)
    {
      SelectionElement se = this.SelectionElements[index];
      if (this.AreDifferentScenes)
      {
        if (se.ID != sceneID)
          LeanTween.moveY(se.CanvasRectTransform, -this.OffsetY, 0.25f).setDelay(0.25f);
        else
          LeanTween.moveX(se.CanvasRectTransform, 0.0f, 0.25f).setDelay(0.5f);
      }
    }
    // RemoteSceneReady is set after the card animations; AreDifferentScenes is cleared right away,
    // which lets Update reach its start branch.
    LeanTween.delayedCall(fromRemote ? 0.1f : 1f, () => this.RemoteSceneReady = true);
    this.AreDifferentScenes = false;
  }

  private void LoadMultiplayerSelectedScene()
  {
    Debug.Log("LoadMultiplayerSelectedScene SceneId: " + GameSettings.Instance.SceneId + " AreDifferentScenes:" + this.AreDifferentScenes);
    MustacheController.Get().Destroy();
    MainMenuMusic.Get().Destroy();
    // The Unity scene name comes from the SceneList row of the agreed SceneId.
    SceneManager.LoadScene(SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName);
  }

  public void OnSelect()
  {
  }

  /// <summary>
  /// Only records the intent; leaving happens in OnHitFinished once the button's hit animation
  /// ends.
  /// </summary>
  public void OnBack()
  {
    this.Back = true;
  }

  /// <summary>
  /// Both buttons end here. The left one passes back = true, which makes Back stick. Without Back,
  /// ready-to-start is sent if it was not sent already; with Back, the abandon RPC is sent and
  /// everything falls down.
  /// </summary>
  public void OnHitFinished(bool back)
  {
    Debug.Log("OnHitFinished IgnoreHit: " + this.IgnoreHit + " back: " + back);
    if (this.IgnoreHit)
      return;
    if (!this.Back && back)
      this.Back = back;
    if (!this.Back && !this.WasSentReadyToStart)
    {
      this.NetSentReadyToStart();
      this.WasSentReadyToStart = true;
    }
    else
    {
      if (!this.Back)
        return;
      this.ConnectionInfoText.gameObject.SetActive(false);
      this.NetSentAbandoned();
      this.FallDown();
    }
  }

  /// <summary>
  /// Slides the buttons, label, portraits, counter and cards off screen; 0.75 s later
  /// OnFallDownFinished picks the next scene.
  /// </summary>
  public void FallDown()
  {
    Debug.Log("FallDown");
    SoundManager.Instance.PlayMenuSound("FallDownCharacter");
    LeanTween.moveY(this.SelectionBottomButtonLeft, -100f, 0.25f);
    this.canBack = false;
    LeanTween.moveY(this.Label.rectTransform, 100f, 0.25f).setDelay(0.25f);
    LeanTween.moveX(this.LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
    LeanTween.moveX(this.RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
    LeanTween.moveY((RectTransform) this.CounterLabelText.transform, -100f, 0.25f);
    for (int index = 0; index < this.SelectionElements.Count; ++index)
    {
      SelectionElement selectionElement = this.SelectionElements[index];
      if (selectionElement)
        LeanTween.moveY(selectionElement.CanvasRectTransform, -this.OffsetY, 0.25f).setDelay(0.5f);
    }
    LeanTween.delayedCall(0.75f, this.OnFallDownFinished);
  }

  /// <summary>
  /// Back skips the camera fade and calls OnFadedOut at once; a disconnect during the start shows
  /// the loading screen and does the same; a normal start shows the loading screen and fades the
  /// camera out instead.
  /// </summary>
  public void OnFallDownFinished()
  {
    Debug.Log("OnFallDownFinished Back:" + this.Back);
    if (this.Back)
      this.OnFadedOut();
    else if (this.DisconnectedWhileStarting)
    {
      LoadingScreen.Instance.ShowLoadingScreen = true;
      this.OnFadedOut();
    }
    else
    {
      LoadingScreen.Instance.ShowLoadingScreen = true;
      this.CameraController.FadeOut(0.0f);
    }
  }

  /// <summary>
  /// The local card gets the local scene and the other card the opponent's; an empty ID leaves that
  /// card as it was. Only the first call slides the cards into place and schedules
  /// OnRiseUpFinished.
  /// </summary>
  private void SetupScenes()
  {
    if (this.WasFirstSetupScenes)
      Debug.Log("First SetupScenes");
    for (int index = 0; index < this.SelectionElements.Count; ++index)
    {
      SelectionElement se = this.SelectionElements[index];
      if (se)
      {
        string sceneID = GameSettings.Instance.SceneId;
        if (index == GameSettings.Instance.NetGentelmanIndex)
          sceneID = GameSettings.Instance.NetMySceneId;
        else
          sceneID = GameSettings.Instance.NetOpponentSceneId;
        if (sceneID != string.Empty)
        {
          Google2u.SceneListRow row = SceneList.Instance.GetRow(sceneID);
          se.SetupScene(sceneID, row, GameSettings.Instance.ScenePortraits[row._PortraitIndex]);
        }
        if (!this.WasFirstSetupScenes)
          LeanTween.moveX(se.CanvasRectTransform, (index == 0 ? -1f : 1f) * this.OffsetX, 0.4f).setEase(this.RiseUpCurve);
      }
    }
    if (!this.WasFirstSetupScenes)
      LeanTween.delayedCall(0.5f, this.OnRiseUpFinished);
    this.WasFirstSetupScenes = true;
  }

  public void OnRiseUp()
  {
    Debug.Log("OnRiseUp sceneId: " + GameSettings.Instance.SceneId);
    this.SetupScenes();
  }

  public void OnRiseUpFinished()
  {
  }

  /// <summary>
  /// Loads the portrait sprite for the ID and stores the fighter name in GameSettings as
  /// GentelmanOneName or TwoName, by which panel's image was passed. nameSlot is optional, and
  /// every call here passes null.
  /// </summary>
  public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
  {
    Debug.Log("SetPortraitAndName: " + portraitSlot + " gentelmanId: " + gentelmanId);
    if (gentelmanId.Length <= 0)
    {
      Debug.LogError("gentelmanId.Length <= 0");
    }
    else
    {
      GentelmenListRow row = GentelmenList.Instance.GetRow(gentelmanId);
      portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(row);
      portraitSlot.color = Color.white;
      if (portraitSlot == this.LeftPortraitPanel.PortraitImage)
        GameSettings.Instance.GentelmanOneName = row._Name;
      else if (portraitSlot == this.RightPortraitPanel.PortraitImage)
        GameSettings.Instance.GentelmanTwoName = row._Name;
      if (!nameSlot)
        return;
      nameSlot.text = row._Name;
    }
  }

  /// <summary>
  /// Slides the label and portraits in, places the scene cards, then runs the base handling.
  /// </summary>
  public override void OnFadedIn()
  {
    LeanTween.moveY(this.Label.rectTransform, 0.0f, 0.25f);
    LeanTween.moveX(this.LeftPortrait, 0.0f, 0.25f).setDelay(0.25f);
    LeanTween.moveX(this.RightPortrait, 0.0f, 0.25f).setDelay(0.25f);
    this.OnRiseUp();
    base.OnFadedIn();
  }

  /// <summary>
  /// Backing out disconnects, destroys the net controller and loads multijoining; StartWithFadeIn
  /// is cleared just before the check, so the menu branch is not taken.
  /// </summary>
  public override void OnFadedOut()
  {
    base.OnFadedOut();
    if (this.Back)
    {
      OSNetController.Get().Disconnect();
      GameSettings.Instance.DestroyNetController();
      GameSettings.Instance.StartWithFadeIn = false;
      if (GameSettings.Instance.StartWithFadeIn)
        GameSettings.Instance.LoadScene("menu", false);
      else
        GameSettings.Instance.LoadScene("multijoining", false);
    }
    else
    {
      Debug.Log("RemoteSceneReady : " + this.RemoteSceneReady);
      // A disconnect during the start saves state and goes to winlose. An agreed scene loads the
      // match. Otherwise WasFadeOut starts the 8-second timeout in Update.
      if (this.DisconnectedWhileStarting)
      {
        GameState.Instance.Save();
        SceneManager.LoadScene("winlose");
      }
      else if (this.RemoteSceneReady)
        this.LoadMultiplayerSelectedScene();
      else
        this.WasFadeOut = true;
    }
  }

  public override void OnAbandoned(bool inGame)
  {
    // inGame is forced to false for this screen, and a repeat call is ignored.
    inGame = false;
    Debug.Log("MultiModeInfoController OnAbandoned: " + this.Abandoned + " inGame: " + inGame);
    if (this.Abandoned)
      return;
    base.OnAbandoned(inGame);
  }

  /// <summary>
  /// A repeat call is ignored; the first one also updates this screen through
  /// OnDisconnectOrOpponentAbandoned.
  /// </summary>
  public override void OnOpponentAbandoned(bool inGame)
  {
    inGame = false;
    Debug.Log("MultiModeInfoController OnOpponentAbandoned: " + this.OpponentAbandoned + " inGame: " + inGame);
    if (this.OpponentAbandoned)
      return;
    base.OnOpponentAbandoned(inGame);
    this.OnDisconnectOrOpponentAbandoned();
  }

  public override void OnDisconnected()
  {
    Debug.Log("MultiModeInfoController OnDisconnected: " + this.Disconnected);
    if (this.Disconnected)
      return;
    base.OnDisconnected();
    this.OnDisconnectOrOpponentAbandoned();
  }

  /// <summary>
  /// Before the start has begun, it shows a message over the opponent's side, brings back the back
  /// button, drops the opponent's card and clears the readiness flags. It does nothing while
  /// backing out, or when the opponent never became ready, the scene was not agreed and the back
  /// button is inactive. After the start has begun it only records DisconnectedWhileStarting, which
  /// sends the player to winlose.
  /// </summary>
  private void OnDisconnectOrOpponentAbandoned()
  {
    if (!this.WasBeginStart)
    {
      if (this.Back)
        return;
      if (!GameSettings.OpponentIsReadyToReceiving && !this.RemoteSceneReady && !this.ButtonLeft.interactable)
        return;
      this.ConnectionInfoText.gameObject.SetActive(true);
      // The message covers the opponent's two-thirds of the screen: right when the local player
      // holds index 0, left otherwise.
      if (GameSettings.Instance.NetGentelmanIndex == 0)
      {
        this.ConnectionInfoText.rectTransform.anchorMin = new Vector2(0.333f, 0.5f);
        this.ConnectionInfoText.rectTransform.anchorMax = new Vector2(1f, 0.5f);
        this.ConnectionInfoText.rectTransform.anchoredPosition = new Vector2(400f, this.ConnectionInfoText.rectTransform.anchoredPosition.y);
      }
      else
      {
        this.ConnectionInfoText.rectTransform.anchorMin = new Vector2(0.0f, 0.5f);
        this.ConnectionInfoText.rectTransform.anchorMax = new Vector2(0.666f, 0.5f);
        this.ConnectionInfoText.rectTransform.anchoredPosition = new Vector2(-400f, this.ConnectionInfoText.rectTransform.anchoredPosition.y);
      }
      LeanTween.moveX(this.ConnectionInfoText.rectTransform, 0.0f, 0.5f).setDelay(0.5f);
      if (this.OpponentAbandoned)
        this.ConnectionInfoText.text = ScriptLocalization.Get("OnlineMulti/OPPONENT_ABANDONED");
      else
        this.ConnectionInfoText.text = ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
      LeanTween.moveY((RectTransform) this.CounterLabelText.transform, -100f, 0.25f);
      this.ButtonLeft.interactable = true;
      this.ButtonLeft.SetText(ScriptLocalization.Get("MainMenu/BACK"));
      this.OnRiseUpFinished();
      // Clearing these stops Update from sending ready-to-start again or beginning the start
      // sequence.
      this.RemoteSceneReady = false;
      GameSettings.OpponentIsReadyToReceiving = false;
      this.ButtonRight.interactable = false;
      LeanTween.moveY(this.SelectionBottomButtonLeft, -100f, 0.25f);
      this.SelectionBottomButtonLeft.gameObject.SetActive(true);
      // The back button is shown again and raised to y 0 so the player can leave.
      LeanTween.moveY(this.SelectionBottomButtonLeft, 0.0f, 0.25f);
      this.canBack = true;
      for (int index = 0; index < this.SelectionElements.Count; ++index)
      {
        if (index != GameSettings.Instance.NetGentelmanIndex)
        {
          SelectionElement selectionElement = this.SelectionElements[index];
          LeanTween.moveY(selectionElement.CanvasRectTransform, -this.OffsetY, 0.25f).setDelay(0.5f);
        }
      }
      // If the opponent's fighter ID never arrived, the label is also hidden and the right
      // portrait slides out.
      if (!(GameSettings.Instance.NetOpponentGentelmanId == string.Empty))
        return;
      LeanTween.moveY(this.Label.rectTransform, 100f, 0.25f).setDelay(0.25f);
      LeanTween.moveX(this.RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
    }
    else
    {
      if (this.Back)
        return;
      this.DisconnectedWhileStarting = true;
    }
  }
}
