// The prefabs that the scripts load by path with Resources.Load, built in code.
using UnityEngine;

static class Prefabs
{
	[Prefab("GameSettings")]
	static GameObject GameSettings()
	{
		GameSettings s = Kit.Add<GameSettings>("/GameSettings");
		s.ShakeCurve = Kit.Curve();
		return s.gameObject;
	}

	[Prefab("GameState")]
	static GameObject GameState()
	{
		GameObject g = Kit.Obj("/GameState", typeof(SteamManager), typeof(Trollpants.CloudOnce.QuickStart.InitializeCloudOnce), typeof(GameState));
		return g;
	}
}
