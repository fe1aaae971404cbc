/*
 * CloudOnce's generated cloud variables of the project: the game's progress, saved to the cloud as
 * one string (GameState writes it before Cloud.Storage.Save and reads it back on new cloud values).
 */
namespace Trollpants.CloudOnce
{
	using Trollpants.CloudOnce.CloudData;

	public static class CloudVariables
	{
		private static readonly PersistentString s_progress = new PersistentString("progress", PersistenceType.Latest, string.Empty);

		public static string progress
		{
			get {
				return s_progress.Value;
			}
			set {
				s_progress.Value = value;
			}
		}
	}
}
