/*
 * Holds one line of dialogue with its audio clip, and a persistent singleton that receives network
 * RPCs from the remote peer and routes each one to whichever scene controller is currently alive.
 * A Sentence picks its clip when it is constructed. It uses a random test clip when voice-over is
 * disabled or when the speaker's voice set lacks the requested ID; otherwise it uses the matching
 * intro/outro clip. OSNetViewController survives scene loads, so several RPCs that arrive before
 * their target controller exists are stored as flags on GameSettings for that controller to pick
 * up later. In-game RPCs split by direction: Master-prefixed ones go to the slave view of
 * GameBaseController, and Slave-prefixed ones go to the master view.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Sentence
{
    public string Text;
    public AudioClip Clip;
    /// <summary>
    /// RoleIndex is a scene role, not a player index; SceneController.RoleIndexToPlayerIndex maps
    /// it to the player whose VoiceOverID selects the voice set.
    /// </summary>
    public int RoleIndex;

    /// <summary>
    /// clipID is only consulted when voice-over is enabled; with EnableVO off, any clip ID, even an
    /// unknown one, yields a random test clip.
    /// </summary>
    public Sentence(int roleIndex, string text, string clipID)
    {
        this.Text = text;
        RoleIndex= roleIndex;
        if (!GameSettings.Instance.EnableVO)
        {
            // Random.Range with int arguments excludes the upper bound, so with three test clips
            // the index is 0, 1 or 2.
            this.Clip = SceneController.Instance.TestClips[UnityEngine.Random.Range(0, SceneController.Instance.TestClips.Length)];
            return;
        }
        else
        {
            Debug.Log("SET INTRO SENTENCE clip[" + clipID+"] gentleman["+ SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID + "]");
            // The key is checked before indexing the speaker's IntrosOutros, so a clip ID missing
            // from that voice set falls back to a random test clip instead of failing the lookup.
            if (VOManager.Instance.VO4Gentelmen[SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID].IntrosOutros.ContainsKey(clipID))
            {
                this.Clip = VOManager.Instance.VO4Gentelmen[SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID].IntrosOutros[clipID];
            }
            else
            {
                this.Clip = SceneController.Instance.TestClips[UnityEngine.Random.Range(0, SceneController.Instance.TestClips.Length)];
            }
            return;
        }
    }
}


/// <summary>
/// Each method here is invoked by name through PhotonView.RPC, so renaming a method breaks the
/// remote call without any compile error.
/// </summary>
public class OSNetViewController : MonoBehaviour {

    private static OSNetViewController _Instance = null;

    public static OSNetViewController Instance
    {
        get { return _Instance; }
    }
    
    void Awake()
    {
        // Instance stays null until this Awake has run. DontDestroyOnLoad keeps the object and its
        // PhotonView across scene changes, so RPCs can still arrive between scenes.
        _Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    #region HAND SHAKE
    [PunRPC]
    void OnHandshake()
    {
        // With no SceneController yet, the handshake is only remembered in GameSettings, and
        // CheckHandshake consumes it later.
        if (SceneController.Instance != null)
        {
            SceneController.Instance.OnHandshake();
        }
        else
        {
            GameSettings.Instance.HandshakeReceived = true;
        }
    }

    /// <summary>
    /// Consume-once read: returns true for the first call after a stored handshake and clears the
    /// flag, so the next call returns false until another handshake is stored.
    /// </summary>
    public bool CheckHandshake()
    {
        if (GameSettings.Instance.HandshakeReceived)
        {
            GameSettings.Instance.HandshakeReceived = false;
            return true;
        };
        return false;
    }
    #endregion

    #region GAME INIT

    [PunRPC]
    void OnSceneRoles(int roleOnePlayerIndex, int roleTwoPlayerIndex)
    {
        SceneController.Instance.OnSceneRoles(roleOnePlayerIndex, roleTwoPlayerIndex);
    }
    [PunRPC]
    void OnReadyToReceiving()
    {
        Debug.Log("OnReadyToReceiving");
        // This flag is static on GameSettings, unlike most state set here, which lives on
        // GameSettings.Instance.
        GameSettings.OpponentIsReadyToReceiving = true;
    }

    [PunRPC]
    void OnOpponentState(string nickname, int wins, int loses, int abandoned, int place)
    {
        Debug.Log("OnOpponentState: "+ nickname);
        GameSettings.Instance.MultiOpponentNickName = nickname;
        GameSettings.Instance.MultiOpponentWinsCount = wins;
        GameSettings.Instance.MultiOpponentLosesCount = loses;
        GameSettings.Instance.MultiOpponentAbandonedCount = abandoned;
        GameSettings.Instance.MultiOpponentRankingPlace = place;
        // The opponent fields above are written in both branches, so a deferred handler can still
        // read them. The bool test on GCInstance treats a destroyed controller as absent.
        if (GameController.GCInstance)
        {
            GameController.GCInstance.OnRemoteOpponentState();
        }
        else
        {
            GameSettings.DoOnRemoteOpponentState = true;
        }
    }

    [PunRPC]
    void OnReadyToStart(bool remoteTwitch)
    {
        // The ready signal is either delivered now or deferred through
        // DoOnRemoteOpponentIsReadyToStart, depending on whether the info screen exists.
        if (MultiModeInfoController.Instance)
        {
            MultiModeInfoController.Instance.OnRemoteOpponentIsReadyToStart();
        }
        else
        {
            GameSettings.DoOnRemoteOpponentIsReadyToStart = true;
        }
        // remoteTwitch is handled independently of whether the ready signal was delivered or
        // deferred.
        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
    }
    #endregion

    #region ABANDONED
    [PunRPC]
    void OnAbandoned(bool inGame)
    {
        Debug.Log("OnAbandoned: " + GameBaseController.Instance+" inGame: "+inGame);
        // With no GameController alive, the abandon notice is dropped rather than stored.
        if (GameController.GCInstance != null)
        {
            GameController.GCInstance.OnOpponentAbandoned(inGame);
        }
        
    }
    #endregion

    #region SELECTION
    [PunRPC]
    void OnSelection(string gentelmanID)
    {
        // The selection RPCs forward directly with no deferral, so they only take effect while
        // MultiModeInfoController exists.
        MultiModeInfoController.Instance.OnRemoteSelection(gentelmanID);
    }

    [PunRPC]
    void OnSelectionApprove(string gentelmanID)
    {
        MultiModeInfoController.Instance.OnRemoteSelectionApprove(gentelmanID);
    }

    [PunRPC]
    void OnSceneSelectionApprove(string sceneID)
    {
        Debug.Log("OnSceneSelectionApprove "+ sceneID);
        MultiModeInfoController.Instance.OnRemoteSceneSelectionApprove(sceneID);
    }
    [PunRPC]
    void OnCommonScene(string sceneID)
    {
        Debug.Log("OnCommonScene " + sceneID);
        MultiModeInfoController.Instance.OnRemoteCommonScene(sceneID);
    }
    #endregion

    #region REMATCH
    [PunRPC]
    void OnRematch(bool remoteTwitch)
    {
        // Without a WinLoseController, the rematch request is kept in WinLoseRematchReceived for
        // that screen to read when it appears.
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemoteRematch();
        }
        else
        {
            GameSettings.Instance.WinLoseRematchReceived = true;
        }
        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
    }


    [PunRPC]
    void OnRandomRematch(string availableScenes, bool remoteTwitch)
    {
        // availableScenes is passed on unchanged, either now or through WinLoseAvailableScenes
        // when deferred.
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemoteRandomRematch(availableScenes);
        }
        else
        {
            GameSettings.Instance.WinLoseRandomRematchReceived = true;
            GameSettings.Instance.WinLoseAvailableScenes = availableScenes;
           
        }
        if (remoteTwitch)
        {
            TwitchController.Instance.OnRemoteTwitch();
        }
    }

    [PunRPC]
    void OnSetRandomScene(string sceneId)
    {
        WinLoseController.Instance.OnRemoteSetRandomScene(sceneId);
    }

    [PunRPC]
    void OnPlayerLeft(bool inGame)
    {
        if (WinLoseController.Instance != null)
        {
            WinLoseController.Instance.OnRemotePlayerLeft(inGame);
        }
        else
        {
            // Both flags are stored together, so the later handler also knows whether the peer
            // left during a game.
            GameSettings.Instance.WinLosePlayerLeft = true;
            GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
        }
    }

    #endregion

    #region MASTER/SLAVE
    [PunRPC]
    void OnMasterSetCloud(string[] ids)
    {
        // Master-to-slave RPCs apply through AsSlave(), so the local GameBaseController is
        // expected to be in the slave role when they arrive.
        GameBaseController.Instance.AsSlave().OnMasterSetCloud(ids);
    }
    [PunRPC]
    void OnMasterSetHand(int playerIndex, string[] ids)
    {
        GameBaseController.Instance.AsSlave().OnMasterSetHand(playerIndex, ids);
    }

    [PunRPC]
    void OnMasterSetBeginGameConfig(int slavePlayerIndex, int firstPlayerIndex, float[] playerHP)
    {
        GameBaseController.Instance.AsSlave().OnMasterSetBeginGameConfig(slavePlayerIndex, firstPlayerIndex, playerHP);
    }

    [PunRPC]
    void OnMasterGameBegin()
    {
        GameBaseController.Instance.AsSlave().OnMasterGameBegin();
    }

    [PunRPC]
    void OnMasterPassed(int playerIndex)
    {
        // Player indexes come from the network, so they are bounds-checked before Players is
        // indexed; a bad index drops the message.
        if (!IsIndexIn(GameBaseController.Instance.AsSlave().Players, playerIndex))
        {
            return;
        }
        GameBaseController.Instance.AsSlave().Players[playerIndex].OnPassed(false);
    }

    [PunRPC]
    void OnMasterForcedPassed(int playerIndex)
    {
        if (!IsIndexIn(GameBaseController.Instance.AsSlave().Players, playerIndex))
        {
            return;
        }
        GameBaseController.Instance.AsSlave().Players[playerIndex].OnForcedPassed();
    }

    [PunRPC]
    void OnMasterCloudFailed(int playerIndex, int buttonIndexToFail)
    {
        GameBaseController.Instance.AsSlave().OnMasterCloudFail(playerIndex, buttonIndexToFail);
    }

    [PunRPC]
    void OnMasterCloudAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        GameBaseController.Instance.AsSlave().OnMasterCloudAtomChosen(playerIndex, buttonIndexToHide);
    }

    [PunRPC]
    void OnMasterHandFailed(int playerIndex, int buttonIndexToFail)
    {
        GameBaseController.Instance.AsSlave().OnMasterHandFail(playerIndex, buttonIndexToFail);
    }

    [PunRPC]
    void OnMasterHandAtomChosen(int playerIndex, int buttonIndexToHide)
    {
        GameBaseController.Instance.AsSlave().OnMasterHandAtomChosen(playerIndex, buttonIndexToHide);
    }

    [PunRPC]
    void OnMasterTimerFailed(int playerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterTimerFail(playerIndex);
    }

    [PunRPC]
    void OnMasterNextTurn(int currentPlayerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterNextTurn(currentPlayerIndex);
    }

    [PunRPC]
    void OnMasterTurnEnd(int playerIndex, bool passed)
    {
        GameBaseController.Instance.AsSlave().OnMasterTurnEnd(playerIndex, passed);
    }

    [PunRPC]
    void OnMasterRoundEnd()
    {
        GameBaseController.Instance.AsSlave().OnMasterRoundEnd();
    }

    [PunRPC]
    void OnMasterNextRound(int firstPlayerIndex)
    {
        GameBaseController.Instance.AsSlave().OnMasterNextRound(firstPlayerIndex);
    }

    [PunRPC]
    void OnMasterJustDrinkTea(int playerIndex)
    {
        // Same bounds check as above, but against GameBaseController.Players directly rather than
        // through AsSlave().
        if (!IsIndexIn(GameBaseController.Instance.Players, playerIndex))
        {
            return;
        }
        GameBaseController.Instance.Players[playerIndex].JustDrinkTea();
    }

    /// <summary>
    /// Returns false for a null collection or an index outside 0..Count-1; for example, Count 2
    /// accepts 0 and 1 and rejects -1 and 2. Taking ICollection lets both arrays and lists be
    /// checked.
    /// </summary>
    private static bool IsIndexIn(System.Collections.ICollection items, int index)
    {
        return items != null && index >= 0 && index < items.Count;
    }
    #endregion

    #region   SLAVE/MASTER
    [PunRPC]
    void OnSlaveReady()
    {
        Debug.Log("OSNetViewController.OnSlaveReady");
        // Slave-to-master RPCs: the slave side reports its button presses, passes, tea and timer
        // expiry, and the master applies them through AsMaster().
        GameBaseController.Instance.AsMaster().OnSlaveReady();
    }
    [PunRPC]
    void OnSlaveCloudButton(int index)
    {
        GameBaseController.Instance.AsMaster().OnSlaveCloudButton(index);
    }

    [PunRPC]
    void OnSlaveHandButton(int index)
    {
        GameBaseController.Instance.AsMaster().OnSlaveHandButton(index);
    }

    [PunRPC]
    void OnSlaveTea()
    {
       GameBaseController.Instance.AsMaster().OnSlaveTea();
    }

    [PunRPC]
    void OnSlavePassed()
    {
        GameBaseController.Instance.AsMaster().OnSlavePassed();
    }

    [PunRPC]
    void OnSlaveTimerDone()
    {
        GameBaseController.Instance.AsMaster().OnSlaveTimerDone();
    }

    #endregion

    #region TWITCH
    [PunRPC]
    void OnTwitchVotingStart()
    {
        TwitchController.Instance.DoStartVoting();
    }
    [PunRPC]
    void OnTwitchVotingFinished(int scoreOne, int scoreTwo)
    {
        // The two scores are handed over as received; TwitchController decides the voting outcome.
        TwitchController.Instance.OnVotingFinished(scoreOne,scoreTwo);
    }
    [PunRPC]
    void OnTwitchVote(string userName, int playerIndex)
    {
        TwitchController.Instance.OnTwitchVote(userName, playerIndex);
    }
    #endregion
}
