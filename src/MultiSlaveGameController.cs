/*
 * Runs the follower side of a two-player networked match. It does not judge atom choices itself.
 * It forwards the local player's actions to the master as OnSlave RPCs and applies the master's
 * OnMaster results to its own AtomManager, players and UI. Its local index, first player and HP
 * arrive in the begin config. It reports readiness with OnSlaveReady once that config has arrived
 * and the local game-begin step has run, and again after each round end and fail animation, which
 * lets the master finish its handshakes. After each action, NullFocus resets the button selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using System.Runtime.CompilerServices;
using I2.Loc;

public class MultiSlaveGameController : GameBaseController
{
    /// <summary>
    /// Set from slavePlayerIndex in OnMasterSetBeginGameConfig; it stays 0 until then.
    /// </summary>
    [HideInInspector]
    public int LocalPlayerIndex;
    /// <summary>
    /// Set when the local OnGameBegin has run. Together with GameConfigReceived, it decides when
    /// the first ready message is sent.
    /// </summary>
    private bool SlaveReady;
    /// <summary>
    /// Set once a valid begin config has been applied.
    /// </summary>
    private bool GameConfigReceived;
    /// <summary>
    /// Set at the end of Start so that OnSceneLoaded fades in only after Start has run.
    /// </summary>
    private bool SlaveStarted;

    private void Awake()
    {
        base.Awake();
        WasConnected = true;
        Instance = this;
        GameConfigReceived = false;
        SlaveStarted = false;
    }

	/// <summary>
	/// Unlike the master, this side neither prepares the game nor picks the local player. That
	/// state arrives from the master.
	/// </summary>
	void Start ()
    {
        print("MultiSlaveGameController");
        SlaveReady = false;
        Timer.Instance.gameObject.SetActive(false);
        SceneState = State.HIDE_SPLASH;
        GameSettings.Instance.StartWithFadeIn = true;
        CameraController.SetFadeInProgress(0f, true);
        Input.simulateMouseWithTouches = true;
        ClearAtomButtons();
        SceneController.Instance.DisableIndicators();
        CameraController.GameController = this;
        // Start and OnSceneLoaded can come in either order, and whichever runs second starts the
        // fade-in.
        if (SceneController.Instance.SceneLoaded)
        {
            CameraController.FadeIn();
        }
        SlaveStarted = true;
        return;
    }

    void Update()
    {
        base.Update();
    }

    public override void OnSceneLoaded()
    {
        if (SlaveStarted)
        {
            CameraController.FadeIn();
        }
    }

    /// <summary>
    /// The first ready message needs both this step and the master's config. If the config has not
    /// arrived, OnMasterSetBeginGameConfig sends the message instead.
    /// </summary>
    public override void OnGameBegin()
    {
        SlaveReady = true;
        if (GameConfigReceived)
        {
            NetSendSlaveReady();
        }
    }
    
    /// <summary>
    /// Does not advance the round itself. It closes the round in AtomManager and reports ready; the
    /// new round starts when OnMasterNextRound arrives.
    /// </summary>
    public override void NextRound()
    {
        AtomManager.Instance.OnRoundEnd();
        NetSendSlaveReady();
    }

    public override void OnTimerDone()
    {
        // Only the local player's timeout is reported. The UI locks at once, and the master
        // decides the outcome in OnSlaveTimerDone.
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            Cloud.Instance.SetInteractable(false);
            Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
            NetSendSlaveTimerDone();
        }
    }

    public override void OnHandButton(int index)
    {
        // Taps count only during a round on the local player's turn. The press is shown locally
        // and forwarded, and the master replies with the outcome.
        if (SceneState != State.ROUND || LocalPlayerIndex != CurrentPlayerIndex)
        {
            Debug.Log("Ignoring OnHandButton event, state: " + SceneState);
            return;
        }
        base.OnHandButton(index);
        Timer.Instance.TimerStop();
        NetSendSlaveHandButton(index);
    }

    /// <summary>
    /// Same ending as the master: WinnerIndex must be 0 or 1, and the other player gets the lose
    /// state.
    /// </summary>
    public override void OnGameFinished()
    {
        SceneController.Instance.DisableIndicators();
        Timer.Instance.gameObject.SetActive(false);
        Players[WinnerIndex].OnWin();
        Players[(WinnerIndex + 1) % 2].OnLoose();
        AtomManager.Instance.OnRoundEnd();
        RefreshAtomButtons(false);
        PlayOutro();
    }

    public override bool OnCloudButton(int index)
    {
        // Returns true once the tap is forwarded, before the master has judged it. A fail arrives
        // later through an OnMaster message.
        if (SceneState != State.ROUND || LocalPlayerIndex != CurrentPlayerIndex)
        {
            Debug.Log("Ignoring OnCloudButton event, state: " + SceneState);
            return false;
        }
        base.OnCloudButton(index);
        Timer.Instance.TimerStop();
        NetSendSlaveCloudButton(index);
        // focus workaround (it would be better to call OnSelect on a gameobject, but since selecting options should be
        // only keyboard and controller support, we don't care that much about it and nulling focus state so no problem helps
        NullFocus();
        return true;
    }

    /// <summary>
    /// Only the current player may pass during a round. The pass is then sent to the master as
    /// OnSlavePassed.
    /// </summary>
    public override void OnPassed(int playerIndex)
    {
        if(SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
        {
            Debug.Log("Ignoring OnPassed event, state: " + SceneState);
            return;
        }
        base.OnPassed(playerIndex);
        Timer.Instance.TimerStop();
        NetSendSlavePassed();
        // focus workaround (it would be better to call OnSelect on a gameobject, but since selecting options should be
        // only keyboard and controller support, we don't care that much about it and nulling focus state so no problem helps
        NullFocus();
    }

    /// <summary>
    /// Sets the selected FocusButton interactable again, since it disabled itself on deselect, and
    /// then clears the selection. EventSystem.current must exist here.
    /// </summary>
    private static void NullFocus() {
        FocusButton button = EventSystem.current.currentSelectedGameObject ? EventSystem.current.currentSelectedGameObject.GetComponent<FocusButton>() : null;
        if (button != null) {
            button.interactable = true;
        }
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Turn changes arrive from the master through OnMasterNextTurn, so this override only clears
    /// focus.
    /// </summary>
    public override void NextTurn(bool currentPlayerBonusTurn = false)
    {
        NullFocus();
    }

    /// <summary>
    /// The master answers OnSlaveTea by regenerating the hand and sending it back through
    /// OnMasterSetHand.
    /// </summary>
    public override void OnTeaDrinking()
    {
        base.OnTeaDrinking();
        NetSendSlaveTea();
    }

    /// <summary>
    /// Reports ready right away, because the master's OnFailFinished waits for it. The dead check
    /// uses the same rule as the master.
    /// </summary>
    public override void OnFailFinished()
    {
        SceneState = State.ROUND;
        NetSendSlaveReady();
        SceneController.Instance.Fail.gameObject.SetActive(false);
        if (Players[CurrentPlayerIndex].IsDead())
        {
            WinnerIndex = 1 - CurrentPlayerIndex;
            OnGameFinished();
        }
        else
        {
            NextTurn(false);
        }
    }

    protected override void OnCloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();
        // Same rule as the master: a multiplayer result is recorded at most once.
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER || !WasUpdateMultiplayerWinLoseType)
        {
            GameSettings.Instance.UpdateMultiplayerWinLoseType();
            WasUpdateMultiplayerWinLoseType = true;
            GameState.Instance.Save();
        }
        GameSettings.Instance.StartWithFadeIn = true;
        GameSettings.Instance.LoadScene("winlose", true);
    }

    //===============> Incoming Events <===============
    //All the IRPCs need to be public so Photon can find them.
    public void OnMasterGameBegin()
    {
        // The round starter is the first player taken from the begin config.
        ThisRoundPlayerIndex = CurrentPlayerIndex;
        // Applies the HP from the config. The flag passed with it depends on IsTwitch and that
        // player's gentleman ID.
        Players[0].SetHP(PlayerHP[0], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GentelmanOneId == "God", false);
        Players[1].SetHP(PlayerHP[1], !GameSettings.Instance.IsTwitch() && GameSettings.Instance.GentelmanTwoId == "God", false);
        RefreshAtomButtons(true);
        RefreshCloudAndHandsToMatchSentences();
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, 0 == LocalPlayerIndex);
        Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, 1 == LocalPlayerIndex);
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
        SetPersonFirstToSpeak(ThisRoundPlayerIndex);
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerStart();
        HintsController.Instance.Hide();
    }

    public void OnMasterSetCloud(string[] ids)
    {
        Debug.Log("SetCloudButtons");
        // Replaces the local cloud with the master's IDs, keeping the master's order.
        AtomManager.Instance.CurrentCloud.Clear();
        for (int i = 0; i < ids.Length; i++)
        {
            AtomManager.Instance.AddToCurrentCloud(ids[i]);
        }
    }

    private static bool IsValidIndex(System.Collections.ICollection items, int index)
    {
        // Returns false for a null collection or any index outside 0..Count-1.
        return items != null && index >= 0 && index < items.Count;
    }

    public void OnMasterSetHand(int playerIndex, string[] ids)
    {
        // Rejects a null ID list, or a player index that is not valid for both Players and the
        // hands list.
        if (ids == null || !IsValidIndex(Players, playerIndex) || !IsValidIndex(AtomManager.Instance.CurrentPlayerHands, playerIndex))
        {
            Debug.LogWarning("Ignoring OnMasterSetHand event");
            return;
        }
        Debug.Log("SetCloudButtons");
        var currentHand = AtomManager.Instance.CurrentPlayerHands[playerIndex];
        // The hand is cleared and rebuilt in the master's order, then its buttons are refreshed.
        currentHand.Clear();
        for (int i = 0; i < ids.Length; i++)
        {
            AtomManager.Instance.AddToCurrentHand(playerIndex, ids[i]);
        }
        Debug.Log("RefreshHand");
        Players[playerIndex].RefreshHand();
    }

    public void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playerHP)
    {
        // Both slavePlayerIndex and 1 - slavePlayerIndex must be valid, so with two players only 0
        // or 1 passes. playerHP must be at least as long as PlayerHP; any extra entries are
        // ignored.
        if (!IsValidIndex(Players, slavePlayerIndex) || !IsValidIndex(Players, 1 - slavePlayerIndex) || !IsValidIndex(Players, firstPlayerIndex)
            || playerHP == null || playerHP.Length < PlayerHP.Length)
        {
            Debug.LogWarning("Ignoring OnMasterSetBeginGameConfig event");
            return;
        }
        LocalPlayerIndex = slavePlayerIndex;
        CurrentPlayerIndex = firstPlayerIndex;
        Players[LocalPlayerIndex].SetLocal(true);
        Players[1 - LocalPlayerIndex].SetLocal(false);
        for(int i=0; i<PlayerHP.Length; i++)
        {
            PlayerHP[i] = playerHP[i];
        }
        GameConfigReceived = true;
        // If the local game-begin step already ran, the ready message is sent now; otherwise
        // OnGameBegin sends it.
        if(SlaveReady)
        {
            NetSendSlaveReady();
        }
    }

    public void OnMasterNextTurn(int newPlayerIndex)
    {
        if (!IsValidIndex(Players, newPlayerIndex))
        {
            Debug.LogWarning("Ignoring OnMasterNextTurn event");
            return;
        }
        base.NextTurn(false);
        // Indicators swap only when the turn moves to a different player. A repeated index, as on
        // a bonus turn, keeps them.
        if(newPlayerIndex != CurrentPlayerIndex)
        {
            SceneController.Instance.SwitchIndicators();
        }
        Cloud.Instance.SetInteractable(newPlayerIndex == LocalPlayerIndex);
        // The old player's turn state is ended before CurrentPlayerIndex is overwritten.
        Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);
        CurrentPlayerIndex = newPlayerIndex;
        Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);
        RefreshCloudAndHandsToMatchSentences();
        Timer.Instance.TimerRestart();
    }

    public void OnMasterTurnEnd(int playerIndex, bool passed)
    {
        if (!IsValidIndex(Players, playerIndex))
        {
            Debug.LogWarning("Ignoring OnMasterTurnEnd event");
            return;
        }
        // Mirrors the master's turn end in the local AtomManager.
        AtomManager.Instance.OnTurnEnd(playerIndex, passed);
    }

    public void OnMasterRoundEnd()
    {
        PlayEndRound();
    }

    public void OnMasterNextRound(int firstPlayerIndex)
    {
        if (!IsValidIndex(Players, firstPlayerIndex))
        {
            Debug.LogWarning("Ignoring OnMasterNextRound event");
            return;
        }
        base.NextRound();
        // Both indices take the master's starting index after base.NextRound, so the round begins
        // with the same player on both sides.
        ThisRoundPlayerIndex = CurrentPlayerIndex = firstPlayerIndex;
        RefreshAtomButtons(true);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
        RefreshCloudAndHandsToMatchSentences();
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerRestart();
        Players[0].OnRound(0 == ThisRoundPlayerIndex, 0 == LocalPlayerIndex);
        Players[1].OnRound(1 == ThisRoundPlayerIndex, 1 == LocalPlayerIndex);
    }

    public void OnMasterCloudFail(int playerIndex, int index)
    {
        if (!IsValidIndex(Players, playerIndex) || !IsValidIndex(Cloud.Instance.CloudButtons, index))
        {
            Debug.LogWarning("Ignoring OnMasterCloudFail event");
            return;
        }
        // For the opponent's choice the press is replayed here and marked failed; the local
        // player's press was already shown when tapped. The fail plays in both cases.
        if (playerIndex != LocalPlayerIndex)
        {
            base.OnCloudButton(index);
            Cloud.Instance.CloudButtons[index].OnUsed(false);
        }
        PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
    }

    public void OnMasterCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        if (!IsValidIndex(Players, playerIndex) || !IsValidIndex(Cloud.Instance.CloudButtons, buttonIndexToHide))
        {
            Debug.LogWarning("Ignoring OnMasterCloudAtomChosen event");
            return;
        }
        // For the opponent's choice the press is replayed and marked used. In either case
        // AtomManager records the atom for that player.
        if (playerIndex != LocalPlayerIndex)
        {
            base.OnCloudButton(buttonIndexToHide);
            Cloud.Instance.CloudButtons[buttonIndexToHide].OnUsed(true);
        }
        AtomManager.Instance.OnAtomChosen(Cloud.Instance.CloudButtons[buttonIndexToHide].AtomHolder.Atom, playerIndex);
    }

    public void OnMasterHandFail(int playerIndex, int buttonIndexToFail)
    {
        if (!IsValidIndex(Players, playerIndex) || !IsValidIndex(Players[playerIndex].Hand, buttonIndexToFail))
        {
            Debug.LogWarning("Ignoring OnMasterHandFail event");
            return;
        }
        // Replays the press on that hand button, plays the fail on it and marks it failed.
        base.OnHandButton(buttonIndexToFail);
        PlayFail(Players[playerIndex].Hand[buttonIndexToFail].gameObject);
        Players[playerIndex].Hand[buttonIndexToFail].OnUsed(false);
    }

    public void OnMasterHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        if (!IsValidIndex(Players, playerIndex) || !IsValidIndex(Players[playerIndex].Hand, buttonIndexToHide))
        {
            Debug.LogWarning("Ignoring OnMasterHandAtomChosen event");
            return;
        }
        // Replays the press, records the atom in AtomManager for that player, then marks the
        // button used.
        base.OnHandButton(buttonIndexToHide);
        AtomManager.Instance.OnAtomChosen(Players[playerIndex].Hand[buttonIndexToHide].GetComponent<AtomHolder>().Atom, playerIndex);
        Players[playerIndex].Hand[buttonIndexToHide].OnUsed(true);
    }

    public void OnMasterTimerFail(int playerIndex)
    {
        // Plays the fail with no target button, as for a timeout.
        PlayFail();
    }

    //===============> Outgoing Events <===============
    private void NetSendSlaveReady()
    {
        // Answers the master's handshakes after game begin, each round end and each fail
        // animation.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveReady", PhotonTargets.Others);
    }

    private void NetSendSlaveTea()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveTea", PhotonTargets.Others);
    }

    private void NetSendSlavePassed()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlavePassed", PhotonTargets.Others);
    }

    private void NetSendSlaveCloudButton(int index)
    {
        // The master checks the index against its cloud before using it.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveCloudButton", PhotonTargets.Others, index);
    }

    private void NetSendSlaveHandButton(int index)
    {
        // The master checks the index against the current hand before using it.
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveHandButton", PhotonTargets.Others, index);
    }

    private void NetSendSlaveTimerDone()
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnSlaveTimerDone", PhotonTargets.Others);
    }

    public override void OnAbandoned(bool inGame)
    {
        Debug.Log("Slave OnAbandoned: " + Abandoned + " inGame:" + inGame);
        if (Abandoned == false)
        {
            // Notifies the other peer and runs the base handling only while Abandoned is false.
            SceneController.Instance.NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, inGame);
            base.OnAbandoned(inGame);
        }
    }

    public override void OnOpponentAbandoned(bool inGame)
    {
        Debug.Log("Slave OnOpponentAbandoned: " + OpponentAbandoned + " inGame:" + inGame);
        if (OpponentAbandoned == false)
        {
            base.OnOpponentAbandoned(inGame);
            // If the opponent leaves mid-game, or no winner was set (-1), the local player becomes
            // the winner.
            if (inGame || WinnerIndex == -1)
            {
                WinnerIndex = LocalPlayerIndex;
            }
        }
    }

    public override void OnDisconnected()
    {
        Debug.Log("Slave OnDisconnected: " + Disconnected);
        // Runs the base disconnect handling only while Disconnected is false.
        if (Disconnected == false)
        {
            base.OnDisconnected();
        }
    }
}
