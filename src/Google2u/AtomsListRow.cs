/*
 * Turns one exported table row of raw strings into typed fields for a text building block, then
 * lets callers read them back as strings. The constructor trims every text column, splits the tag
 * column into a list and parses the two numeric columns. A parse failure is logged and
 * construction continues. Afterwards the row is read through the index accessor or by column name,
 * with eleven columns in the same fixed order on both paths.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Serializable, so Unity can store and show these public fields like any other serialized
	/// data.
	/// </summary>
	[System.Serializable]
	public class AtomsListRow : IGoogle2uRow
	{
	//=Members=============================================================================
		public string _Text;
		public string _TextPlural;
		public string _Type;
		public string _Group;
		public string _ComboDesc;
		/// <summary>
		/// Created inline so the constructor can simply append to it; the list is never null after
		/// construction.
		/// </summary>
		public List<string> _Tags = new List<string>();
		/// <summary>
		/// Stays 0, the int default, when its column fails to parse; _Count behaves the same way.
		/// </summary>
		public int _FinisherValue;
		public string _FinisherAlternative;
		public string _SceneRestricted;
		public string _GentlemanRestricted;
		public int _Count;

		/// <summary>
		/// Every string argument must be non-null, because each one is trimmed, split or logged. A
		/// null text column throws a NullReferenceException.
		/// </summary>
		public AtomsListRow(string __ID,string __Text,string __TextPlural,string __Type,string __Group,string __ComboDesc,string __Tags,string __FinisherValue,string __FinisherAlternative,string __SceneRestricted,string __GentlemanRestricted,string __Count)
		{
			_Text = __Text.Trim();
			_TextPlural = __TextPlural.Trim();
			_Type = __Type.Trim();
			_Group = __Group.Trim();
			_ComboDesc = __ComboDesc.Trim();
			// Splits on "|" and drops zero-length pieces, then trims what is left: "a| b||c" gives
			// a, b and c. A piece made only of spaces survives the split and is kept as an empty
			// string.
			string[] _TagSplit = __Tags.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < _TagSplit.Length; i++)
			{
				_Tags.Add(_TagSplit[i].Trim());
			}
			int _FinisherValueTemp;
			// NumberStyles.Any with the invariant culture accepts padded or grouped input, so " 7
			// " gives 7 and "1,000" gives 1000.
			if(Int32.TryParse(__FinisherValue,System.Globalization.NumberStyles.Any,System.Globalization.CultureInfo.InvariantCulture,out _FinisherValueTemp))
			{
				_FinisherValue = _FinisherValueTemp;
			}
			else
			{
				// Logs the raw text and leaves the field at 0, so one bad cell does not stop the
				// row from loading.
				Debug.LogError("Failed To Convert _FinisherValue string: "+__FinisherValue+" to int");
			}
			_FinisherAlternative = __FinisherAlternative.Trim();
			_SceneRestricted = __SceneRestricted.Trim();
			_GentlemanRestricted = __GentlemanRestricted.Trim();
			int _CountTemp;
			if(Int32.TryParse(__Count,System.Globalization.NumberStyles.Any,System.Globalization.CultureInfo.InvariantCulture,out _CountTemp))
			{
				_Count = _CountTemp;
			}
			else
			{
				Debug.LogError("Failed To Convert _Count string: "+__Count+" to int");
			}
		}
		
		/// <summary>
		/// Must stay equal to the number of cases in GetStringDataByIndex, which are 0 to 10.
		/// </summary>
		public int Length
		{ 
			get 
			{ 
				return 11; 
			} 
		}
		
		public string this[int i] 
		{
			get 
			{ 
				return GetStringDataByIndex(i); 
			}
		}

		public string GetStringDataByIndex(int index)
		{
			string _Result = string.Empty;
			// An index outside 0 to 10 matches no case and returns an empty string rather than
			// throwing.
			switch (index)
			{
			case 0: 
				_Result = _Text.ToString();
				break;
			case 1: 
				_Result = _TextPlural.ToString();
				break;
			case 2: 
				_Result = _Type.ToString();
				break;
			case 3: 
				_Result = _Group.ToString();
				break;
			case 4: 
				_Result = _ComboDesc.ToString();
				break;
			case 5: 
				_Result = string.Join("|", _Tags);
				break;
			case 6: 
				_Result = _FinisherValue.ToString();
				break;
			case 7: 
				_Result = _FinisherAlternative.ToString();
				break;
			case 8: 
				_Result = _SceneRestricted.ToString();
				break;
			case 9: 
				_Result = _GentlemanRestricted.ToString();
				break;
			case 10: 
				_Result = _Count.ToString();
				break;
			}
			return _Result;
		}

		public string GetStringData(string colID)
		{
			string _Result = string.Empty;
			// Names must match exactly, including case, so "text" matches nothing; an unknown name
			// returns an empty string.
			switch (colID)
			{
			case "Text":
				_Result = _Text.ToString();
				break;
			case "TextPlural":
				_Result = _TextPlural.ToString();
				break;
			case "Type":
				_Result = _Type.ToString();
				break;
			case "Group":
				_Result = _Group.ToString();
				break;
			case "ComboDesc":
				_Result = _ComboDesc.ToString();
				break;
			case "Tags":
				_Result = string.Join("|", _Tags);
				break;
			case "FinisherValue":
				_Result = _FinisherValue.ToString();
				break;
			case "FinisherAlternative":
				_Result = _FinisherAlternative.ToString();
				break;
			case "SceneRestricted":
				_Result = _SceneRestricted.ToString();
				break;
			case "GentlemanRestricted":
				_Result = _GentlemanRestricted.ToString();
				break;
			case "Count":
				_Result = _Count.ToString();
				break;
			}
			return _Result;
		}

		public override string ToString()
		{
			// Builds one "{Name : value} " group per column in index order, so the result ends
			// with a trailing space.
			string _Result = string.Empty;
			_Result = _Result + "{Text : "+_Text.ToString()+"} ";
			_Result = _Result + "{TextPlural : "+_TextPlural.ToString()+"} ";
			_Result = _Result + "{Type : "+_Type.ToString()+"} ";
			_Result = _Result + "{Group : "+_Group.ToString()+"} ";
			_Result = _Result + "{ComboDesc : "+_ComboDesc.ToString()+"} ";
			_Result = _Result + "{Tags : "+string.Join("|", _Tags)+"} ";
			_Result = _Result + "{FinisherValue : "+_FinisherValue.ToString()+"} ";
			_Result = _Result + "{FinisherAlternative : "+_FinisherAlternative.ToString()+"} ";
			_Result = _Result + "{SceneRestricted : "+_SceneRestricted.ToString()+"} ";
			_Result = _Result + "{GentlemanRestricted : "+_GentlemanRestricted.ToString()+"} ";
			_Result = _Result + "{Count : "+_Count.ToString()+"} ";
			return _Result;
		}
	}
}
