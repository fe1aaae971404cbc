/*
 * Runs the authoritative side of a two-player networked match. Every atom choice, timeout, pass
 * and tea is resolved here through AtomManager and the base controller, and each result is then
 * broadcast to the other peer as a Photon RPC sent through the scene's PhotonView. The remote
 * player's input arrives through the public OnSlave methods. Each one checks that it really is the
 * remote player's turn, then feeds the same handlers used for local input. Game start, each new
 * round and the end of a fail animation are gated by a two-flag handshake: MasterReady is set when
 * this side is done, SlaveReady is set when OnSlaveReady arrives, and whichever comes second
 * triggers the continuation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Runtime.CompilerServices;
using I2.Loc;

public class MultiMasterGameController : GameBaseController
{
    /// <summary>
    /// Index of the player on this machine. Start sets it to 0, so the remote player is 1 -
    /// LocalPlayerIndex, which is the value sent to the slave in the begin config.
    /// </summary>
    [HideInInspector]
    public int LocalPlayerIndex;
    /// <summary>
    /// Set by OnSlaveReady. It is cleared on every fail and at round end, so each handshake waits
    /// for a fresh message.
    /// </summary>
    private bool SlaveReady;
    /// <summary>
    /// Set once this side has finished its part of a handshake step (game begin, next round or fail
    /// finished).
    /// </summary>
    private bool MasterReady;
    /// <summary>
    /// Tells OnSlaveReady whether the handshake it completes is the first game start or a later
    /// round.
    /// </summary>
    private bool GameBegun;

    /// <summary>
    /// Publishes this controller as the shared Instance and flags the match as connected.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        WasConnected = true;
        Instance = this;
    }

	/// <summary>
	/// Resets the handshake state, makes player 0 local and player 1 remote, and prepares the game
	/// before fading in. Unlike the slave, this side does not wait for any config.
	/// </summary>
	void Start ()
    {
        print("MultiMasterGameController");
        SlaveReady = false;
        MasterReady = false;
        GameBegun = false;
        LocalPlayerIndex = 0;
        Players[0].SetLocal(true);
        Players[1].SetLocal(false);
        // The timer stays hidden until OnMasterGameBegin shows and starts it.
        Timer.Instance.gameObject.SetActive(false);
        SceneState = State.HIDE_SPLASH;
        GameSettings.Instance.StartWithFadeIn = true;
        CameraController.SetFadeInProgress(0f, true);
        Input.simulateMouseWithTouches = true;
        ClearAtomButtons();
        PrepareGame();
        CameraController.GameController = this;
        CameraController.FadeIn();
        return;
    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Deals the first round locally, then pushes the cloud, both hands and the begin config to the
    /// slave before marking this side ready.
    /// </summary>
    public override void OnGameBegin()
    {
        base.OnGameBegin();
        AtomManager.Instance.OnGameBegin();
        AtomManager.Instance.OnRoundBegin(null, null);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        NetSendCloud();
        NetSendHand(0);
        NetSendHand(1);
        // 1 - LocalPlayerIndex is the slave's index, which is 1 here. The slave only sends its
        // ready message after it has received this config.
        NetSendGameBeginConfig(1 - LocalPlayerIndex, CurrentPlayerIndex, PlayerHP);
        MasterReady = true;
        // If the slave is already ready the game starts now; otherwise OnSlaveReady starts it when
        // the message comes.
        if(SlaveReady)
        {
            OnMasterGameBegin();
        }
    }

    /// <summary>
    /// Second half of game start, run once both peers are ready. It shows the indicators and
    /// buttons, and tells each player whether it speaks first and whether it is local. The cloud is
    /// enabled only when the current player is local. Finally it starts the timer and tells the
    /// slave to run its own OnMasterGameBegin.
    /// </summary>
    private void OnMasterGameBegin()
    {
        GameBegun = true;
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        RefreshAtomButtons(true);
        RefreshCloudAndHandsToMatchSentences();
        Players[0].OnGameBegin(ThisRoundPlayerIndex == 0, 0 == LocalPlayerIndex);
        Players[1].OnGameBegin(ThisRoundPlayerIndex == 1, 1 == LocalPlayerIndex);
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
        SetPersonFirstToSpeak(ThisRoundPlayerIndex);
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerStart();
        NetSendGameBegin();
    }

    public override void NextRound()
    {
        // Alternates the starting player each round: a starter of 0 becomes 1, and 1 becomes 0.
        ThisRoundPlayerIndex = 1 - ThisRoundPlayerIndex;
        CurrentPlayerIndex = ThisRoundPlayerIndex;
        AtomManager.Instance.OnRoundEnd();
        AtomManager.Instance.OnRoundBegin(null, null);
        NetSendCloud();
        NetSendHand(0);
        NetSendHand(1);
        // Both flags were cleared in NextTurn when the round ended, so this waits for a new
        // OnSlaveReady unless one has already arrived.
        MasterReady = true;
        if (SlaveReady)
        {
            MasterNextRound();
        }
    }

    /// <summary>
    /// Applies the new round locally through base.NextRound, refreshes the UI for the starting
    /// player and restarts the timer. It then sends the starting index so the slave runs the
    /// matching steps in OnMasterNextRound.
    /// </summary>
    public void MasterNextRound()
    {
        base.NextRound();
        RefreshAtomButtons(true);
        AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
        SceneController.Instance.StartIndicators(CurrentPlayerIndex);
        Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
        RefreshCloudAndHandsToMatchSentences();
        Players[0].OnRound(0 == ThisRoundPlayerIndex, 0 == LocalPlayerIndex);
        Players[1].OnRound(1 == ThisRoundPlayerIndex, 1 == LocalPlayerIndex);
        Timer.Instance.gameObject.SetActive(true);
        Timer.Instance.TimerRestart();
        NetSendNextRound(CurrentPlayerIndex);
    }

    /// <summary>
    /// Only a timeout on the local player's turn is handled here. A timeout on the slave's turn is
    /// reported by the slave through OnSlaveTimerDone, so each timeout is handled once.
    /// </summary>
    public override void OnTimerDone()
    {
        if (LocalPlayerIndex == CurrentPlayerIndex)
        {
            DoTimerDone();
        }
    }

    /// <summary>
    /// Handles a timeout for the current player by locking their UI. If the other player has
    /// neither passed nor continued, the turn ends after a delay as a normal, non-passing turn.
    /// Otherwise the timeout counts as a fail and the slave is told.
    /// </summary>
    private void DoTimerDone()
    {
        // (CurrentPlayerIndex + 1) % 2 maps 0 to 1 and 1 to 0.
        int nextPlayerIndex = (CurrentPlayerIndex + 1) % 2;
        Cloud.Instance.SetInteractable(false);
        Players[CurrentPlayerIndex].CardsUI.SetInteractable(false);
        if (!Players[nextPlayerIndex].HasPassed() && !Players[nextPlayerIndex].HasContinued())
        {
            // The delay keeps the disabled UI visible for TimeoutDisableUITime. CurrentPlayerIndex
            // is read when the callback runs, not when it is scheduled.
            LeanTween.delayedCall(GameSettings.Instance.TimeoutDisableUITime, () =>
            {
                AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
                NetSendTurnEnd(CurrentPlayerIndex, false);
                NextTurn(false);
            });
        }
        else
        {
            PlayFail();
            NetSendTimerFailed(CurrentPlayerIndex);
        }
    }

    /// <summary>
    /// Resolves a hand choice for the current player, whether it was tapped locally or forwarded by
    /// OnSlaveHandButton. It stops the timer, asks AtomManager whether the atom fits, and mirrors
    /// the outcome to the slave.
    /// </summary>
    public override void OnHandButton(int index)
    {
        if (SceneState != State.ROUND)
        {
            return;
        }
        base.OnHandButton(index);
        Timer.Instance.TimerStop();
        Button button = Players[CurrentPlayerIndex].Hand[index];
        Atom atom = button.GetComponent<AtomHolder>().Atom;
        AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, false);
        // FORCED_PASS is not FAIL, so after the forced pass is reported, the else branch below
        // also ends the turn and sends the chosen atom.
        if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
            NetSendForcedPassed(CurrentPlayerIndex);
        }
        // On FAIL the turn does not end here. The fail animation runs, and OnFailFinished
        // continues once both peers are ready.
        if (result == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(button.gameObject);
            NetSendHandFailed(CurrentPlayerIndex, index);
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
            // The turn end is sent before the chosen atom.
            NetSendTurnEnd(CurrentPlayerIndex, false);
            NetSendHandAtomChosen(CurrentPlayerIndex, index);
        }
    }

    /// <summary>
    /// WinnerIndex must be 0 or 1 here, since it indexes Players. The other player, (WinnerIndex +
    /// 1) % 2, gets the lose state.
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

    /// <summary>
    /// Same flow as OnHandButton, but for a cloud button. It returns false when the call is ignored
    /// or the choice fails, and true when the choice is accepted, including a forced pass.
    /// </summary>
    public override bool OnCloudButton(int index)
    {
        if (SceneState != State.ROUND)
        {
            return false;
        }
        base.OnCloudButton(index);
        Timer.Instance.TimerStop();
        Atom atom = Cloud.Instance.CloudButtons[index].AtomHolder.Atom;
        AtomManager.AtomChoiceResult result = AtomManager.Instance.OnAtomChoosing(atom, CurrentPlayerIndex, true);
        if (result == AtomManager.AtomChoiceResult.FORCED_PASS)
        {
            Players[CurrentPlayerIndex].OnForcedPassed();
            NetSendForcedPassed(CurrentPlayerIndex);
        }
        if (result == AtomManager.AtomChoiceResult.FAIL)
        {
            PlayFail(Cloud.Instance.CloudButtons[index].gameObject);
            NetSendCloudFailed(CurrentPlayerIndex, index);
            return false;
        }
        else
        {
            AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
            NetSendTurnEnd(CurrentPlayerIndex, false);
            NetSendCloudAtomChosen(CurrentPlayerIndex, index);
        }
        return true;
    }

    public override void OnPassed(int playerIndex)
    {
        // Only the current player may pass, and only during a round.
        if (SceneState != State.ROUND || CurrentPlayerIndex != playerIndex)
        {
            Debug.LogWarning("Ignoring OnPassed event");
            return;
        }
        base.OnPassed(playerIndex);
        // Only a local pass is echoed to the slave, because a remote pass started on the slave.
        // The turn end is broadcast in both cases.
        if (playerIndex == LocalPlayerIndex)
        {
            NetSendPassed(playerIndex);
        }
        Timer.Instance.TimerStop();
        AtomManager.Instance.OnTurnEnd(playerIndex, true);
        NetSendTurnEnd(playerIndex, true);
    }

    public override void NextTurn(bool currentPlayerBonusTurn = false)
    {
        // After the base step, the code either ends the round or hands the turn on.
        base.NextTurn(currentPlayerBonusTurn);
        if (CanFinishTurn())
        {
            PlayEndRound();
            // Resetting both flags makes the next round wait for a fresh OnSlaveReady.
            SlaveReady = false;
            MasterReady = false;
            NetSendRoundEnd();
        }
        else
        {
            // The outgoing player's turn state is switched off before the index may change, and
            // the new current player's turn state is switched on afterwards.
            Players[CurrentPlayerIndex].OnTurn(false, CurrentPlayerIndex == LocalPlayerIndex);
            // On a bonus turn the same player keeps the turn, so only the refresh and timer
            // restart happen.
            if (!currentPlayerBonusTurn)
            {
                SwitchCurrentPlayerIndexIfNecessary(currentPlayerBonusTurn);
            }
            Players[CurrentPlayerIndex].OnTurn(true, CurrentPlayerIndex == LocalPlayerIndex);
            Cloud.Instance.SetInteractable(CurrentPlayerIndex == LocalPlayerIndex);
            AtomManager.Instance.OnTurnBegin(CurrentPlayerIndex);
            RefreshCloudAndHandsToMatchSentences();
            Timer.Instance.TimerRestart();
            // The slave swaps its indicators only if this index differs from its own current
            // index.
            NetSendNextTurn(CurrentPlayerIndex);
        }
    }
    
    public override void OnTeaDrinking()
    {
        // Tea is ignored outside a round.
        if (SceneState != State.ROUND)
        {
            Debug.LogWarning("Ignoring OnTeaDrinking event");
            return;
        }
        base.OnTeaDrinking();
        // Regenerates the current player's hand and sends it to the slave. The tea itself is
        // announced only when the local player drank it, since a remote tea started on the slave.
        AtomManager.Instance.GenerateRandomHand(CurrentPlayerIndex, 2);
        NetSendHand(CurrentPlayerIndex);
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            NetSendJustDrinkTea(CurrentPlayerIndex);
        }
        Players[CurrentPlayerIndex].RefreshHand();
    }

    /// <summary>
    /// Every fail clears both flags, so OnFailFinished continues only after the local animation
    /// ends and the slave has sent OnSlaveReady.
    /// </summary>
    protected override void PlayFail(GameObject WrongButton = null)
    {
        SlaveReady = false;
        MasterReady = false;
        base.PlayFail(WrongButton);
    }

    /// <summary>
    /// Called when the local fail animation ends, and again from OnSlaveReady. The work runs only
    /// on whichever call comes second.
    /// </summary>
    public override void OnFailFinished()
    {
        MasterReady = true;
        if(SlaveReady)
        {
            SceneState = State.ROUND;
            SceneController.Instance.Fail.gameObject.SetActive(false);
            // If the player who failed is dead, the other player (1 - CurrentPlayerIndex) wins.
            // Otherwise the turn ends as not passed and play moves on.
            if (Players[CurrentPlayerIndex].IsDead())
            {
                WinnerIndex = 1 - CurrentPlayerIndex;
                OnGameFinished();
            }
            else
            {
                AtomManager.Instance.OnTurnEnd(CurrentPlayerIndex, false);
                NetSendTurnEnd(CurrentPlayerIndex, false);
                NextTurn(false);
            }
        }
    }

    /// <summary>
    /// Stops the ambience, records the win/lose result and saves, then loads the winlose scene with
    /// a fade-in.
    /// </summary>
    protected override void OnCloseScene()
    {
        SoundManager.Instance.StopSceneAmbience();
        // In a multiplayer game the update runs at most once, guarded by
        // WasUpdateMultiplayerWinLoseType. For any other game type it runs on every close.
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
    public void OnSlaveReady()
    {
        // If this side is not ready yet, the flag is just recorded. Otherwise it completes
        // whichever handshake is pending: a fail, the first game start, or a later round.
        SlaveReady = true;
        if(MasterReady)
        {
            if (SceneState == State.FAIL)
            {
                OnFailFinished();
            }
            else
            {
                if (GameBegun)
                {
                    MasterNextRound();
                }
                else
                {
                    OnMasterGameBegin();
                }
            }
        }
    }

    public void OnSlaveHandButton(int index)
    {
        // Remote input is accepted only on the remote player's turn and for an index inside the
        // current hand. It then takes the same path as a local tap.
        if (CurrentPlayerIndex == LocalPlayerIndex || !IsValidIndex(Players[CurrentPlayerIndex].Hand, index))
        {
            Debug.LogWarning("Ignoring OnSlaveHandButton event");
            return;
        }
        OnHandButton(index);
    }

    public void OnSlaveCloudButton(int index)
    {
        // The validated index goes to the Cloud's own button handler rather than straight to
        // OnCloudButton.
        if (CurrentPlayerIndex == LocalPlayerIndex || !IsValidIndex(Cloud.Instance.CloudButtons, index))
        {
            Debug.LogWarning("Ignoring OnSlaveCloudButton event");
            return;
        }
        Cloud.Instance.OnCloudButton(index);
    }

    public void OnSlavePassed()
    {
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            Debug.LogWarning("Ignoring OnSlavePassed event");
            return;
        }
        // (LocalPlayerIndex + 1) % 2 is the remote player, which is 1 when LocalPlayerIndex is 0.
        Players[(LocalPlayerIndex + 1) % 2].OnPassed(true);
    }

    public void OnSlaveTea()
    {
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            Debug.LogWarning("Ignoring OnSlaveTea event");
            return;
        }
        // Applies the tea here, then calls JustDrinkTea on the remote player.
        OnTeaDrinking();
        Players[(LocalPlayerIndex + 1) % 2].JustDrinkTea();
    }

    public void OnSlaveTimerDone()
    {
        // The slave sends this only for its own turn, so it is rejected when the local player is
        // current.
        if (CurrentPlayerIndex == LocalPlayerIndex)
        {
            Debug.LogWarning("Ignoring OnSlaveTimerDone event");
            return;
        }
        DoTimerDone();
    }

    /// <summary>
    /// Bounds check for indices that come over the network. It returns false for a null collection
    /// or any index outside 0..Count-1; for example, index 2 on a two-item collection fails.
    /// </summary>
    private static bool IsValidIndex(System.Collections.ICollection items, int index)
    {
        return items != null && index >= 0 && index < items.Count;
    }
    
    //===============> Outgoing Events <===============
    private void NetSendCloud()
    {
        // Sends the cloud as an array of atom IDs in cloud order. The slave rebuilds it in
        // OnMasterSetCloud.
        string[] ids = new string [AtomManager.Instance.CurrentCloud.Count];
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; i++)
        {
            var atom = AtomManager.Instance.CurrentCloud[i];
            ids[i] = atom.ID;
        }
        // Casting to object keeps the string array as a single RPC argument instead of letting it
        // expand into the params array.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetCloud", PhotonTargets.Others, (object) ids);
    }

    private void NetSendHand(int index)
    {
        // The slave receives the player index and the IDs in OnMasterSetHand and rebuilds that
        // hand.
        int count = AtomManager.Instance.CurrentPlayerHands[index].Count;
        string[] ids = new string[count];
        for (int i = 0; i < count; i++)
        {
            var atom = AtomManager.Instance.CurrentPlayerHands[index][i];
            ids[i] = atom.ID;
        }
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetHand", PhotonTargets.Others, index, ids);
    }

    private void NetSendGameBeginConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playersHP)
    {
        // The slave adopts slavePlayerIndex as its LocalPlayerIndex and copies playersHP into its
        // own PlayerHP.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterSetBeginGameConfig", PhotonTargets.Others, slavePlayerIndex, firstPlayerIndex, playersHP);
    }

    private void NetSendGameBegin()
    {
        // Triggers the slave's OnMasterGameBegin, the mirror of this side's.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterGameBegin", PhotonTargets.Others);
    }

    private void NetSendForcedPassed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterForcedPassed", PhotonTargets.Others, playerIndex);
    }

    private void NetSendCloudFailed(int playerIndex, int buttonIndexToFail)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterCloudFailed", PhotonTargets.Others, playerIndex, buttonIndexToFail);
    }

    private void NetSendCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterCloudAtomChosen", PhotonTargets.Others, playerIndex, buttonIndexToHide);
    }

    private void NetSendHandFailed(int playerIndex, int buttonIndexToFail)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterHandFailed", PhotonTargets.Others, playerIndex, buttonIndexToFail);
    }

    private void NetSendHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        // buttonIndexToHide is the hand button the slave marks as used.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterHandAtomChosen", PhotonTargets.Others, playerIndex, buttonIndexToHide);
    }

    private void NetSendTimerFailed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterTimerFailed", PhotonTargets.Others, playerIndex);
    }

    private void NetSendNextTurn(int currentPlayerIndex)
    {
        // Sends the new current player's index after this side has switched turns.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterNextTurn", PhotonTargets.Others, currentPlayerIndex);
    }

    private void NetSendTurnEnd(int playerIndex, bool passed)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterTurnEnd", PhotonTargets.Others, playerIndex, passed);
    }

    private void NetSendRoundEnd()
    {
        // The slave plays its round-end sequence on receipt.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterRoundEnd", PhotonTargets.Others);
    }

    private void NetSendNextRound(int firstPlayerIndex)
    {
        // firstPlayerIndex becomes both the round starter and the current player on the slave.
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterNextRound", PhotonTargets.Others, firstPlayerIndex);
    }

    private void NetSendJustDrinkTea(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterJustDrinkTea", PhotonTargets.Others, playerIndex);
    }

    private void NetSendPassed(int playerIndex)
    {
        SceneController.Instance.NetControllerPhotonView.RPC("OnMasterPassed", PhotonTargets.Others, playerIndex);
    }

    public override void OnAbandoned(bool inGame)
    {
        Debug.Log("Master OnAbandoned: " + Abandoned + " inGame:" + inGame);
        // Notifies the other peer and runs the base handling only while Abandoned is false.
        if (Abandoned == false)
        {
            SceneController.Instance.NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, inGame);
            base.OnAbandoned(inGame);
        }
    }

    public override void OnOpponentAbandoned(bool inGame)
    {
        Debug.Log("Master OnOpponentAbandoned: " + OpponentAbandoned + " inGame:" + inGame);
        if (OpponentAbandoned == false)
        {
            base.OnOpponentAbandoned(inGame);
            // If the opponent leaves mid-game, or before any winner was set (WinnerIndex -1), the
            // local player becomes the winner. A game that is already decided keeps its winner.
            if (inGame || WinnerIndex == -1)
            {
                WinnerIndex = LocalPlayerIndex;
            }
        }
    }

    public override void OnDisconnected()
    {
        Debug.Log("Master OnDisconnected: " + Disconnected);
        // Runs the base disconnect handling only while Disconnected is false.
        if (Disconnected == false)
        {
            base.OnDisconnected();
        }
    }
}
