// Stand-in for Steamworks.NET's SteamManager component, written from the game's calls
// (SteamManager.Initialized, the component's enabled flag on the GameState prefab).
// Steam counts as running once the component has woken on a desktop platform (on a phone there is
// no Steam client, so SteamAPI.Init would fail); each frame it pumps the Steam client:
// replies to the calls made so far arrive and their CallResult handlers run on the main thread.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;

	public static bool Initialized
	{
		get { return s_instance != null; }
	}

	private void Awake()
	{
		if (s_instance == null && !Application.isMobilePlatform)
			s_instance = this;
	}

	private void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	private void Update()
	{
		if (s_instance != this)
			return;
		SteamAPI.ReceiveReplies();
		SteamAPI.RunCallbacks();
	}
}
