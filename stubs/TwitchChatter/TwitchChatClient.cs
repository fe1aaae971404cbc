// Stand-in for the Twitch Chatter plug-in's client (namespace TwitchChatter), written from the
// game's calls in TwitchController. It reaches no server: a join with a login and an "oauth:"
// token succeeds, malformed credentials raise the error server messages, and chat lines come from
// the host through TwitchChatClient.ReceiveChat. Listeners are raised on the client's next Update,
// as the plug-in raises them from its frame loop, so a listener added right after JoinChannel
// hears the answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TwitchChatter
{
	/// <summary>
	/// JoinChannel checks credentials at once but queues its answer in pending, which Update runs
	/// and clears; Disconnect empties that queue, so a queued join or notice is lost. Joined
	/// channels are kept lower-cased without '#' and gate SendMessage, SendWhisper and ReceiveChat.
	/// ReceiveChat calls chat listeners at once rather than on Update.
	/// </summary>
	public class TwitchChatMessage
	{
		public string userName;
		public string chatMessagePlainText;
	}

	public class TwitchServerMessage
	{
		public enum TwitchServerMessageType
		{
			ConnectionError,
			InvalidOAuthTokenError,
			ImproperlyFormattedCredentialsError,
		}

		public TwitchServerMessageType type;
		public string rawText;
	}

	public delegate void ChatMessageNotificationDelegate(ref TwitchChatMessage msg);
	public delegate void ServerMessageNotificationDelegate(ref TwitchServerMessage msg);
	public delegate void ChannelJoinedNotificationDelegate(string channelName);

	public class TwitchChatClient : MonoBehaviour
	{
		private static TwitchChatClient _singleton;

		public static TwitchChatClient singleton
		{
			get
			{
				if (_singleton == null)
				{
					GameObject go = new GameObject("TwitchChatClient");
					DontDestroyOnLoad(go);
					go.AddComponent<TwitchChatClient>();
				}
				return _singleton;
			}
		}

		public string userName;
		public string oAuthPassword;

		private ChatMessageNotificationDelegate chatListeners;
		private ServerMessageNotificationDelegate serverListeners;
		private ChannelJoinedNotificationDelegate channelJoinedListeners;
		private readonly HashSet<string> joinedChannels = new HashSet<string>();
		private readonly List<Action> pending = new List<Action>();

		void Awake()
		{
			_singleton = this;
		}

		void Update()
		{
			List<Action> due = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in due)
			{
				a();
			}
		}

		public void AddChatListener(ChatMessageNotificationDelegate listener) { chatListeners += listener; }
		public void RemoveChatListener(ChatMessageNotificationDelegate listener) { chatListeners -= listener; }
		public void AddServerListener(ServerMessageNotificationDelegate listener) { serverListeners += listener; }
		public void RemoveServerListener(ServerMessageNotificationDelegate listener) { serverListeners -= listener; }
		public void AddChannelJoinedListener(ChannelJoinedNotificationDelegate listener) { channelJoinedListeners += listener; }
		public void RemoveChannelJoinedListener(ChannelJoinedNotificationDelegate listener) { channelJoinedListeners -= listener; }

		public void JoinChannel(string channelName)
		{
			string login = userName ?? string.Empty;
			string oAuth = oAuthPassword ?? string.Empty;
			if (login.Trim().Length == 0 || !oAuth.StartsWith("oauth:"))
			{
				RaiseServerMessage(TwitchServerMessage.TwitchServerMessageType.ImproperlyFormattedCredentialsError, ":tmi.twitch.tv NOTICE * :Improperly formatted auth");
				return;
			}
			if (oAuth.Substring("oauth:".Length).Trim().Length == 0)
			{
				RaiseServerMessage(TwitchServerMessage.TwitchServerMessageType.InvalidOAuthTokenError, ":tmi.twitch.tv NOTICE * :Login authentication failed");
				return;
			}
			string channel = Normalize(channelName);
			if (channel.Length == 0)
			{
				Debug.LogWarning("TwitchChatClient: no channel name given, nothing joined");
				return;
			}
			pending.Add(() =>
			{
				joinedChannels.Add(channel);
				if (channelJoinedListeners != null)
				{
					channelJoinedListeners(channelName);
				}
			});
		}

		public void LeaveChannel(string channelName)
		{
			joinedChannels.Remove(Normalize(channelName));
		}

		public void Disconnect()
		{
			joinedChannels.Clear();
			pending.Clear();
		}

		public void SendMessage(string channelName, string message)
		{
			if (joinedChannels.Contains(Normalize(channelName)))
			{
				// Writes the line to standard output instead of sending it to Twitch.
				Console.WriteLine("twitch> " + message);
			}
		}

		public void SendWhisper(string user, string message)
		{
			if (joinedChannels.Count > 0)
			{
				Console.WriteLine("twitch whisper " + user + "> " + message);
			}
		}

		/// <summary>The host's hook: a chat line from USER in the joined channel. False when no channel is joined.</summary>
		public static bool ReceiveChat(string user, string text)
		{
			if (_singleton == null || _singleton.joinedChannels.Count == 0)
			{
				return false;
			}
			TwitchChatMessage msg = new TwitchChatMessage { userName = user, chatMessagePlainText = text };
			if (_singleton.chatListeners != null)
			{
				_singleton.chatListeners(ref msg);
			}
			return true;
		}

		private void RaiseServerMessage(TwitchServerMessage.TwitchServerMessageType type, string rawText)
		{
			pending.Add(() =>
			{
				TwitchServerMessage msg = new TwitchServerMessage { type = type, rawText = rawText };
				if (serverListeners != null)
				{
					serverListeners(ref msg);
				}
			});
		}

		private static string Normalize(string channelName)
		{
			return (channelName ?? string.Empty).Trim().TrimStart('#').ToLowerInvariant();
		}
	}
}
