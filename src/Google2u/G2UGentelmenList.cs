/*
 * Holds a fixed table of playable characters as typed rows built from spreadsheet-style strings,
 * and serves it through one shared instance. Each GentelmenListRow converts its cell strings once,
 * in its constructor. Text is trimmed, numbers are parsed with the invariant culture and
 * pipe-separated cells are split into lists. A cell that does not convert is logged rather than
 * thrown. The GentelmenList singleton adds every row in a fixed order on first use, and the rowIds
 * enum values double as indexes into Rows, so lookups by enum or by name go straight to a list
 * position. Rows can be read back as strings by column index or by column header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	/// <summary>
	/// One character's data, marked for Unity serialization; its seventeen typed fields follow the
	/// same column order that GetStringDataByIndex uses.
	/// </summary>
	[Serializable]
	public class GentelmenListRow : IGoogle2uRow {
		[SerializeField]public string _Name;
		[SerializeField]public string _Spritesheet;
		/// <summary>
		/// Only assigned when the constructor's parse succeeds, so a bad cell leaves 0 here; the
		/// same holds for the other numeric and bool fields.
		/// </summary>
		[SerializeField]public float _SpritesheetOffsetX;
		[SerializeField]public float _SpritesheetOffsetY;
		[SerializeField]public string _VO_ID;
		[SerializeField]public string _AnimationScheme;
		[SerializeField]public float _PortaitOffsetX;
		[SerializeField]public float _PortaitOffsetY;
		[SerializeField]public bool _Male;
		/// <summary>
		/// Initialized at declaration so the constructor can append to it; it holds one entry per
		/// non-empty pipe-separated piece of the source cell.
		/// </summary>
		[SerializeField]public List<string> _Vulnerability = new List<string>();
		[SerializeField]public string _VulnerabilityDesc;
		[SerializeField]public string _VulnerabilityDescShort;
		[SerializeField]public string _Bio;
		[SerializeField]public bool _Locked;
		[SerializeField]public bool _Hidden;
		/// <summary>
		/// Parsed as a plain integer with no range check; the shipped rows use values from -1 to 5.
		/// </summary>
		[SerializeField]public int _ToUnlock;
		/// <summary>
		/// Every shipped row sets -1 here except Sam, which sets 5.
		/// </summary>
		[SerializeField]public int _MultiUnlock;
		
		/// <summary>
		/// Takes every cell as a string in column order after a leading row key and converts each
		/// one into its typed field. A failed conversion logs an error and leaves that field at its
		/// default instead of throwing, so a row is still produced when the numeric or bool cells
		/// of non-null input are malformed.
		/// </summary>
		public GentelmenListRow (string __ID,
		                         string __Name,
		                         string __Spritesheet,
		                         string __SpritesheetOffsetX,
		                         string __SpritesheetOffsetY,
		                         string __VO_ID,
		                         string __AnimationScheme,
		                         string __PortaitOffsetX,
		                         string __PortaitOffsetY,
		                         string __Male,
		                         string __Vulnerability,
		                         string __VulnerabilityDesc,
		                         string __VulnerabilityDescShort,
		                         string __Bio,
		                         string __Locked,
		                         string __Hidden,
		                         string __ToUnlock,
		                         string __MultiUnlock) {
            	_Name = __Name.Trim();
            	_Spritesheet = __Spritesheet.Trim();
            	float __float_SpritesheetOffsetX;
            	// NumberStyles.Any with the invariant culture accepts surrounding spaces, a sign,
            	// a decimal point and commas as group separators. So "200" gives 200 and "1,5"
            	// gives 15, whatever the device's regional settings are.
            	if(float.TryParse(__SpritesheetOffsetX, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __float_SpritesheetOffsetX)) {
            		_SpritesheetOffsetX = __float_SpritesheetOffsetX;
            	} else {
            		// Reports the raw cell text in the Unity console, and the row keeps building
            		// with this offset left at 0.
            		Debug.LogError("Failed To Convert _SpritesheetOffsetX string: " + __SpritesheetOffsetX + " to float");
            	}
            	float __float_SpritesheetOffsetY;
            	if(float.TryParse(__SpritesheetOffsetY, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __float_SpritesheetOffsetY)) {
            		_SpritesheetOffsetY = __float_SpritesheetOffsetY;
            	} else {
            		Debug.LogError("Failed To Convert _SpritesheetOffsetY string: " + __SpritesheetOffsetY + " to float");
            	}
            	_VO_ID = __VO_ID.Trim();
            	_AnimationScheme = __AnimationScheme.Trim();
            	float __float_PortaitOffsetX;
            	if(float.TryParse(__PortaitOffsetX, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __float_PortaitOffsetX)) {
            		_PortaitOffsetX = __float_PortaitOffsetX;
            	} else {
            		Debug.LogError("Failed To Convert _PortaitOffsetX string: " + __PortaitOffsetX + " to float");
            	}
            	float __float_PortaitOffsetY;
            	if(float.TryParse(__PortaitOffsetY, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __float_PortaitOffsetY)) {
            		_PortaitOffsetY = __float_PortaitOffsetY;
            	} else {
            		Debug.LogError("Failed To Convert _PortaitOffsetY string: " + __PortaitOffsetY + " to float");
            	}
            	bool __bool_Male;
            	// bool.TryParse matches "True" and "False" ignoring case and surrounding
            	// whitespace, so the sheet's "TRUE" and "FALSE" parse. Values such as "1" or "yes"
            	// fail and leave the field false.
            	if(bool.TryParse(__Male, out __bool_Male)) {
            		_Male = __bool_Male;
            	} else {
            		Debug.LogError("Failed To Convert _Male string: " + __Male + " to bool");
            	}
            // Splits on '|' and drops empty pieces before trimming. So "RUSSIA|ORIGIN" yields two
            // entries and "A||B" also yields two, while a piece made only of spaces survives the
            // split and is trimmed to an empty string.
            string[] __arr_Vulnerability = __Vulnerability.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < __arr_Vulnerability.Length; j++) {
              _Vulnerability.Add(__arr_Vulnerability[j].Trim());
            }
            	_VulnerabilityDesc = __VulnerabilityDesc.Trim();
            	_VulnerabilityDescShort = __VulnerabilityDescShort.Trim();
            	_Bio = __Bio.Trim();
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
            	// Uses the same invariant NumberStyles.Any parse as the offsets; under this style
            	// a cell like "(2)" is read as -2, because parentheses mark a negative number.
            	if(int.TryParse(__ToUnlock, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_ToUnlock)) {
            		_ToUnlock = __int_ToUnlock;
            	} else {
            		Debug.LogError("Failed To Convert _ToUnlock string: " + __ToUnlock + " to int");
            	}
            	int __int_MultiUnlock;
            	if(int.TryParse(__MultiUnlock, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out __int_MultiUnlock)) {
            		_MultiUnlock = __int_MultiUnlock;
            	} else {
            		Debug.LogError("Failed To Convert _MultiUnlock string: " + __MultiUnlock + " to int");
            	}
		}


        static Dictionary<string, int> _columnMap;
        /// <summary>
        /// Number of data columns, matching cases 0 to 16 in GetStringDataByIndex; it counts the
        /// seventeen typed fields, not the row key passed to the constructor.
        /// </summary>
        public int Length {
            get { return 17; }
        }

        /// <summary>
        /// Indexer alias for GetStringDataByIndex, so row[9] returns the joined vulnerability list.
        /// </summary>
        public string this[int i] {
            get { return GetStringDataByIndex(i); }
        }

        /// <summary>
        /// Maps a column position to that field's text. Any index outside 0 to 16, including a
        /// negative one, falls through the switch and returns an empty string rather than throwing.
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
                    retValue = _Spritesheet.ToString();
                    break;
                case 2:
                    retValue = _SpritesheetOffsetX.ToString();
                    break;
                case 3:
                    retValue = _SpritesheetOffsetY.ToString();
                    break;
                case 4:
                    retValue = _VO_ID.ToString();
                    break;
                case 5:
                    retValue = _AnimationScheme.ToString();
                    break;
                case 6:
                    retValue = _PortaitOffsetX.ToString();
                    break;
                case 7:
                    retValue = _PortaitOffsetY.ToString();
                    break;
                case 8:
                    retValue = _Male.ToString();
                    break;
                case 9:
                    // Rejoins the list with '|', the separator the constructor split on, so
                    // "RUSSIA|ORIGIN" round-trips. Pieces that were trimmed or dropped during
                    // construction are not restored.
                    retValue = string.Join("|", _Vulnerability);
                    break;
                case 10:
                    retValue = _VulnerabilityDesc.ToString();
                    break;
                case 11:
                    retValue = _VulnerabilityDescShort.ToString();
                    break;
                case 12:
                    retValue = _Bio.ToString();
                    break;
                case 13:
                    retValue = _Locked.ToString();
                    break;
                case 14:
                    retValue = _Hidden.ToString();
                    break;
                case 15:
                    retValue = _ToUnlock.ToString();
                    break;
                case 16:
                    retValue = _MultiUnlock.ToString();
                    break;
            }
            return retValue;
        }
		
        /// <summary>
        /// Same lookup keyed by column header; the match is exact and case-sensitive, and an
        /// unknown header returns an empty string.
        /// </summary>
        public string GetStringData (string colID) {
            string retValue = string.Empty;
			switch (colID) {
				case "Name":
					retValue = _Name.ToString ();
					break;
				case "Spritesheet":
					retValue = _Spritesheet.ToString ();
					break;
				case "SpritesheetOffsetX":
					retValue = _SpritesheetOffsetX.ToString ();
					break;
				case "SpritesheetOffsetY":
					retValue = _SpritesheetOffsetY.ToString ();
					break;
				case "VO_ID":
					retValue = _VO_ID.ToString ();
					break;
				case "AnimationScheme":
					retValue = _AnimationScheme.ToString ();
					break;
				case "PortaitOffsetX":
					retValue = _PortaitOffsetX.ToString ();
					break;
				case "PortaitOffsetY":
					retValue = _PortaitOffsetY.ToString ();
					break;
				case "Male":
					retValue = _Male.ToString ();
					break;
				case "Vulnerability":
					retValue = string.Join ("|", _Vulnerability);
					break;
				case "VulnerabilityDesc":
					retValue = _VulnerabilityDesc.ToString ();
					break;
				case "VulnerabilityDescShort":
					retValue = _VulnerabilityDescShort.ToString ();
					break;
				case "Bio":
					retValue = _Bio.ToString ();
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
				case "MultiUnlock":
					retValue = _MultiUnlock.ToString ();
					break;
			}
			return retValue;
		}
		
        /// <summary>
        /// Builds one line of "{Column : value} " groups in column order, each followed by a space,
        /// with list columns joined by '|'.
        /// </summary>
        public override string ToString() {
            string retValue = string.Empty;
            retValue += "{Name : " + _Name.ToString () + "} ";
            retValue += "{Spritesheet : " + _Spritesheet.ToString () + "} ";
            retValue += "{SpritesheetOffsetX : " + _SpritesheetOffsetX.ToString () + "} ";
            retValue += "{SpritesheetOffsetY : " + _SpritesheetOffsetY.ToString () + "} ";
            retValue += "{VO_ID : " + _VO_ID.ToString () + "} ";
            retValue += "{AnimationScheme : " + _AnimationScheme.ToString () + "} ";
            retValue += "{PortaitOffsetX : " + _PortaitOffsetX.ToString () + "} ";
            retValue += "{PortaitOffsetY : " + _PortaitOffsetY.ToString () + "} ";
            retValue += "{Male : " + _Male.ToString () + "} ";
            retValue += "{Vulnerability : " + string.Join ("|", _Vulnerability) + "} ";
            retValue += "{VulnerabilityDesc : " + _VulnerabilityDesc.ToString () + "} ";
            retValue += "{VulnerabilityDescShort : " + _VulnerabilityDescShort.ToString () + "} ";
            retValue += "{Bio : " + _Bio.ToString () + "} ";
            retValue += "{Locked : " + _Locked.ToString () + "} ";
            retValue += "{Hidden : " + _Hidden.ToString () + "} ";
            retValue += "{ToUnlock : " + _ToUnlock.ToString () + "} ";
            retValue += "{MultiUnlock : " + _MultiUnlock.ToString () + "} ";
            return retValue;
        }
    }
	/// <summary>
	/// Table of all character rows, reached through Instance; the private constructor keeps other
	/// code from creating a second table.
	/// </summary>
	public sealed class GentelmenList : IGoogle2uDB {
	    /// <summary>
	    /// Row keys in the same order as Rows and rowIds; all three must stay aligned, because
	    /// lookups turn a name into a list index.
	    /// </summary>
	    public string[] rowNames = {
			"John",
			"Margaret",
			"Juri",
			"Oldtimer",
			"Fatman",
			"God",
			"LoWang",
			"John2",
			"Sam",
		};
		
        /// <summary>
        /// Adds rows in rowIds order, so Rows[i] is the row whose rowIds value is i. Inserting or
        /// reordering an Add call without updating rowIds and rowNames makes every later lookup
        /// return the wrong row.
        /// </summary>
        private GentelmenList() {
			Rows.Add (new GentelmenListRow (	"John",
												"小碎臀先生",
												"john2k_sprite",
												"0",
												"200",
												"John",
												"2k",
												"0",
												"0",
												"TRUE",
												@"STYLE",
												"风格可不是什么小事",
												"风格",
												"约翰是个英国小伙——这个描述很充分，但约翰看见会伤心的，因为他志向更高远！在他脑子里，他是真·绅士，也是男士时尚专家。他真以为自己在今日恩菲尔德的缝纫专栏让他成了绅士和专家。但至少他闻起来不错，会刷牙，还会隐晦地骂脏话。英国小伙就该这么做。",
												"FALSE",
												"FALSE",
												"0",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"Margaret",
												"玛姬太太",
												"margaret2k_sprite",
												"0",
												"200",
												"Margaret",
												"2k",
												"0",
												"0",
												"FALSE",
												@"AGE",
												"我的日子屈指可数了。",
												"衰老和死亡",
												"她见过你们这些人都不会相信的事情。她打过仗，和两位总统调过情，给一部调皮电影写过手稿，拥有过一个游乐场，在更年期的20周年纪念日上酩酊大醉。她在一个帮派里呆了十年，最近才退休。每一个时刻都会消逝在时光里，就像眼泪……隐消在……雨水中。该翘辫子啦。",
												"FALSE",
												"FALSE",
												"0",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"Juri",
												"格里莎",
												"juri2k_sprite",
												"0",
												"200",
												"Juri",
												"2k",
												"0",
												"0",
												"TRUE",
												@"RUSSIA|ORIGIN",
												"我把贫穷留在了俄国！",
												"俄国和出身",
												"真实姓名：格雷格·佩克，伦敦怀特查佩尔普通天主教家庭的第21个孩子。他出生后一直处在俄国保姆的慈爱关怀下，这让他在青少年时代变成了亲俄分子重症患者。现在，他长大了，相信自己已经完全转变成了真正的俄国人，还明显拒绝说起自己的出身教养。他虽然身在伦敦，却卖着进口的俄国卡通磁带。",
												"TRUE",
												"FALSE",
												"2",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"Oldtimer",
												"骑士先生",
												"sean2k_sprite",
												"0",
												"200",
												"Oldtimer",
												"2k",
												"0",
												"0",
												"TRUE",
												@"MODERN",
												"我跟不上现代生活……",
												"现代世界",
												"现在的孩子！电视?说唱音乐?电子游戏?!他脑袋里装着比幼稚的新科技、时髦和语言更重要的事！读一读莎士比亚的新作。调整时间。治疗他的尿失禁。但等他意识到小孩子嫉妒他古典的衣饰时，一切都变了。那一刻，他决定要走到时尚的前沿……",
												"FALSE",
												"FALSE",
												"0",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"Fatman",
												"奈杰尔·H.",
												"bob2k_sprite",
												"0",
												"200",
												"Fatman",
												"2k",
												"0",
												"0",
												"TRUE",
												@"FAT",
												"我希望回归苗条帅气的模样。",
												"体型和外貌",
												"奈杰尔没办法说出\"不\"。他面对终身健身会员卡的时候，没能说出\"不\"——于是他练出了一副完美身材。他面对着模特经纪人，也没能说出\"不\"——于是他出了名。他们要求他一丝不挂地穿花俏人字拖拍广告时，他还是没能拒绝——所以他成了有钱人。然后他和他每天都整盘整盘做美食的祖母一起过了个夏天。他英勇地参与了最残酷的战争，可惜输了。你就是没办法对你奶奶说\"不\"呀。",
												"TRUE",
												"FALSE",
												"1",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"God",
												"上帝",
												"god2k_sprite",
												"0",
												"200",
												"God",
												"2k",
												"0",
												"0",
												"TRUE",
												@"FAMILY",
												"汝不可亵渎圣父家人！",
												"家庭问题",
												"第一天，上帝创造了一只鹦鹉。然后它死了。第二天，他去了游戏公司，给这只鹦鹉做了一款游戏。它很是不错。第三天，他决定免费向人们开放这款游戏。他们体验一番，十分愉悦。注意了，第四天，上帝说：\"天了噜！人们在玩我的游戏！\"。所以第五条，他为自己的游戏做了个收费重置版。它就更不错了。耶和华所赐，耶和华所得。之后，上帝就休息了两天。那是段快乐的时光。",
												"FALSE",
												"TRUE",
												"5",
												"-1" ) );
			Rows.Add (new GentelmenListRow (	"LoWang",
												"老王",
												"wang2k_sprite",
												"0",
												"200",
												"LoWang",
												"2k",
												"0",
												"0",
												"TRUE",
												@"WEAKNESS",
												"我唯一的弱点就是太弱啊！",
												"弱点",
												"有人叫他影子武士……这就很有趣了，因为除了鬼祟阴暗外，他所有武士特征都很有名。所以，这里有武士刀，机枪，火箭发射器，还有一剂健康的神秘力量。而且，他十分喜欢对敌人说脏话。谣言说他还是个孩子的时候是当之无愧的软蛋，所以，作为某个混蛋电子游戏的主角，他把自己压抑的愤怒释放在了来自另一维度的可怜恶魔身上（而且偶尔也随机绅士一回）。",
												"TRUE",
												"FALSE",
												"-1",
												"-1" ) );
			// Shares its display name, voice id and texts with John but has its own spritesheet,
			// with Locked false and Hidden true.
			Rows.Add (new GentelmenListRow (	"John2",
												"小碎臀先生",
												"john2_2k_sprite",
												"0",
												"200",
												"John",
												"2k",
												"0",
												"0",
												"TRUE",
												@"STYLE",
												"风格可不是什么小事",
												"风格",
												"约翰是个英国小伙——这个描述很充分，但约翰看见会伤心的，因为他志向更高远！在他脑子里，他是真·绅士，也是男士时尚专家。他真以为自己在今日恩菲尔德的缝纫专栏让他成了绅士和专家。但至少他闻起来不错，会刷牙，还会隐晦地骂脏话。英国小伙就该这么做。",
												"FALSE",
												"TRUE",
												"-1",
												"-1" ) );
			// Sam is the only row with a MultiUnlock value other than -1.
			Rows.Add (new GentelmenListRow (	"Sam",
												"英雄萨姆",
												"sam2k_sprite",
												"0",
												"200",
												"Sam",
												"2k",
												"0",
												"0",
												"TRUE",
												@"SERIOUS",
												"别太认真哈。",
												"认真过头",
												"萨姆是个认真的游客。你宅在家里盯着电脑屏幕，他却周游了埃及、特奥蒂瓦坎、波斯、庞贝和……当然还有天狼星。在每次旅行期间他都尽量了解当地民俗。他见证了形态各异的社会与美景，与对方交换对生命……与死亡的看法。也许正是这些经历造就了萨姆的博学……呵呵，我们当然不是认真的。",
												"TRUE",
												"FALSE",
												"-1",
												"5" ) );
		}

		/// <summary>
		/// Returns the one shared table. The nested class's static field is set by the runtime's
		/// type initializer, which runs once and is thread-safe, so the rows are added exactly
		/// once.
		/// </summary>
		public static GentelmenList Instance { 
			get { return NestedGentelmenList.instance; }
		}

		/// <summary>
		/// Keeps the instance in its own nested type, so building the table is tied to that type's
		/// initialization rather than to any other static member of GentelmenList.
		/// </summary>
		private class NestedGentelmenList {
			internal static readonly GentelmenList instance = new GentelmenList ();

			public NestedGentelmenList () {}
		}

    /// <summary>
    /// Each value equals the row's position in Rows and in rowNames; lookups use the numeric value,
    /// not the member name.
    /// </summary>
    public enum rowIds
    { 
      John = 0,
      Margaret = 1,
      Juri = 2,
      Oldtimer = 3,
      Fatman = 4,
      God = 5,
      LoWang = 6,
      John2 = 7,
      Sam = 8
    }
	
    public List<GentelmenListRow> Rows = new List<GentelmenListRow>();
		
		/// <summary>
		/// Parses the name into rowIds and uses its value as the list index; an unknown or
		/// wrong-case name such as "john" makes Enum.Parse throw ArgumentException, which is logged
		/// and becomes a null result. Enum.Parse also accepts digits, so "3" returns the Oldtimer
		/// row, while "20" reaches the list indexer, whose ArgumentOutOfRangeException derives from
		/// ArgumentException and likewise yields null.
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
		/// Uses the enum value directly as the list index and returns the row through the
		/// IGoogle2uRow interface, for code that handles any table generically.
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
		
		/// <summary>
		/// Typed form of the enum lookup, returning the row class so callers can read its fields
		/// without a cast.
		/// </summary>
		public GentelmenListRow GetRow (rowIds in_RowID) 
		{
			GentelmenListRow row = null;
			try {
				row = Rows[(int)in_RowID];
			} catch (KeyNotFoundException e) {
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			return row;
		}
		
		/// <summary>
		/// Typed form of the name lookup, with the same parsing and the same null result for names
		/// that do not resolve.
		/// </summary>
		public GentelmenListRow GetRow (string in_RowString) 
		{
			GentelmenListRow row = null;
			try {
				row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			} catch (System.ArgumentException) {
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
