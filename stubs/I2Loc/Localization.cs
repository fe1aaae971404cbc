// Stand-in for the I2 Localization plug-in (namespace I2.Loc), written from the game's calls.
// No language source is shipped, so a term localizes to itself.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string Term)
		{
			return Term;
		}
	}

	/// <summary>Puts its term's text into the Text on its GameObject.</summary>
	public class Localize : MonoBehaviour
	{
		public string Term;

		void OnEnable()
		{
			if (!string.IsNullOrEmpty(Term))
			{
				Apply();
			}
		}

		public void SetTerm(string primary, string secondary = null)
		{
			Term = primary;
			Apply();
		}

		private void Apply()
		{
			Text text = GetComponent<Text>();
			if (text != null)
			{
				text.text = ScriptLocalization.Get(Term);
			}
		}
	}
}
