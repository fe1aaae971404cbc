/*
 * Connects to a Twitch chat channel and runs timed audience votes for player 1 or 2, turning vote
 * shares into scores. JoinChannel registers chat, server and join listeners, and a joined message
 * marks Twitch as enabled. StartVoting resets the counts and opens a vote. OnChatMessage takes
 * "#1" or "#2" words while voting is open, and Update closes the vote after TwitchDelay seconds;
 * the scores reach GameBaseController two seconds later. In multiplayer, MutliMode decides who
 * runs and scores the vote, and votes, start and results are relayed to other clients through
 * Photon RPCs.
 */
using UnityEngine;
using System.Collections.Generic;
using TwitchChatter;

public class TwitchController : MonoBehaviour
{

    /// <summary>
    /// NONE runs a local-only vote. MASTER starts, scores and broadcasts the vote. SLAVE starts and
    /// scores nothing itself, though chat votes it receives are still forwarded.
    /// </summary>
    public enum TwitchMutliMode
    {
        NONE,
        SLAVE,
        MASTER,
    }

    #region SINGLETON
    private static TwitchController _Instance;

    public static TwitchController Instance
    {
        get
        {
            // Resolved lazily. An existing object named TwitchController is reused; otherwise the
            // Resources prefab of that name is instantiated and kept across scene loads.
            if (_Instance == null)
            {
                GameObject TwitchControllerGO = GameObject.Find("TwitchController");
                if (!TwitchControllerGO)
                {
                    TwitchControllerGO = Instantiate(Resources.Load("TwitchController"), Vector3.zero,
                        Quaternion.identity) as GameObject;
                    TwitchControllerGO.name = "TwitchController";
                    DontDestroyOnLoad(TwitchControllerGO);
                }
                if (TwitchControllerGO)
                {
                    _Instance = TwitchControllerGO.GetComponent<TwitchController>();
                }
                DontDestroyOnLoad(_Instance);
            }
            return _Instance;
        }
    }
    #endregion SINGLETON

    public TwitchMutliMode MutliMode = TwitchMutliMode.NONE;

    private bool VotingEnabled;
    private float VotingTimer;
    private int VotingForPlayerIndex;
    private int PlayerOneVotesCount;
    private int PlayerTwoVotesCount;
    /// <summary>
    /// Maps a chat user name to the player index they voted for. It enforces one vote per user and
    /// is cleared when each vote starts.
    /// </summary>
    public Dictionary<string, int> CurrentVotings = new Dictionary<string, int>();

    public void JoinChannel()
    {
        Debug.LogError("Twitch.Join Channel: " + GameState.Instance.Data.TwitchChannel);
        Debug.LogError("Twitch.Join Login: " + GameState.Instance.Data.TwitchLogin);

        TwitchChatClient.singleton.AddChatListener(OnChatMessage);

        // Login and OAuth values are read from saved GameState data and set on the client before
        // the channel is joined.
        TwitchChatClient.singleton.userName = GameState.Instance.Data.TwitchLogin;
        TwitchChatClient.singleton.oAuthPassword = GameState.Instance.Data.TwitchOAuth;

        TwitchChatClient.singleton.JoinChannel(GameState.Instance.Data.TwitchChannel);

        TwitchChatClient.singleton.AddServerListener(OnServerMessage);
        TwitchChatClient.singleton.AddChannelJoinedListener(OnChannelJoinedMessage);
    }

    public void LeaveChannel()
    {
        // Cleanup posts a farewell, leaves the channel, removes the three listeners JoinChannel
        // added and disconnects. Afterwards the Twitch flag and icon are turned off.
        Cleanup();
        OnLeftOrDisconnected();
    }

    private void Chat()
    {
        TwitchChatClient.singleton.SendMessage("SomeChannelName", "Kappa Message sent by Twitch Chatter! Kappa");
    }

    private void Whisper()
    {
        TwitchChatClient.singleton.SendWhisper("SomeUserName", "PogChamp Sending a whisper through Twitch Chatter! PogChamp");
    }

    private void Cleanup()
    {
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, "Leaving the channel, sir!");
        TwitchChatClient.singleton.LeaveChannel(GameState.Instance.Data.TwitchChannel);

        TwitchChatClient.singleton.RemoveChatListener(OnChatMessage);
        TwitchChatClient.singleton.RemoveServerListener(OnServerMessage);
        TwitchChatClient.singleton.RemoveChannelJoinedListener(OnChannelJoinedMessage);

        TwitchChatClient.singleton.Disconnect();
    }

    public void OnChatMessage(ref TwitchChatMessage msg)
    {
        // Chat outside an open vote is dropped without parsing.
        if (!VotingEnabled)
        {
            return;
        }
        Debug.LogError("OnChatMessage: " + msg.chatMessagePlainText);

        // Words are split on single spaces. "#1" and "#2" count, while "#3" or "#x" do not. Once a
        // user's first valid vote is recorded, later words and messages from that user fail the
        // ContainsKey check.
        string[] words = msg.chatMessagePlainText.Split(' ');

        for (int i = 0; i < words.Length; i++)
        {
            int votedPlayerIndex = 0;
            if (words[i].Length > 0 &&
                words[i][0] == '#' &&
                !CurrentVotings.ContainsKey(msg.userName) &&
                int.TryParse(words[i].Substring(1), out votedPlayerIndex))
            {
                if (votedPlayerIndex == 1 ||
                    votedPlayerIndex == 2)
                {
                    OnTwitchLocalVote(msg.userName, votedPlayerIndex);
                }
            }
        }
    }

    private void OnTwitchLocalVote(string userName, int playerIndex)
    {
        // The vote is recorded locally first. Then, in MASTER or SLAVE mode, the same vote goes to
        // the other clients, whose OnTwitchVote ignores users already recorded.
        OnTwitchVote(userName, playerIndex);

        if (MutliMode != TwitchMutliMode.NONE)
        {
            SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVote", PhotonTargets.Others, userName, playerIndex);
        }
    }

    /// <summary>
    /// Called directly by twitch code (OnChatMessage), or by RPC when a slave receives a vote from the master
    /// </summary>
    public void OnTwitchVote(string userName, int playerIndex)
    {
        Debug.LogError("Voting received! Username[" + userName + "] for player[" + playerIndex + "]");

        //! Prevent double vote
        if (CurrentVotings.ContainsKey(userName))
        {
            return;
        }

        CurrentVotings.Add(userName, playerIndex);

        // Index 1 goes to the left panel and player one's count. Any other value is counted for
        // the right side and player two.
        if (playerIndex == 1)
        {
            VotePanel.Instance.AddEntryLeft(userName, playerIndex);
        }
        else
        {
            VotePanel.Instance.AddEntryRight(userName, playerIndex);
        }

        if (playerIndex == 1)
        {
            PlayerOneVotesCount++;
        }
        else
        {
            PlayerTwoVotesCount++;
        }
    }

    public void OnWhisper(ref TwitchChatMessage msg)
    {
    }

    public void OnServerMessage(ref TwitchServerMessage msg)
    {
        Debug.LogError("Twitch.OnServerMessage: " + msg.rawText);
        // Each of the three error types is reported to TwitchPanel, when one exists, with its own
        // text. Other message types are only logged.
        if (msg.type == TwitchServerMessage.TwitchServerMessageType.ConnectionError)
        {
            Debug.LogError("Twitch.OnServerMessage: ConnectionError");
            if (TwitchPanel.Instance != null)
            {
                TwitchPanel.Instance.OnConnectionError("Connection Error");
            }
        }
        if (msg.type == TwitchServerMessage.TwitchServerMessageType.InvalidOAuthTokenError)
        {
            Debug.LogError("Twitch.OnServerMessage: InvalidOAuthTokenError");
            if (TwitchPanel.Instance != null)
            {
                TwitchPanel.Instance.OnConnectionError("Invalid OAuth Token");
            }
        }
        if (msg.type == TwitchServerMessage.TwitchServerMessageType.ImproperlyFormattedCredentialsError)
        {
            Debug.LogError("Twitch.OnServerMessage: ImproperlyFormattedCredentialsError");
            if (TwitchPanel.Instance != null)
            {
                TwitchPanel.Instance.OnConnectionError("Improperly Formatted Credentials");
            }
        }
    }

    public void OnChannelJoinedMessage(string channelName)
    {
        Debug.LogError("Twitch.OnChannelJoinedMessage: " + channelName);
        // Posts a localized greeting, updates the panel, turns on TwitchEnabled and shows the
        // icon. Voting stays closed until StartVoting opens it.
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_CHANNEL_JOINED"));
        TwitchPanel.Instance.OnJoined();
        GameSettings.Instance.TwitchEnabled = true;

        VotingEnabled = false;
        TwitchIconCanvas.Instance.Show();
    }

    public void StartVoting()
    {
        // A SLAVE client does nothing here; it is driven by the master's OnTwitchVotingStart RPC.
        if (MutliMode == TwitchMutliMode.NONE || MutliMode == TwitchMutliMode.MASTER)
        {
            DoStartVoting();

            if (MutliMode == TwitchMutliMode.MASTER)
            {
                SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVotingStart", PhotonTargets.Others);
            }
        }
    }

    public void DoStartVoting()
    {
        // Resets all per-vote state, so earlier voters may vote again and the timer restarts from
        // zero.
        CurrentVotings.Clear();
        VotingTimer = 0;
        VotingEnabled = true;
        PlayerOneVotesCount = 0;
        PlayerTwoVotesCount = 0;

        VotePanel.Instance.Clear();
        VotePanel.Instance.Show();

        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_INSTRUCTION"));
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_VOTING_STARTED"));
    }

    public void OnVotingFinished()
    {
        // Closing voting first stops Update from calling this again on later frames and makes
        // further chat votes ignored.
        VotingEnabled = false;

        // Only NONE or MASTER computes scores. A master then sends the same pair to the other
        // clients, so all of them apply identical results.
        if (MutliMode == TwitchMutliMode.NONE || MutliMode == TwitchMutliMode.MASTER)
        {
            int scoreOne;
            int scoreTwo;
            CalculateScore(out scoreOne, out scoreTwo);

            OnVotingFinished(scoreOne, scoreTwo);

            if (MutliMode == TwitchMutliMode.MASTER)
            {
                SceneController.Instance.NetControllerPhotonView.RPC("OnTwitchVotingFinished", PhotonTargets.Others, scoreOne, scoreTwo);
            }
        }
    }

    public void OnVotingFinished(int scoreOne, int scoreTwo)
    {
        Debug.LogError("OnVotingFinished");
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, I2.Loc.ScriptLocalization.Get("Twitch/CHAT_VOTING_FINISHED"));
        VotePanel.Instance.AddNotification(I2.Loc.ScriptLocalization.Get("Twitch/TABLE_VOTING_FINISHED"));

        // The finished notice stays on the panel for two seconds before it hides and the scores
        // are applied.
        LeanTween.delayedCall(2, () =>
            {
                VotePanel.Instance.Hide();
                GameBaseController.Instance.OnTwitchVotingFinished(scoreOne, scoreTwo);
            });
    }

    private void CalculateScore(out int scoreOne, out int scoreTwo)
    {
        // Example: with base score 100, 3 votes for one and 1 for two give 75 and 25, and no votes
        // give 50 each. The casts truncate, so 1 vote to 2 gives 33 and 66.
        int totalVotes = PlayerOneVotesCount + PlayerTwoVotesCount;
        if (totalVotes > 0)
        {
            scoreOne = (int)(GameSettings.Instance.TwitchBaseScore * ((float)PlayerOneVotesCount / totalVotes));
            scoreTwo = (int)(GameSettings.Instance.TwitchBaseScore * ((float)PlayerTwoVotesCount / totalVotes));
        }
        else
        {
            scoreOne = (int)(GameSettings.Instance.TwitchBaseScore / 2f);
            scoreTwo = (int)(GameSettings.Instance.TwitchBaseScore / 2f);
        }
    }

    public void OnLeftOrDisconnected()
    {
        GameSettings.Instance.TwitchEnabled = false;
        TwitchIconCanvas.Instance.Hide();
    }

    // Update is called once per frame
    void Update()
    {
        if (VotingEnabled)
        {
            VotingTimer += Time.deltaTime;
            // TwitchDelay is measured in seconds, since deltaTime accumulates seconds.
            if (VotingTimer >= GameState.Instance.Data.TwitchDelay)
            {
                OnVotingFinished();
            }
        }
    }

    public void SendChatMessage(string message)
    {
        TwitchChatClient.singleton.SendMessage(GameState.Instance.Data.TwitchChannel, message);
    }

    public void OnPrepareGame()
    {
        // In multiplayer, a controller with no mode becomes MASTER. A mode already set, such as
        // SLAVE from OnRemoteTwitch, is kept.
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            if (MutliMode == TwitchMutliMode.NONE)
            {
                MutliMode = TwitchMutliMode.MASTER;
            }
        }
    }

    public void OnSceneCleanUp()
    {
        // Clears the remote flag and role so the next game starts with no multiplayer Twitch mode.
        GameSettings.Instance.RemoteTwitch = false;
        MutliMode = TwitchMutliMode.NONE;
    }

    public void OnRemoteTwitch()
    {
        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            GameSettings.Instance.RemoteTwitch = true;

            // After a remote Twitch is announced, only the Photon master client with Twitch
            // enabled runs votes. Every other client becomes SLAVE.
            if (GameSettings.Instance.TwitchEnabled)
            {
                MutliMode = PhotonNetwork.isMasterClient ? TwitchMutliMode.MASTER : TwitchMutliMode.SLAVE;
            }
            else
            {
                MutliMode = TwitchMutliMode.SLAVE;
            }
        }
        else
        {
            Debug.LogWarning("OnRemoteTwitch received while not playing multiplayer mode");
        }
    }
}
