using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class GameController : MonoBehaviour {
    public enum EScene { OPPONENT_SELECTION = 1, GAME = 2 } // build indexes: the classic start screen's selection and duel scenes
    public CameraController CameraController;

    public static GameController GCInstance;

    public PortraitPanel LeftPortraitPanel;
    public PortraitPanel RightPortraitPanel;

    /// <summary>
    /// Each outcome flag is set once by its On... method and never cleared here; the InGame
    /// variants record whether it happened during a duel.
    /// </summary>
    protected bool Abandoned;
    protected bool AbandonedInGame;
    public bool IsAbandoned() { return Abandoned; }
    public bool IsAbandonedInGame() { return AbandonedInGame; }

    protected bool OpponentAbandoned;
    protected bool OpponentAbandonedInGame;
    public bool IsOpponentAbandoned() { return OpponentAbandoned; }
    public bool IsOpponentAbandonedInGame() { return OpponentAbandonedInGame; }

    protected bool Disconnected;
    public bool IsDisconnected() { return Disconnected; }

    /// <summary>
    /// Arms the drop check in Update; until it is set, missing players or connection are expected.
    /// </summary>
    protected bool WasConnected;

    public virtual void OnFadedOut() {
        // Flushes queued Photon messages, such as the leave notice, before disconnecting, so they
        // aren't lost.
        if (Abandoned && PhotonNetwork.connected) {
            PhotonNetwork.SendOutgoingCommands();
            OSNetController.Get().Disconnect();
        }
    }

    public virtual void OnFadedIn() {
    }

    public virtual void OnResolutionMultiplierCalculated(float multiplier) {
    }

    public void Awake() {
        GCInstance = this;
        DisableKeyboardNavigation();

        // In multiplayer, the abandon count is raised and saved as soon as the scene starts.
        if (SceneController.Instance && GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
            ++GameState.Instance.GetData().MultiAbandonedCount;
            GameState.Instance.Save();
        }
        GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = false;
        if (GameSettings.Instance.WinLosePlayerLeft) {
            OnOpponentAbandoned(GameSettings.Instance.WinLosePlayerLeftInGame);
        } else if (GameSettings.Instance.WinLoseILeft) {
            OnAbandoned(GameSettings.Instance.WinLoseILeftInGame);
        } else if (GameSettings.Instance.WinLoseDisconnected) {
            OnDisconnected();
        }
        // In a multiplayer scene with a SceneController, the drop check is armed at once instead
        // of waiting for two players.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER && SceneController.Instance) WasConnected = true;
    }
    public void Update() {
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
            // Remote opponent state is handled here on the main loop, once per raised flag.
            if (GameSettings.DoOnRemoteOpponentState) {
                OnRemoteOpponentState();
                GameSettings.DoOnRemoteOpponentState = false;
            }
            if (!WasConnected && PhotonNetwork.connected && PhotonNetwork.room != null && PhotonNetwork.room.playerCount >= 2) {
                WasConnected = true;
            }
            // Runs only while no outcome is recorded. Losing the connection, the room or the
            // second player during a duel counts as abandoning in game; at any other time it
            // counts as a disconnect.
            if (WasConnected && !Disconnected && !Abandoned && !OpponentAbandoned) {
                if (!PhotonNetwork.connected
                    || PhotonNetwork.room == null
                    || PhotonNetwork.room.playerCount < 2) {
                    if (SceneController.Instance && GameBaseController.Instance
                        && !GameBaseController.Instance.IsAbandoned() && !GameBaseController.Instance.IsOpponentAbandoned() && GameBaseController.Instance.IsDuringGame()) {
                        Debug.LogError("GameController.Update() GameBaseController.Instance.OnAbandoned(true)");
                        GameBaseController.Instance.OnAbandoned(true);
                    } else {
                        OnDisconnected();
                    }
                }
            }
        }
    }

    public void DisableKeyboardNavigation() {
        EventSystem.current.sendNavigationEvents = false;
    }

    public void UpdateMultiStatsUI(bool canUpdateOpponent = false, bool onlyMyGentelman = false) {
        if (!LeftPortraitPanel || !RightPortraitPanel) {
            Debug.LogError("UpdateMultiStatsUI no LeftPortraitPanel in " + SceneManagerHelper.ActiveSceneName);
            return;
        }

        // Clears any pending request, so Update doesn't redo this work.
        GameSettings.DoOnRemoteOpponentState = false;
        if (OSNetController.IsConnectedInRoomAndTwoPlayers()) {
            // The master client takes slot 0 and the other client slot 1.
            GameSettings.Instance.NetGentelmanIndex = (PhotonNetwork.isMasterClient ? 0 : 1);
        }
        Debug.Log("UpdateMultiStatsUI canUpdateOpponent:" + canUpdateOpponent + " NetGentelmanIndex:" + GameSettings.Instance.NetGentelmanIndex + " in " + SceneManagerHelper.ActiveSceneName);
        // Opponent counters change only for local results, and only once per scene load. Fresh
        // remote state already contains them.
        if (!GameSettings.IsFreshRemoteOpponentState && !GameSettings.WasUpdateOpponentMultiStateAfterLoadScene) {
            // A final winner decides the count. Otherwise the round result does: the opponent
            // leaving in game counts as their abandon, me leaving as their win, my win as their
            // loss, and my loss as their win.
            if (GameSettings.Instance.FinalWinner != WinLoseController.WinLoseFinalWinner.NONE) {
                if (GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME) {
                    if (OpponentAbandonedInGame) {
                        ++GameSettings.Instance.MultiOpponentAbandonedCount;
                    } else {
                        ++GameSettings.Instance.MultiOpponentLosesCount;
                    }
                } else if (GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.OPPONENT) {
                    ++GameSettings.Instance.MultiOpponentWinsCount;
                }
            } else {
                if (OpponentAbandonedInGame) {
                    ++GameSettings.Instance.MultiOpponentAbandonedCount;
                } else if (AbandonedInGame) {
                    ++GameSettings.Instance.MultiOpponentWinsCount;
                } else if (GameSettings.Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_WIN) {
                    ++GameSettings.Instance.MultiOpponentLosesCount;
                } else if (GameSettings.Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_LOSE) {
                    ++GameSettings.Instance.MultiOpponentWinsCount;
                }
            }
            GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = true;
        }

        Text leftName = LeftPortraitPanel.PortraitName;
        Text rightName = RightPortraitPanel.PortraitName;
        string leftNickName = GameSettings.Instance.GentelmanOneName;
        string rightNickName = GameSettings.Instance.GentelmanTwoName;
        GameObject leftStatsDlg = LeftPortraitPanel.PortraitMultiStat;
        GameObject rightStatsDlg = RightPortraitPanel.PortraitMultiStat;
        Text leftWinLose = LeftPortraitPanel.PortraitWinLoseText;
        Text rightWinLose = RightPortraitPanel.PortraitWinLoseText;
        Text leftAbandoned = LeftPortraitPanel.PortraitAbandonedText;
        Text rightAbandoned = RightPortraitPanel.PortraitAbandonedText;
        Text leftPlace = LeftPortraitPanel.PortraitPlaceText;
        Text rightPlace = RightPortraitPanel.PortraitPlaceText;
        // The local player always goes on the panel of their own slot: slot 0 is the left panel,
        // slot 1 the right. For slot 1 every left and right reference is swapped.
        if (GameSettings.Instance.NetGentelmanIndex == 1) {
            leftName = RightPortraitPanel.PortraitName;
            rightName = LeftPortraitPanel.PortraitName;
            leftNickName = GameSettings.Instance.GentelmanTwoName;
            rightNickName = GameSettings.Instance.GentelmanOneName;
            leftStatsDlg = RightPortraitPanel.PortraitMultiStat;
            rightStatsDlg = LeftPortraitPanel.PortraitMultiStat;
            leftWinLose = RightPortraitPanel.PortraitWinLoseText;
            rightWinLose = LeftPortraitPanel.PortraitWinLoseText;
            leftAbandoned = RightPortraitPanel.PortraitAbandonedText;
            rightAbandoned = LeftPortraitPanel.PortraitAbandonedText;
            leftPlace = RightPortraitPanel.PortraitPlaceText;
            rightPlace = LeftPortraitPanel.PortraitPlaceText;
        }
        // my
        if (leftName) {
            // Prefers the saved online nickname and falls back to the slot's default name.
            if (GameState.Instance.GetData().MultiNickName.Length > 0) {
                leftName.text = GameState.Instance.GetData().MultiNickName;
            } else {
                leftName.text = leftNickName;
            }
            leftName.text += " (" + I2.Loc.ScriptLocalization.Get("OnlineMulti/MY_PORTRAIT_SUFFIX") + ")";
        }
        if (leftStatsDlg != null && GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) leftStatsDlg.SetActive(true);
        if (leftWinLose) {
            leftWinLose.text = (GameState.Instance.GetData().MultiWinsCount.ToString() + "/" + GameState.Instance.GetData().MultiLosesCount.ToString());
        }
        if (leftAbandoned) {
            leftAbandoned.text = GameState.Instance.GetData().MultiAbandonedCount.ToString();
        }
        if (leftPlace) {
            string newRank = GameState.Instance.GetNewTextForRankPlce(true);
            // An empty rank text leaves the previous text in place.
            if (newRank.Length > 0) {
                leftPlace.text = newRank;
            }
        }

        // onlyMyGentelman leaves the opponent's panel untouched. Without canUpdateOpponent, the
        // opponent's name is cleared and their stats are hidden.
        if (!onlyMyGentelman) {
            if (canUpdateOpponent) {
                // opponent
                if (rightName) {
                    if (GameSettings.Instance.MultiOpponentNickName.Length > 0) {
                        rightName.text = GameSettings.Instance.MultiOpponentNickName;
                    } else {
                        rightName.text = rightNickName;
                    }
                    rightName.text += " (" + I2.Loc.ScriptLocalization.Get("OnlineMulti/OPPONENT_PORTRAIT_SUFFIX") + ")";
                }
                if (rightStatsDlg != null && GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) rightStatsDlg.SetActive(true);
                if (rightWinLose) {
                    rightWinLose.text = (GameSettings.Instance.MultiOpponentWinsCount + "/" + GameSettings.Instance.MultiOpponentLosesCount.ToString());
                }
                if (rightAbandoned) {
                    rightAbandoned.text = GameSettings.Instance.MultiOpponentAbandonedCount.ToString();
                }
                if (rightPlace) {
                    string newRank = GameState.Instance.GetNewTextForRankPlce(false);
                    if (newRank.Length > 0) {
                        rightPlace.text = newRank;
                    }
                }
            } else {
                if (rightName) rightName.text = string.Empty;
                if (rightStatsDlg != null) rightStatsDlg.SetActive(false);
            }
        }
    }

    public void OnRemoteOpponentState() {
        Debug.Log("OnRemoteOpponentState");
        // Marks the opponent data as fresh, so UpdateMultiStatsUI skips the local counter
        // increments. The once-per-scene guard is cleared before the opponent panel is refreshed.
        GameSettings.IsFreshRemoteOpponentState = true;

        GameSettings.WasUpdateOpponentMultiStateAfterLoadScene = false;
        UpdateMultiStatsUI(true, false);
    }

    public virtual void OnAbandoned(bool inGame) {
        Debug.Log("GameController OnAbandoned: " + Abandoned + " inGame:" + inGame);
        // Only the first call counts. The flags are copied into GameSettings so the next scene's
        // Awake replays them, and pending messages are flushed at once.
        if (!Abandoned) {
            Abandoned = true;
            GameSettings.Instance.WinLoseILeft = true;
            AbandonedInGame = inGame;
            GameSettings.Instance.WinLoseILeftInGame = inGame;
            if (PhotonNetwork.connected) PhotonNetwork.SendOutgoingCommands();
        }
    }
    public virtual void OnOpponentAbandoned(bool inGame) {
        Debug.Log("GameController OnOpponentAbandoned: " + OpponentAbandoned + " inGame:" + inGame);
        // Only the first call counts. It is mirrored into GameSettings so Awake can restore it
        // after a scene load.
        if (!OpponentAbandoned) {
            OpponentAbandoned = true;
            GameSettings.Instance.WinLosePlayerLeft = true;
            OpponentAbandonedInGame = inGame;
            GameSettings.Instance.WinLosePlayerLeftInGame = inGame;
        }
    }
    public virtual void OnDisconnected() {
        Debug.Log("GameController OnDisconnected: " + Disconnected);
        if (!Disconnected) {
            Disconnected = true;
            GameSettings.Instance.WinLoseDisconnected = true;
            // A visible loading screen is flagged to hide, so it doesn't stay up after the
            // connection is lost.
            if (LoadingScreen.IsVisible) LoadingScreen.Instance.DoHide = true;
        }
    }
}
