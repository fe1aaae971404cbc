/*
 * CloudOnce's generated leaderboards of the project: the online wins board that GameState submits
 * the multiplayer high score to and reads the player's rank from.
 */
namespace Trollpants.CloudOnce
{
	/// <summary>
	/// Actual, concrete wrapper methods for all leaderboards of the project.
	/// </summary>
	public static class Leaderboards
	{
		private static readonly Trollpants.CloudOnce.Internal.UnifiedLeaderboard s_multiplayerScores = new Trollpants.CloudOnce.Internal.UnifiedLeaderboard("MultiplayerScores", "MultiplayerScores");

		public static Trollpants.CloudOnce.Internal.UnifiedLeaderboard MultiplayerScores
		{
			get {
				return s_multiplayerScores;
			}
		}
	}
}
