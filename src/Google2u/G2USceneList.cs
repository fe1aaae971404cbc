/*
 * Holds the fixed table of scenes as typed rows and serves it through a single shared SceneList
 * instance. Each SceneListRow converts its cell strings in its constructor, trimming text and
 * parsing integers and bools. A failed conversion is logged, and that field keeps its default. The
 * rowIds enum values match the order in which rows are added, so they index Rows directly, and
 * rows can be read back as text by column index or by header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	/// <summary>
	/// One scene's data, marked for Unity serialization; its eight typed fields follow the column
	/// order used by GetStringDataByIndex.
	/// </summary>
	[Serializable]
	public class SceneListRow : IGoogle2uRow {
		[SerializeField]public string _Name;
		[SerializeField]public string _UnitySceneName;
		/// <summary>
		/// Parsed as an integer; the shipped values run from 0 to 4, and nothing here checks them
		/// against another table.
		/// </summary>
		[SerializeField]public int _PortraitIndex;
		/// <summary>
		/// Parsed as an integer with no range check; the shipped rows use only 0 or 1.
		/// </summary>
		[SerializeField]public int _GentelmanToStartIndex;
		[SerializeField]public string _Info;
		[SerializeField]public bool _Locked;
		[SerializeField]public bool _Hidden;
		[SerializeField]public int _ToUnlock;
		
		/// <summary>
		/// Converts each cell after the leading row key; a numeric or bool cell that fails to parse
		/// is logged, and its field keeps the default 0 or false.
		/// </summary>
		public SceneListRow (string __ID,
		                         string __Name,
		                         string __UnitySceneName,
		                         string __PortraitIndex,
		                         string __GentelmanToStartIndex,
		                         string __Info,
		                         string __Locked,
		                         string __Hidden,
		                         string __ToUnlock) {
            	_Name = __Name.Trim();
            	_UnitySceneName = __UnitySceneName.Trim();
            	int __int_PortraitIndex;
            	// The invariant culture with NumberStyles.Any accepts padding and a sign, so " 3 "
            	// parses to 3 on any device. A cell such as "3.5" fails because the value is not
            	// whole, and it is logged instead.
            	if(int.TryParse(__PortraitIndex, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_PortraitIndex)) {
            		_PortraitIndex = __int_PortraitIndex;
            	} else {
            		Debug.LogError("Failed To Convert _PortraitIndex string: " + __PortraitIndex + " to int");
            	}
            	int __int_GentelmanToStartIndex;
            	if(int.TryParse(__GentelmanToStartIndex, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_GentelmanToStartIndex)) {
            		_GentelmanToStartIndex = __int_GentelmanToStartIndex;
            	} else {
            		Debug.LogError("Failed To Convert _GentelmanToStartIndex string: " + __GentelmanToStartIndex + " to int");
            	}
            	_Info = __Info.Trim();
            	bool __bool_Locked;
            	if(bool.TryParse(__Locked, out __bool_Locked)) {
            		_Locked = __bool_Locked;
            	} else {
            		Debug.LogError("Failed To Convert _Locked string: " + __Locked + " to bool");
            	}
            	bool __bool_Hidden;
            	if(bool.TryParse(__Hidden, out __bool_Hidden)) {
            		_Hidden = __bool_Hidden;
            	} else {
            		Debug.LogError("Failed To Convert _Hidden string: " + __Hidden + " to bool");
            	}
            	int __int_ToUnlock;
            	if(int.TryParse(__ToUnlock, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_ToUnlock)) {
            		_ToUnlock = __int_ToUnlock;
            	} else {
            		Debug.LogError("Failed To Convert _ToUnlock string: " + __ToUnlock + " to int");
            	}
		}


        static Dictionary<string, int> _columnMap;
        /// <summary>
        /// Count of data columns, matching cases 0 to 7 in GetStringDataByIndex; the row key is not
        /// counted.
        /// </summary>
        public int Length {
            get { return 8; }
        }

        public string this[int i] {
            get { return GetStringDataByIndex(i); }
        }

        /// <summary>
        /// Maps a column position to its field's text; any index outside 0 to 7 returns an empty
        /// string.
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string retValue = string.Empty;
            switch (index)
            {
                case 0:
                    retValue = _Name.ToString();
                    break;
                case 1:
                    retValue = _UnitySceneName.ToString();
                    break;
                case 2:
                    retValue = _PortraitIndex.ToString();
                    break;
                case 3:
                    retValue = _GentelmanToStartIndex.ToString();
                    break;
                case 4:
                    retValue = _Info.ToString();
                    break;
                case 5:
                    retValue = _Locked.ToString();
                    break;
                case 6:
                    retValue = _Hidden.ToString();
                    break;
                case 7:
                    retValue = _ToUnlock.ToString();
                    break;
            }
            return retValue;
        }
		
        /// <summary>
        /// Header lookup is exact and case-sensitive; an unknown header gives an empty string.
        /// </summary>
        public string GetStringData (string colID) {
            string retValue = string.Empty;
			switch (colID) {
				case "Name":
					retValue = _Name.ToString ();
					break;
				case "UnitySceneName":
					retValue = _UnitySceneName.ToString ();
					break;
				case "PortraitIndex":
					retValue = _PortraitIndex.ToString ();
					break;
				case "GentelmanToStartIndex":
					retValue = _GentelmanToStartIndex.ToString ();
					break;
				case "Info":
					retValue = _Info.ToString ();
					break;
				case "Locked":
					retValue = _Locked.ToString ();
					break;
				case "Hidden":
					retValue = _Hidden.ToString ();
					break;
				case "ToUnlock":
					retValue = _ToUnlock.ToString ();
					break;
			}
			return retValue;
		}
		
        public override string ToString() {
            string retValue = string.Empty;
            retValue += "{Name : " + _Name.ToString () + "} ";
            retValue += "{UnitySceneName : " + _UnitySceneName.ToString () + "} ";
            retValue += "{PortraitIndex : " + _PortraitIndex.ToString () + "} ";
            retValue += "{GentelmanToStartIndex : " + _GentelmanToStartIndex.ToString () + "} ";
            retValue += "{Info : " + _Info.ToString () + "} ";
            retValue += "{Locked : " + _Locked.ToString () + "} ";
            retValue += "{Hidden : " + _Hidden.ToString () + "} ";
            retValue += "{ToUnlock : " + _ToUnlock.ToString () + "} ";
            return retValue;
        }
    }
	/// <summary>
	/// Scene table built once through the nested holder class and reached only through Instance.
	/// </summary>
	public sealed class SceneList : IGoogle2uDB {
	    public string[] rowNames = {
			"Parrot",
			"Train",
			"Lake",
			"Hospital",
			"Heaven",
			"Gym",
		};
		
        /// <summary>
        /// Adds scenes in rowIds order, so each enum value is the row's list index. Hospital is the
        /// only row parsed with Locked true, and Heaven and Gym are the two with Hidden true.
        /// </summary>
        private SceneList() {
			Rows.Add (new SceneListRow (	"Parrot",
												"宠物店",
												"petstore",
												"3",
												"1",
												"有两个人在争论死去的鹦鹉。",
												"FALSE",
												"FALSE",
												"0" ) );
			Rows.Add (new SceneListRow (	"Train",
												"火车车厢",
												"train",
												"4",
												"1",
												"有两个人在火车车厢里互喷。",
												"FALSE",
												"FALSE",
												"0" ) );
			Rows.Add (new SceneListRow (	"Lake",
												"在湖边",
												"lake",
												"2",
												"0",
												"有两个人在为死尸争吵。",
												"FALSE",
												"FALSE",
												"0" ) );
			Rows.Add (new SceneListRow (	"Hospital",
												"ER",
												"hospital",
												"1",
												"1",
												"肝移植的问题。",
												"TRUE",
												"FALSE",
												"3" ) );
			Rows.Add (new SceneListRow (	"Heaven",
												"彼世",
												"heaven",
												"0",
												"0",
												"Heaven",
												"FALSE",
												"TRUE",
												"6" ) );
			// Gym uses 999 for ToUnlock, far above the other rows' range of 0 to 6.
			Rows.Add (new SceneListRow (	"Gym",
												"Gym",
												"gym",
												"0",
												"0",
												"Gym",
												"FALSE",
												"TRUE",
												"999" ) );
		}

		public static SceneList Instance { 
			get { return NestedSceneList.instance; }
		}

		private class NestedSceneList {
			internal static readonly SceneList instance = new SceneList ();

			public NestedSceneList () {}
		}

    /// <summary>
    /// Values are list positions. Renaming a member changes which strings GetRow(string) accepts,
    /// and reordering members breaks the index mapping.
    /// </summary>
    public enum rowIds
    { 
      Parrot = 0,
      Train = 1,
      Lake = 2,
      Hospital = 3,
      Heaven = 4,
      Gym = 5
    }
	
    public List<SceneListRow> Rows = new List<SceneListRow>();
		
		/// <summary>
		/// Name lookup through Enum.Parse, which is case-sensitive here. An unknown name, or a
		/// numeric string past the last row such as "9", ends in a caught ArgumentException, a
		/// logged error and a null result.
		/// </summary>
		public IGoogle2uRow GetGenRow (string in_RowString) 
		{
			IGoogle2uRow row = null;
			try {
				row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
		
		/// <summary>
		/// Indexes Rows with the enum's integer value and returns the row through the generic row
		/// interface.
		/// </summary>
		public IGoogle2uRow GetGenRow (rowIds in_RowID) 
		{
			IGoogle2uRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return row;
		}
		
		public SceneListRow GetRow (rowIds in_RowID) 
		{
			SceneListRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return row;
		}
		
		public SceneListRow GetRow (string in_RowString) 
		{
			SceneListRow row = null;
			try {
				row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
