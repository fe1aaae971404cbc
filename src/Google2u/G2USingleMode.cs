/*
 * Holds the ordered list of single-player stages and serves it through one shared SingleMode
 * instance. Each stage names a scene, the characters involved, a player role and a set of AI tags.
 * Each SingleModeRow parses its cells in its constructor, splitting pipe-separated cells into
 * trimmed lists and logging any integer that fails to convert. The scene and character strings
 * match rowIds members of SceneList and GentelmenList, so they can be passed to those tables'
 * GetRow(string) lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	/// <summary>
	/// One stage's data, marked for Unity serialization, with two list fields that the constructor
	/// appends to.
	/// </summary>
	[Serializable]
	public class SingleModeRow : IGoogle2uRow {
		[SerializeField]public int _Seq;
		[SerializeField]public string _Scene;
		/// <summary>
		/// Character names in the order the cell gives them; "John|Margaret|Oldtimer" becomes three
		/// entries.
		/// </summary>
		[SerializeField]public List<string> _Gentelmen = new List<string>();
		[SerializeField]public int _PlayerRole;
		/// <summary>
		/// AI tag strings, split the same way; repeated tags are kept, because splitting does not
		/// merge duplicate pieces.
		/// </summary>
		[SerializeField]public List<string> _AI = new List<string>();
		
		/// <summary>
		/// Cells arrive after the leading row key, and each integer that fails to parse is logged
		/// and left at 0.
		/// </summary>
		public SingleModeRow (string __ID,
		                         string __Seq,
		                         string __Scene,
		                         string __Gentelmen,
		                         string __PlayerRole,
		                         string __AI) {
            	int __int_Seq;
            	if(int.TryParse(__Seq, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_Seq)) {
            		_Seq = __int_Seq;
            	} else {
            		Debug.LogError("Failed To Convert _Seq string: " + __Seq + " to int");
            	}
            	_Scene = __Scene.Trim();
            string[] __arr_Gentelmen = __Gentelmen.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < __arr_Gentelmen.Length; j++) {
              _Gentelmen.Add(__arr_Gentelmen[j].Trim());
            }
            	// Stored as parsed with no range check; the shipped stages use -1 except Stage4,
            	// which uses 1.
            	int __int_PlayerRole;
            	if(int.TryParse(__PlayerRole, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_PlayerRole)) {
            		_PlayerRole = __int_PlayerRole;
            	} else {
            		Debug.LogError("Failed To Convert _PlayerRole string: " + __PlayerRole + " to int");
            	}
            string[] __arr_AI = __AI.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < __arr_AI.Length; j++) {
              _AI.Add(__arr_AI[j].Trim());
            }
		}


        static Dictionary<string, int> _columnMap;
        /// <summary>
        /// Five data columns, matching cases 0 to 4 in GetStringDataByIndex.
        /// </summary>
        public int Length {
            get { return 5; }
        }

        public string this[int i] {
            get { return GetStringDataByIndex(i); }
        }

        /// <summary>
        /// List columns come back joined with '|', so the Gentelmen column for Stage2 reads
        /// "Oldtimer|Fatman|Juri|John"; any other index returns an empty string.
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string retValue = string.Empty;
            switch (index)
            {
                case 0:
                    retValue = _Seq.ToString();
                    break;
                case 1:
                    retValue = _Scene.ToString();
                    break;
                case 2:
                    retValue = string.Join("|", _Gentelmen);
                    break;
                case 3:
                    retValue = _PlayerRole.ToString();
                    break;
                case 4:
                    retValue = string.Join("|", _AI);
                    break;
            }
            return retValue;
        }
		
        public string GetStringData (string colID) {
            string retValue = string.Empty;
			switch (colID) {
				case "Seq":
					retValue = _Seq.ToString ();
					break;
				case "Scene":
					retValue = _Scene.ToString ();
					break;
				case "Gentelmen":
					retValue = string.Join ("|", _Gentelmen);
					break;
				case "PlayerRole":
					retValue = _PlayerRole.ToString ();
					break;
				case "AI":
					retValue = string.Join ("|", _AI);
					break;
			}
			return retValue;
		}
		
        public override string ToString() {
            string retValue = string.Empty;
            retValue += "{Seq : " + _Seq.ToString () + "} ";
            retValue += "{Scene : " + _Scene.ToString () + "} ";
            retValue += "{Gentelmen : " + string.Join ("|", _Gentelmen) + "} ";
            retValue += "{PlayerRole : " + _PlayerRole.ToString () + "} ";
            retValue += "{AI : " + string.Join ("|", _AI) + "} ";
            return retValue;
        }
    }
	public sealed class SingleMode : IGoogle2uDB {
	    public string[] rowNames = {
			"Stage0",
			"Stage1",
			"Stage2",
			"Stage3",
			"Stage4",
		};
		
        /// <summary>
        /// Adds stages in rowIds order, so Seq, the enum value and the list index all agree from 0
        /// to 4; keep all three in step when adding a stage.
        /// </summary>
        private SingleMode() {
			Rows.Add (new SingleModeRow (	"Stage0",
												"0",
												"Parrot",
												"John|Margaret|Oldtimer",
												"-1",
												"fast_no_finisher" ) );
			Rows.Add (new SingleModeRow (	"Stage1",
												"1",
												"Lake",
												"Margaret|Oldtimer|Fatman",
												"-1",
												"fast_no_finisher|fast" ) );
			Rows.Add (new SingleModeRow (	"Stage2",
												"2",
												"Train",
												"Oldtimer|Fatman|Juri|John",
												"-1",
												"fast|long|predicate" ) );
			Rows.Add (new SingleModeRow (	"Stage3",
												"3",
												"Hospital",
												"Oldtimer|Fatman|Juri|John|Margaret",
												"-1",
												"fast_cont|long_cont|predicate_cont" ) );
			Rows.Add (new SingleModeRow (	"Stage4",
												"4",
												"Heaven",
												"God",
												"1",
												"fast_cont|long_cont|predicate_cont" ) );
		}

		public static SingleMode Instance { 
			get { return NestedSingleMode.instance; }
		}

		private class NestedSingleMode {
			internal static readonly SingleMode instance = new SingleMode ();

			public NestedSingleMode () {}
		}

    public enum rowIds
    { 
      Stage0 = 0,
      Stage1 = 1,
      Stage2 = 2,
      Stage3 = 3,
      Stage4 = 4
    }
	
    public List<SingleModeRow> Rows = new List<SingleModeRow>();
		
		/// <summary>
		/// Parses a stage name such as "Stage3" to its list index; unknown names are logged and
		/// give null.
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
		
		public SingleModeRow GetRow (rowIds in_RowID) 
		{
			SingleModeRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return row;
		}
		
		public SingleModeRow GetRow (string in_RowString) 
		{
			SingleModeRow row = null;
			try {
				row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
