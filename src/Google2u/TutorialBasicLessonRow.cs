/*
 * Holds one lesson step of thirteen columns built from raw strings. The constructor trims text
 * columns and splits pipe-delimited columns into lists of trimmed entries. It parses three flags
 * and one integer, logging a Unity error when a value fails to parse. The index accessor, the
 * column-name accessor and ToString turn the values back into strings, joining lists with "|"
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{
	[Serializable]
	public class TutorialBasicLessonRow : IGoogle2uRow
	{
		public string _Type;
		public string _Commentary;
		/// <summary>
		/// List fields start as empty lists so the constructor can Add to them directly; a column
		/// with no entries leaves its list empty.
		/// </summary>
		public List<string> _Commentary_VO_ID = new List<string>();
		public string _Choice;
		public List<string> _Atom = new List<string>();
		public List<string> _Cloud = new List<string>();
		public List<string> _HandLeft = new List<string>();
		public List<string> _HandRight = new List<string>();
		/// <summary>
		/// When parsing fails, Boolean.TryParse writes false through the out argument, so a bad
		/// cell reads as false rather than keeping an earlier value.
		/// </summary>
		public bool _EnableHand;
		public bool _EnableTea;
		public bool _EnableFinish;
		/// <summary>
		/// When parsing fails, int.TryParse writes 0 through the out argument.
		/// </summary>
		public int _PlayerToStartIndex;
		public string _AIStrategy;
		//IGoogle2uRow START
		public int Length
		{
			get
			{
				// Must equal the number of cases (0 to 12) in GetStringDataByIndex so callers
				// iterating by index reach every column.
				return 13;
			}
		}

		public string this[int i]
		{
			get{
				return GetStringDataByIndex(i);
			}
		}
		/// <summary>
		/// The index order follows the field declaration order, and any index outside 0 to 12 falls
		/// through to an empty string. For example, index 4 with _Atom holding "a" and "b" returns
		/// "a|b".
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string stringData = string.Empty;
			switch(index)
			{
			case 0:
				stringData = _Type.ToString();
				break;
			case 1:
				stringData = _Commentary.ToString();
				break;
			case 2:
				// Joining an empty list yields an empty string, the same as for an unknown index.
				stringData = string.Join("|", _Commentary_VO_ID);
				break;
			case 3:
				stringData = _Choice.ToString();
				break;
			case 4:
				stringData = string.Join("|", _Atom);
				break;
			case 5:
				stringData = string.Join("|", _Cloud);
				break;
			case 6:
				stringData = string.Join("|", _HandLeft);
				break;
			case 7:
				stringData = string.Join("|", _HandRight);
				break;
			case 8:
				stringData = _EnableHand.ToString();
				break;
			case 9:
				stringData = _EnableTea.ToString();
				break;
			case 10:
				stringData = _EnableFinish.ToString();
				break;
			case 11:
				stringData = _PlayerToStartIndex.ToString();
				break;
			case 12:
				stringData = _AIStrategy.ToString();
				break;

			}
			return stringData;
		}
		/// <summary>
		/// Matches the field names without their leading underscore, case-sensitively. An
		/// unrecognised name returns an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string stringData = string.Empty;
			switch(colID)
			{
			case "Type":
				stringData = _Type.ToString();
				break;
			case "Commentary":
				stringData = _Commentary.ToString();
				break;
			case "Commentary_VO_ID":
				stringData = string.Join("|", _Commentary_VO_ID);
				break;
			case "Choice":
				stringData = _Choice.ToString();
				break;
			case "Atom":
				stringData = string.Join("|", _Atom);
				break;
			case "Cloud":
				stringData = string.Join("|", _Cloud);
				break;
			case "HandLeft":
				stringData = string.Join("|", _HandLeft);
				break;
			case "HandRight":
				stringData = string.Join("|", _HandRight);
				break;
			case "EnableHand":
				stringData = _EnableHand.ToString();
				break;
			case "EnableTea":
				stringData = _EnableTea.ToString();
				break;
			case "EnableFinish":
				stringData = _EnableFinish.ToString();
				break;
			case "PlayerToStartIndex":
				stringData = _PlayerToStartIndex.ToString();
				break;
			case "AIStrategy":
				stringData = _AIStrategy.ToString();
				break;

			}
			return stringData;
		}
		/// <summary>
		/// Builds "{Type : x} {Commentary : y} ..." for all thirteen columns, leaving a trailing
		/// space after the last brace.
		/// </summary>
		public override string ToString()
		{
			string tos = string.Empty;
			tos += "{Type : " + _Type.ToString() + "} ";
			tos += "{Commentary : " + _Commentary.ToString() + "} ";
			tos += "{Commentary_VO_ID : " + string.Join("|", _Commentary_VO_ID) + "} ";
			tos += "{Choice : " + _Choice.ToString() + "} ";
			tos += "{Atom : " + string.Join("|", _Atom) + "} ";
			tos += "{Cloud : " + string.Join("|", _Cloud) + "} ";
			tos += "{HandLeft : " + string.Join("|", _HandLeft) + "} ";
			tos += "{HandRight : " + string.Join("|", _HandRight) + "} ";
			tos += "{EnableHand : " + _EnableHand.ToString() + "} ";
			tos += "{EnableTea : " + _EnableTea.ToString() + "} ";
			tos += "{EnableFinish : " + _EnableFinish.ToString() + "} ";
			tos += "{PlayerToStartIndex : " + _PlayerToStartIndex.ToString() + "} ";
			tos += "{AIStrategy : " + _AIStrategy.ToString() + "} ";
			return tos;
		}
		static Dictionary<string,int> columLookup;
		// IGoogle2uRow END
		
		public TutorialBasicLessonRow(string __ID,
									string __Type
									, string __Commentary
									, string __Commentary_VO_ID
									, string __Choice
									, string __Atom
									, string __Cloud
									, string __HandLeft
									, string __HandRight
									, string __EnableHand
									, string __EnableTea
									, string __EnableFinish
									, string __PlayerToStartIndex
									, string __AIStrategy
									)
		{
			// Each string argument must be non-null, because Trim, Split and the parse calls are
			// applied directly to it.
			_Type = __Type.Trim ();
			_Commentary = __Commentary.Trim ();
			// RemoveEmptyEntries drops only zero-length pieces, so whitespace-only pieces survive
			// and become empty strings after Trim. For example, " a | |b " splits into " a ", " "
			// and "b ", which are stored as "a", "" and "b".
			string[] _Commentary_VO_IDSplit = __Commentary_VO_ID.Split (System.Convert.ToChar ("|"),StringSplitOptions.RemoveEmptyEntries);
			for(var i = 0; i < _Commentary_VO_IDSplit.Length; i ++ ){
				_Commentary_VO_ID.Add (_Commentary_VO_IDSplit [i].Trim ());
			}
			_Choice = __Choice.Trim ();
			string[] _AtomSplit = __Atom.Split (System.Convert.ToChar ("|"),StringSplitOptions.RemoveEmptyEntries);
			for(var i = 0; i < _AtomSplit.Length; i ++ ){
				_Atom.Add (_AtomSplit [i].Trim ());
			}
			string[] _CloudSplit = __Cloud.Split (System.Convert.ToChar ("|"),StringSplitOptions.RemoveEmptyEntries);
			for(var i = 0; i < _CloudSplit.Length; i ++ ){
				_Cloud.Add (_CloudSplit [i].Trim ());
			}
			string[] _HandLeftSplit = __HandLeft.Split (System.Convert.ToChar ("|"),StringSplitOptions.RemoveEmptyEntries);
			for(var i = 0; i < _HandLeftSplit.Length; i ++ ){
				_HandLeft.Add (_HandLeftSplit [i].Trim ());
			}
			string[] _HandRightSplit = __HandRight.Split (System.Convert.ToChar ("|"),StringSplitOptions.RemoveEmptyEntries);
			for(var i = 0; i < _HandRightSplit.Length; i ++ ){
				_HandRight.Add (_HandRightSplit [i].Trim ());
			}
			// Boolean.TryParse accepts "true" or "false" in any letter case, with surrounding
			// whitespace. Any other text logs an error, but construction still finishes.
			if (Boolean.TryParse (__EnableHand, out _EnableHand)) {
			} else {
				Debug.LogError ("Failed To Convert _EnableHand string: " + __EnableHand + " to bool");
				}
			if (Boolean.TryParse (__EnableTea, out _EnableTea)) {
			} else {
				Debug.LogError ("Failed To Convert _EnableTea string: " + __EnableTea + " to bool");
				}
			if (Boolean.TryParse (__EnableFinish, out _EnableFinish)) {
			} else {
				Debug.LogError ("Failed To Convert _EnableFinish string: " + __EnableFinish + " to bool");
				}
			// NumberStyles.Any with the invariant culture accepts thousands separators and a zero
			// fraction. For example, "1,000" gives 1000 and "2.0" gives 2, while "2.5" fails and
			// leaves 0.
			if (int.TryParse (__PlayerToStartIndex, NumberStyles.Any, CultureInfo.InvariantCulture, out _PlayerToStartIndex)) {
			} else {
				Debug.LogError ("Failed To Convert _PlayerToStartIndex string: " + __PlayerToStartIndex + " to int");
				}
			_AIStrategy = __AIStrategy.Trim ();
		}

	}
}
