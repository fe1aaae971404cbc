/*
 * Groups achievement and leaderboard identifiers as static read-only properties in two nested
 * classes. Callers reach each one by name, for example CloudIDs.AchievementIDs.CLASSIC. Every
 * getter is a literal return with no setter or backing field.
 */
namespace Trollpants.CloudOnce
{
	public static class CloudIDs
	{
		public static class AchievementIDs
		{
			/// <summary>
			/// Each achievement getter returns string.Empty on every read.
			/// </summary>
			public static string ITS_ELEMENTARY { get { return string.Empty; } }
			public static string FAMILY_MATTERS { get { return string.Empty; } }
			public static string WHAT_ARE_YOU_DOING_IN_ENGLAND { get { return string.Empty; } }
			public static string DIRTY_HUNGARIAN_PHRASEBOOK { get { return string.Empty; } }
			public static string THE_B_WORD { get { return string.Empty; } }
			public static string HOW_DO_YOU_DO_FELLOW_KIDS { get { return string.Empty; } }
			public static string CLASSIC { get { return string.Empty; } }
			public static string NO_YOU_ARE { get { return string.Empty; } }
			public static string SAY_NO_MORE { get { return string.Empty; } }
			public static string SPARKING_CONTROVERSY { get { return string.Empty; } }
			public static string I_KNOW_INSULTS { get { return string.Empty; } }
			public static string MIC_DROP { get { return string.Empty; } }
			public static string LEARN_THE_MEANING_OF_LIFE { get { return string.Empty; } }
			public static string HIGH_FIVE { get { return string.Empty; } }
			public static string DONT_TELL_A_SOUL { get { return string.Empty; } }
			public static string MMMMONSTER_INSULT { get { return string.Empty; } }
			public static string THE_NUMBER_OF_THE_BEAST { get { return string.Empty; } }
			public static string IT_GETS_BORING_AFTER_AN_HOUR { get { return string.Empty; } }
		}
		
		public static class LeaderboardIDs
		{
			/// <summary>
			/// Shares its name with the leaderboard that OSSteamController looks up, and also
			/// returns string.Empty.
			/// </summary>
			public static string MultiplayerScores { get { return string.Empty; } }
		}
	}
}
