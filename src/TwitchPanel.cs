/*
 * Settings panel for connecting to a Twitch channel, moving between idle, joining and joined
 * states. Start fills the inputs from GameState. ToggleJoin advances or cancels the state and
 * starts a join through TwitchController. OnJoined and OnConnectionError are the callbacks that
 * finish or report the attempt. Refresh locks the inputs and relabels the button to match the
 * state, and the main menu buttons stay disabled while a join is pending.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TwitchPanel : MonoBehaviour {
    public static TwitchPanel Instance;

    public TwitchSlider DelaySlider;
    public TwitchInput Channel;
    public TwitchInput Login;
    public TwitchInput OAuth;
    public Text EnableButtonText;
    public Text Message;

    public bool Joined = false;

    /// <summary>
    /// True between requesting a join and OnJoined; together with Joined it encodes the three
    /// states.
    /// </summary>
    private bool TryingToJoin = false;

    void Awake()
    {
        Instance = this;
    }

	void Start ()
    {
        Channel.text = GameState.Instance.Data.TwitchChannel;
        Login.text = GameState.Instance.Data.TwitchLogin;
        OAuth.text = GameState.Instance.Data.TwitchOAuth;

        // The slider holds a 0 to 1 fraction, so the stored delay is divided by
        // TwitchSlider.MaxValue.
        DelaySlider.Slider.value = (float)GameState.Instance.Data.TwitchDelay / (float)TwitchSlider.MaxValue;

        Joined = GameSettings.Instance.TwitchEnabled;
        TryingToJoin = false;

        Refresh();
	}

    public void ToggleJoin()
    {
        if(Joined)
        {
            TwitchController.Instance.LeaveChannel();
            Joined = false;
            TryingToJoin = false;

            Message.text = ScriptLocalization.Get("Twitch/SETTINGS_CHANNEL_LEFT");
        }
        else if(TryingToJoin)
        {
            TwitchController.Instance.LeaveChannel();
            Joined = false;
            TryingToJoin = false;

            Message.text = string.Empty;
        }
        else
        {
            TryingToJoin = true;

            Message.text = ScriptLocalization.Get("Twitch/SETTINGS_JOINING CHANNEL");
        }

        Refresh();

        if(TryingToJoin)
        {
            // The typed channel, login, OAuth and delay are written to GameState before
            // JoinChannel is called.
            Save();

            TwitchController.Instance.JoinChannel();
        }

        ((MainMenuButtonPanel)VerticalButtonPanel.Instance).EnableButtons(!TryingToJoin);
    }

    private void Refresh()
    {
        Channel.interactable = !Joined && !TryingToJoin;
        Login.interactable = !Joined && !TryingToJoin;
        OAuth.interactable = !Joined && !TryingToJoin;

        EnableButtonText.text = Joined || TryingToJoin ? ScriptLocalization.Get("Twitch/SETTINGS_LEAVE_CHANNEL") : ScriptLocalization.Get("Twitch/SETTINGS_JOIN_CHANNEL");
    }

    public void Save()
    {
        GameState.Instance.Data.TwitchChannel = Channel.text;
        GameState.Instance.Data.TwitchLogin = Login.text;
        GameState.Instance.Data.TwitchOAuth = OAuth.text;
        GameState.Instance.Data.TwitchDelay = DelaySlider.DelayValue;
    }

    public void OnJoined()
    {
        TryingToJoin = false;
        Joined = true;

        Message.text = ScriptLocalization.Get("Twitch/SETTINGS_CHANNEL_JOINED");
        EnableButtonText.text = ScriptLocalization.Get("Twitch/SETTINGS_LEAVE_CHANNEL");

        ((MainMenuButtonPanel)VerticalButtonPanel.Instance).EnableButtons(true);
    }

    public void OnTimeout()
    {

    }

    /// <summary>
    /// Only shows the message; the panel stays in the joining state until the user toggles to
    /// cancel.
    /// </summary>
    public void OnConnectionError(string msg)
    {
        Message.text = msg;
    }
}
