/*
 * Holds a fixed, in-memory table of 234 phrase rows that is built once, shared through one static
 * instance and looked up by enum value or by name. The rowIds enum, the rowNames array and the
 * Rows list are three parallel sequences in the same order, so a member's integer value is its
 * row's index. The private constructor fills Rows, and Instance returns the one object, built on
 * first access. The GetRow and GetGenRow pairs turn a name or enum value into an index and read
 * Rows at that position. When a name cannot be resolved, they log through Unity and return null.
 */
using System.Collections.Generic;
using Google2u;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Implements IGoogle2uDB so the table can be read through GetGenRow as generic IGoogle2uRow
	/// values. It is sealed and its constructor is private, so Instance is the only way to obtain
	/// it.
	/// </summary>
	public sealed class AtomsList : IGoogle2uDB
	{
		/// <summary>
		/// Each member's implicit integer value starts at 0 for AND and rises by one per line, and
		/// that value is the index of its row in Rows. Inserting, removing or reordering a member
		/// without doing the same to the constructor's Add calls and to rowNames shifts every later
		/// lookup onto the wrong row. Members are grouped the same way as the rows' fourth
		/// constructor argument: three single rows, then the FINISHER, OBJECT, PREDICATE and
		/// VERBPHRASE blocks.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// Index 0. Each of the first three members maps to a row whose fourth argument no
			/// other row uses.
			/// </summary>
			AND,
			CONTINUATION,
			BLA_BLA,
			/// <summary>
			/// Index 3, the first of 43 members whose rows carry FINISHER as the fourth argument
			/// (indexes 3 to 45).
			/// </summary>
			AND_EVERYBODY_KNOWS_THAT,
			AND_I_DAMN_YOU,
			AND_I_DONT_LOVE_YOU,
			AND_I_HAVE_PROOF,
			AND_ITS_SCIENTIFICALLY_PROVEN,
			AND_PISS_OFF,
			AND_YOU_CANT_DENY_IT,
			AND_YOU_KNOW_ITS_TRUE,
			BECAUSE_I_DONT_EXIST,
			BECAUSE_YOU_ARE_A_SPOILED_BRAT,
			COCKWOMBLE,
			I_BET,
			I_YA_ZNAYU_CHTO_TY_SHPION,
			LIKE_A_MINGING_PEASANT,
			MATE,
			MISTER,
			NUDGE_NUDGE,
			PARDON_MY_FRENCH,
			SIR,
			SO_GO_BACK_TO_YOUR_SEAT,
			SO_YOU_KNOW_WELL_INNIT_EH,
			TOVARISHCH,
			WHICH_MIGHT_CAUSE_DEATH,
			YOU_CHEEKY_BASTARD,
			YOU_COMMONER,
			YOU_CROSSEYED_INBRED_MUCKSPOUT,
			YOU_INBRED_TWIT,
			YOU_LYING_GIT,
			YOU_NUMPTY,
			YOU_PILLOCK,
			YOU_PITIFUL_MORTAL,
			YOU_POSH_FOPDOODLE,
			YOU_SON_OF_A_WASHERWOMAN,
			YOU_TOTTERING_FOOL_BORN_HEDGE_PIG,
			YOUNG_MAN,
			WHICH_IS_AN_ANCIENT_CHINESE_SECRET,
			SAYS_THE_FORTUNE_COOKIE,
			WHICH_MAKES_ME_STIFF,
			YOU_DICKBAG,
			AND_IM_SERIOUS,
			YEAH_BABY,
			OH_GOD_WHO_WRITES_THIS_STUFF,
			NOW_PUT_A_SOCK_IN_IT,
			/// <summary>
			/// Index 46, the first of 79 members whose rows carry OBJECT (indexes 46 to 124).
			/// </summary>
			A_BUCKET_OF_VOMIT,
			A_CHEAP_SUIT,
			A_CHEESE_SHOP,
			A_CIDER_DRINKING_CHAV,
			A_COLD_PASTY,
			A_COLD_SAUSAGE_WITHOUT_MUSTARD,
			A_CREAM_FACED_LOON,
			A_DEAD_PARROT,
			A_DUCK_HUNTER,
			A_FRIGHTENED_SCHOOLBOY,
			A_GRUNTING_SOW,
			A_HALF_EATEN_CRUMPET,
			A_HAMSTER,
			A_LAZY_OLD_CODGER,
			A_LUMBERJACK,
			A_MUPPET,
			A_PIECE_OF_BATTERED_COD,
			A_PLATYPUS,
			A_PUBLIC_LOO,
			A_RED_ARSED_BABOON,
			A_RUTTISH_FISHMONGER,
			A_STEWED_PRUNE,
			A_STRANGE_WOMAN_LYING_IN_A_POND,
			ALL_OF_THOSE_ANIMALS,
			AN_ENGLISH_PIG_DOG,
			AN_ORDINARY_PIGSTY,
			ANGRY_MOB,
			DEFENSELESS_YOUNG_MEN,
			ELDERBERRIES,
			FISH_N_CHIPS,
			HOMELESS_MANS_SOCKS,
			SATAN,
			SOME_BLOODY_MINGER,
			SOME_DIRTY_RAG,
			SOME_DOG,
			SOMEONE_INSANE,
			SPAM,
			STALINS_JOCKSTRAP,
			THE_AFRICAN_SWALLOW,
			THE_AFTERLIFE,
			THE_COMMUNISTS,
			THE_HELLS_GRANNIES_GANG,
			THE_MEANING_OF_LIFE,
			THE_NAZIS,
			THE_QUEEN,
			THE_ROYAL_FAMILY,
			THE_THING_YOU_HAD_FOR_LUNCH,
			THIS_BLOODY_PET_SHOP,
			THIS_CONVERSATION,
			THIS_LAKE,
			THIS_PARROT,
			THIS_PLACE,
			THIS_POOR_MAN,
			THIS_TRAIN,
			VODKA,
			YOU,
			YOUR_BELOVED_AUNTIE,
			YOUR_COUNTRY,
			YOUR_COUSINS_CAR,
			YOUR_FACE,
			YOUR_FATHER,
			YOUR_FAVOURITE_BOND_ACTOR,
			YOUR_FAVOURITE_COLOUR,
			YOUR_HAT,
			YOUR_HOUSE,
			YOUR_HOVERCRAFT,
			YOUR_HUSBAND,
			YOUR_LIVER,
			YOUR_MATH_TEACHER,
			YOUR_MOTHER,
			YOUR_SEAT,
			YOUR_SENSE_OF_STYLE,
			YOUR_SINS,
			YOUR_SISTER,
			YOUR_SON,
			YOUR_WIFE,
			A_HORNY_LITTLE_BUNNY,
			A_DEMONS_ASSHOLE,
			AN_ALIEN_HAMBURGER,
			/// <summary>
			/// Index 125, the first of 29 members whose rows carry PREDICATE (indexes 125 to 153).
			/// </summary>
			ACTS_LIKE,
			ADMIRES_PICTURES_OF,
			CANT_EXERCISE_BECAUSE_OF,
			CHANGES_INTO,
			DANCES_LIKE,
			DIED_BECAUSE_OF,
			DOESNT_LIKE,
			DONATED_ORGANS_FOR,
			DRUNK_WITH,
			FARTED_ON,
			HAS_A_STEAMING_ROMP_WITH,
			HAS_WORSE_HAIR_THAN,
			/// <summary>
			/// Index 137. GetRow(rowIds.IS) and GetRow("IS") both read Rows[137], which is the row
			/// added by the constructor's 138th Add call.
			/// </summary>
			IS,
			LOOKS_LIKE,
			SECRETLY_ADORES,
			POSES_NUDE_FOR,
			PROBABLY_MURDERED,
			SITS_NEXT_TO,
			SMELLS_OF,
			STALKED,
			SUPPORTS,
			TASTES_LIKE,
			WANTED_TO_BE,
			WAS,
			WAS_BORN_IN,
			WAS_DEFEATED_BY,
			WORKED_WITH,
			WAS_TEABAGGED_BY,
			WAS_OWNED_BY,
			/// <summary>
			/// Index 154, the first of 80 members whose rows carry VERBPHRASE (indexes 154 to 233).
			/// </summary>
			BELONGS_IN_ONE_OF_THOSE_CAGES,
			BOTHERS_ME,
			CAN_BE_FOUND_IN_POKEMON_GO,
			CAN_NOT_BUY_A_STAIRWAY_TO_HEAVEN,
			CANT_DANCE,
			CANT_HOLD_LIQUOR,
			CANT_TIE_A_TIE,
			DOESNT_OWN_A_COLOUR_TELLY,
			EATS_ONLY_NON_GLUTEN_LEMBAS,
			ENJOYED_BATMAN_V_SUPERMAN,
			FARTS_IN_YOUR_GENERAL_DIRECTION,
			GOES_AROUND_MURDERING_PEOPLE,
			HAS_AN_UNSIGHTLY_FACE,
			HAS_BAD_BREATH,
			HAS_BUM_CANCER,
			HAS_NO_LIFE_EXPERIENCE,
			HAS_NOT_FINISHED_PUBERTY,
			HAS_NOT_SO_MUCH_BRAIN_AS_EAR_WAX,
			HAS_ONLY_LOCAL_MULTIPLAYER,
			HAS_TINY_FEET,
			HIDES_IN_THIS_SHRUBBERY,
			IS_AN_ILL_NURTURED_WHEY_FACE,
			IS_AN_OLD_BUGGER,
			IS_AN_ORGAN_IN_YOUR_ABDOMEN,
			IS_AN_UNEDUCATED_NINCOMPOOP,
			IS_DECEASED,
			IS_DULL_AND_UGLY,
			IS_FULL_OF_EELS,
			IS_GETTING_FAT,
			IS_INTERESTED_IN_PHOTOGRAPHY,
			IS_MINGING,
			IS_NO_MORE,
			IS_NOT_A_PART_OF_EUROPE,
			IS_NOT_INTERESTING,
			IS_NOT_MIGRATORY,
			IS_NOT_MY_CREATION,
			IS_OLD,
			IS_RATHER_PLAIN,
			IS_RUDE,
			IS_SCRATCHED,
			IS_SILLY,
			IS_SINFUL,
			IS_STONE_DEAD,
			IS_VERY_NAUGHTY,
			IS_VILE,
			IS_WHERE_YOU_CAN_SIT,
			IS_WORTHLESS,
			LIKES_TO_FLASH_IN_THE_PARK,
			LOOKS_LIKE_A_DROPPED_SCONE,
			LOOKS_LIKE_A_SAD_LEMUR,
			MAKES_FUN_OF_THE_POPE,
			MAKES_ME_SICK,
			MUST_BE_FUN_AT_PARTIES,
			NEEDS_A_LIVER_TRANSPLANT,
			NEVER_PARTIED_IN_MOSCOW,
			NEVER_WATCHED_STAR_WARS,
			PLAYS_HIDDEN_OBJECT_GAMES,
			PUTS_ON_GRANNYS_CLOTHING,
			STILL_USES_WINDOWS_VISTA,
			SUCKS_AT_OVERWATCH,
			SWALLOWED_A_CHEWING_GUM,
			TALKS_TO_STRANGERS,
			TELLS_DIRTY_JOKES_AT_FUNERALS,
			VOMITS_AFTER_DRINKING_VODKA,
			WALKS_SILLY,
			WAS_BURNT_LIKE_A_WITCH,
			WAS_IN_JAIL,
			WEARS_SECOND_HAND_CLOTHES,
			WILL_ALWAYS_BE_ALONE,
			WILL_BE_DAMNED_FOR_ETERNITY,
			WILL_MURDER_FOR_A_SEAT_RESERVATION,
			WILL_REINCARNATE_AS_A_PIGEON,
			WILL_SOON_KICK_THE_BUCKET,
			WANTS_SOME_WANG,
			BRINGS_INSULTS_TO_A_SWORDFIGHT,
			MOVES_LIKE_A_PREGNANT_YAK,
			WILL_BE_CHOPPED_TO_BITS,
			IS_AFRAID_OF_MY_MINIGUN,
			IS_NOT_SERIOUS,
			/// <summary>
			/// Last member, index 233, which gives 234 members in all. That matches the 234 Add
			/// calls in the constructor, so every declared member has a row.
			/// </summary>
			CAN_LICK_MY_LEAD
		}

		/// <summary>
		/// Holds the rowIds member names as strings in the same order, so rowNames[i] names
		/// Rows[i]; for example, rowNames[21] is "SIR". The array is public and can be overwritten
		/// element by element. It must be edited in step with the enum and the constructor.
		/// </summary>
		public string[] rowNames = {"AND","CONTINUATION","BLA_BLA","AND_EVERYBODY_KNOWS_THAT","AND_I_DAMN_YOU","AND_I_DONT_LOVE_YOU","AND_I_HAVE_PROOF","AND_ITS_SCIENTIFICALLY_PROVEN","AND_PISS_OFF","AND_YOU_CANT_DENY_IT","AND_YOU_KNOW_ITS_TRUE","BECAUSE_I_DONT_EXIST","BECAUSE_YOU_ARE_A_SPOILED_BRAT","COCKWOMBLE","I_BET","I_YA_ZNAYU_CHTO_TY_SHPION","LIKE_A_MINGING_PEASANT","MATE","MISTER","NUDGE_NUDGE","PARDON_MY_FRENCH","SIR","SO_GO_BACK_TO_YOUR_SEAT","SO_YOU_KNOW_WELL_INNIT_EH","TOVARISHCH","WHICH_MIGHT_CAUSE_DEATH","YOU_CHEEKY_BASTARD","YOU_COMMONER","YOU_CROSSEYED_INBRED_MUCKSPOUT","YOU_INBRED_TWIT","YOU_LYING_GIT","YOU_NUMPTY","YOU_PILLOCK","YOU_PITIFUL_MORTAL","YOU_POSH_FOPDOODLE","YOU_SON_OF_A_WASHERWOMAN","YOU_TOTTERING_FOOL_BORN_HEDGE_PIG","YOUNG_MAN","WHICH_IS_AN_ANCIENT_CHINESE_SECRET","SAYS_THE_FORTUNE_COOKIE","WHICH_MAKES_ME_STIFF","YOU_DICKBAG","AND_IM_SERIOUS","YEAH_BABY","OH_GOD_WHO_WRITES_THIS_STUFF","NOW_PUT_A_SOCK_IN_IT","A_BUCKET_OF_VOMIT","A_CHEAP_SUIT","A_CHEESE_SHOP","A_CIDER_DRINKING_CHAV","A_COLD_PASTY","A_COLD_SAUSAGE_WITHOUT_MUSTARD","A_CREAM_FACED_LOON","A_DEAD_PARROT","A_DUCK_HUNTER","A_FRIGHTENED_SCHOOLBOY","A_GRUNTING_SOW","A_HALF_EATEN_CRUMPET","A_HAMSTER","A_LAZY_OLD_CODGER","A_LUMBERJACK","A_MUPPET","A_PIECE_OF_BATTERED_COD","A_PLATYPUS","A_PUBLIC_LOO","A_RED_ARSED_BABOON","A_RUTTISH_FISHMONGER","A_STEWED_PRUNE","A_STRANGE_WOMAN_LYING_IN_A_POND","ALL_OF_THOSE_ANIMALS","AN_ENGLISH_PIG_DOG","AN_ORDINARY_PIGSTY","ANGRY_MOB","DEFENSELESS_YOUNG_MEN","ELDERBERRIES","FISH_N_CHIPS","HOMELESS_MANS_SOCKS","SATAN","SOME_BLOODY_MINGER","SOME_DIRTY_RAG","SOME_DOG","SOMEONE_INSANE","SPAM","STALINS_JOCKSTRAP","THE_AFRICAN_SWALLOW","THE_AFTERLIFE","THE_COMMUNISTS","THE_HELLS_GRANNIES_GANG","THE_MEANING_OF_LIFE","THE_NAZIS","THE_QUEEN","THE_ROYAL_FAMILY","THE_THING_YOU_HAD_FOR_LUNCH","THIS_BLOODY_PET_SHOP","THIS_CONVERSATION","THIS_LAKE","THIS_PARROT","THIS_PLACE","THIS_POOR_MAN","THIS_TRAIN","VODKA","YOU","YOUR_BELOVED_AUNTIE","YOUR_COUNTRY","YOUR_COUSINS_CAR","YOUR_FACE","YOUR_FATHER","YOUR_FAVOURITE_BOND_ACTOR","YOUR_FAVOURITE_COLOUR","YOUR_HAT","YOUR_HOUSE","YOUR_HOVERCRAFT","YOUR_HUSBAND","YOUR_LIVER","YOUR_MATH_TEACHER","YOUR_MOTHER","YOUR_SEAT","YOUR_SENSE_OF_STYLE","YOUR_SINS","YOUR_SISTER","YOUR_SON","YOUR_WIFE","A_HORNY_LITTLE_BUNNY","A_DEMONS_ASSHOLE","AN_ALIEN_HAMBURGER","ACTS_LIKE","ADMIRES_PICTURES_OF","CANT_EXERCISE_BECAUSE_OF","CHANGES_INTO","DANCES_LIKE","DIED_BECAUSE_OF","DOESNT_LIKE","DONATED_ORGANS_FOR","DRUNK_WITH","FARTED_ON","HAS_A_STEAMING_ROMP_WITH","HAS_WORSE_HAIR_THAN","IS","LOOKS_LIKE","SECRETLY_ADORES","POSES_NUDE_FOR","PROBABLY_MURDERED","SITS_NEXT_TO","SMELLS_OF","STALKED","SUPPORTS","TASTES_LIKE","WANTED_TO_BE","WAS","WAS_BORN_IN","WAS_DEFEATED_BY","WORKED_WITH","WAS_TEABAGGED_BY","WAS_OWNED_BY","BELONGS_IN_ONE_OF_THOSE_CAGES","BOTHERS_ME","CAN_BE_FOUND_IN_POKEMON_GO","CAN_NOT_BUY_A_STAIRWAY_TO_HEAVEN","CANT_DANCE","CANT_HOLD_LIQUOR","CANT_TIE_A_TIE","DOESNT_OWN_A_COLOUR_TELLY","EATS_ONLY_NON_GLUTEN_LEMBAS","ENJOYED_BATMAN_V_SUPERMAN","FARTS_IN_YOUR_GENERAL_DIRECTION","GOES_AROUND_MURDERING_PEOPLE","HAS_AN_UNSIGHTLY_FACE","HAS_BAD_BREATH","HAS_BUM_CANCER","HAS_NO_LIFE_EXPERIENCE","HAS_NOT_FINISHED_PUBERTY","HAS_NOT_SO_MUCH_BRAIN_AS_EAR_WAX","HAS_ONLY_LOCAL_MULTIPLAYER","HAS_TINY_FEET","HIDES_IN_THIS_SHRUBBERY","IS_AN_ILL_NURTURED_WHEY_FACE","IS_AN_OLD_BUGGER","IS_AN_ORGAN_IN_YOUR_ABDOMEN","IS_AN_UNEDUCATED_NINCOMPOOP","IS_DECEASED","IS_DULL_AND_UGLY","IS_FULL_OF_EELS","IS_GETTING_FAT","IS_INTERESTED_IN_PHOTOGRAPHY","IS_MINGING","IS_NO_MORE","IS_NOT_A_PART_OF_EUROPE","IS_NOT_INTERESTING","IS_NOT_MIGRATORY","IS_NOT_MY_CREATION","IS_OLD","IS_RATHER_PLAIN","IS_RUDE","IS_SCRATCHED","IS_SILLY","IS_SINFUL","IS_STONE_DEAD","IS_VERY_NAUGHTY","IS_VILE","IS_WHERE_YOU_CAN_SIT","IS_WORTHLESS","LIKES_TO_FLASH_IN_THE_PARK","LOOKS_LIKE_A_DROPPED_SCONE","LOOKS_LIKE_A_SAD_LEMUR","MAKES_FUN_OF_THE_POPE","MAKES_ME_SICK","MUST_BE_FUN_AT_PARTIES","NEEDS_A_LIVER_TRANSPLANT","NEVER_PARTIED_IN_MOSCOW","NEVER_WATCHED_STAR_WARS","PLAYS_HIDDEN_OBJECT_GAMES","PUTS_ON_GRANNYS_CLOTHING","STILL_USES_WINDOWS_VISTA","SUCKS_AT_OVERWATCH","SWALLOWED_A_CHEWING_GUM","TALKS_TO_STRANGERS","TELLS_DIRTY_JOKES_AT_FUNERALS","VOMITS_AFTER_DRINKING_VODKA","WALKS_SILLY","WAS_BURNT_LIKE_A_WITCH","WAS_IN_JAIL","WEARS_SECOND_HAND_CLOTHES","WILL_ALWAYS_BE_ALONE","WILL_BE_DAMNED_FOR_ETERNITY","WILL_MURDER_FOR_A_SEAT_RESERVATION","WILL_REINCARNATE_AS_A_PIGEON","WILL_SOON_KICK_THE_BUCKET","WANTS_SOME_WANG","BRINGS_INSULTS_TO_A_SWORDFIGHT","MOVES_LIKE_A_PREGNANT_YAK","WILL_BE_CHOPPED_TO_BITS","IS_AFRAID_OF_MY_MINIGUN","IS_NOT_SERIOUS","CAN_LICK_MY_LEAD"};
		/// <summary>
		/// Filled only by the constructor, in enum order, and indexed purely by position. Because
		/// it is a public List, any Add, Remove or Insert made elsewhere changes which row an enum
		/// value or name resolves to.
		/// </summary>
		public List<AtomsListRow> Rows = new List<AtomsListRow>();

		/// <summary>
		/// Has no access modifier, so it is private; its only caller is the static initializer in
		/// NestedAtomsList. Each Add passes twelve strings, and the first equals the enum member
		/// name at the same index. Every value, numeric ones included, is passed as text.
		/// </summary>
		AtomsList()
		{
			// Rows 0 to 2 are CONNECTOR, CONTINUATION and FAIL, one row each. In these three rows
			// the second and third arguments hold the same text. This row's last argument, "50",
			// is the largest last value in the table.
			Rows.Add (new AtomsListRow(		"AND", 		"以及/并且",		"以及/并且", 					"CONNECTOR", "", "", "", "0", "", "", "", "50"));
			Rows.Add (new AtomsListRow(		"CONTINUATION", "(…)",		"(…)",							"CONTINUATION", "", "", "", "0", "", "", "", "30"));
			Rows.Add (new AtomsListRow(		"BLA_BLA", 	"呃……嗯……",	"呃……嗯……",					"FAIL", "", "", "", "0", "", "", "", "10"));
			// Starts the FINISHER block. Here the fifth to seventh arguments are mostly empty. In
			// every row, the eighth argument is non-zero only in this block, where it ranges from
			// "3" to "6"; all other rows pass "0".
			Rows.Add (new AtomsListRow(		"AND_EVERYBODY_KNOWS_THAT", "地球人都知道！",		"", "FINISHER", "", "", "", "4", "", "", "", "8"));
			// The eleventh argument, when set, is one of a small set of labels that recur across
			// the FINISHER, OBJECT, PREDICATE and VERBPHRASE blocks. This is the first row that
			// sets it.
			Rows.Add (new AtomsListRow(		"AND_I_DAMN_YOU", "祝你出门被车撞死！",		"", "FINISHER", "", "", "", "5", "", "", "God", "7"));
			Rows.Add (new AtomsListRow(		"AND_I_DONT_LOVE_YOU", "玩儿蛋去吧！",		"", "FINISHER", "", "", "", "5", "", "", "God", "2"));
			Rows.Add (new AtomsListRow(		"AND_I_HAVE_PROOF", "老子有证据！",		"", "FINISHER", "", "", "", "5", "", "", "", "8"));
			Rows.Add (new AtomsListRow(		"AND_ITS_SCIENTIFICALLY_PROVEN", "民科都那么说！",		"", "FINISHER", "", "", "", "5", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"AND_PISS_OFF", "速度滚！",		"", "FINISHER", "", "", "", "6", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"AND_YOU_CANT_DENY_IT", "你敢否认一个试试！",		"", "FINISHER", "", "", "", "5", "", "", "", "8"));
			Rows.Add (new AtomsListRow(		"AND_YOU_KNOW_ITS_TRUE", "你特么就别骗自己了！",		"", "FINISHER", "", "", "", "4", "", "", "", "8"));
			Rows.Add (new AtomsListRow(		"BECAUSE_I_DONT_EXIST", "你看不见我x2！",		"", "FINISHER", "", "", "", "5", "", "", "God", "2"));
			Rows.Add (new AtomsListRow(		"BECAUSE_YOU_ARE_A_SPOILED_BRAT", "你就一温室里的小屁孩！",		"", "FINISHER", "", "", "", "5", "", "", "Margaret", "7"));
			Rows.Add (new AtomsListRow(		"COCKWOMBLE", "臭傻逼！",		"", "FINISHER", "", "", "", "5", "", "", "John", "2"));
			Rows.Add (new AtomsListRow(		"I_BET", "我打赌！",		"", "FINISHER", "", "", "", "3", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"I_YA_ZNAYU_CHTO_TY_SHPION", "而且我知道你是间谍（俄语）！",		"", "FINISHER", "", "", "", "5", "", "", "Juri", "2"));
			// FINISHER rows can carry a tag in the seventh argument, the same upper-case tag
			// vocabulary that later blocks use there.
			Rows.Add (new AtomsListRow(		"LIKE_A_MINGING_PEASANT", "你个贫下中农！",		"", "FINISHER", "", "", "ORIGIN", "5", "", "", "", "2"));
			// A non-empty ninth argument appears only in six FINISHER rows, this one among them.
			// Each holds a second text value alongside the second argument.
			Rows.Add (new AtomsListRow(		"MATE", "老兄！",			"", "FINISHER", "", "", "", "5", "宝贝儿！", "", "", "8"));
			Rows.Add (new AtomsListRow(		"MISTER", "孙贼！",		"", "FINISHER", "", "", "", "4", "婊贼！", "", "", "8"));
			Rows.Add (new AtomsListRow(		"NUDGE_NUDGE", "下流胚！",		"", "FINISHER", "", "", "", "6", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"PARDON_MY_FRENCH", "抱歉我法语不好！",		"", "FINISHER", "", "", "", "5", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"SIR", "鳖崽子！",			"", "FINISHER", "", "", "", "5", "ma’am!", "", "", "7"));
			// The tenth argument, when set, is one of a few repeated words shared by rows in every
			// large block. This is the first row that sets it.
			Rows.Add (new AtomsListRow(		"SO_GO_BACK_TO_YOUR_SEAT", "从哪来滚哪去！",		"", "FINISHER", "", "", "", "4", "", "Train", "", "7"));
			Rows.Add (new AtomsListRow(		"SO_YOU_KNOW_WELL_INNIT_EH", "你说对不对？",		"", "FINISHER", "", "", "", "5", "", "", "Margaret", "2"));
			Rows.Add (new AtomsListRow(		"TOVARISHCH", "同志！",		"", "FINISHER", "", "", "", "5", "", "", "Juri", "15"));
			Rows.Add (new AtomsListRow(		"WHICH_MIGHT_CAUSE_DEATH", "害死个人了！",		"", "FINISHER", "", "", "", "4", "", "Hospital", "", "7"));
			Rows.Add (new AtomsListRow(		"YOU_CHEEKY_BASTARD", "你个不要脸的狗杂碎！",		"", "FINISHER", "", "", "", "5", "你个不要脸的狗婆娘！", "", "John", "7"));
			Rows.Add (new AtomsListRow(		"YOU_COMMONER", "你个贱民！",		"", "FINISHER", "", "", "ORIGIN", "4", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"YOU_CROSSEYED_INBRED_MUCKSPOUT", "你个斗鸡眼的非酋杂种！",		"", "FINISHER", "", "", "", "5", "", "", "Oldtimer", "7"));
			// The only FINISHER row with a non-empty fifth argument. Its value, ORIGIN, is a tag
			// that other rows place in the seventh argument instead.
			Rows.Add (new AtomsListRow(		"YOU_INBRED_TWIT", "你个杂种弱智！",		"", "FINISHER", "ORIGIN", "", "", "6", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"YOU_LYING_GIT", "你个满嘴谎言的苶呆！",		"", "FINISHER", "", "", "", "4", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"YOU_NUMPTY", "你个榆木脑袋！",		"", "FINISHER", "", "", "", "5", "", "", "John", "7"));
			Rows.Add (new AtomsListRow(		"YOU_PILLOCK", "你个猪脑子！",		"", "FINISHER", "", "", "", "5", "", "", "John", "3"));
			Rows.Add (new AtomsListRow(		"YOU_PITIFUL_MORTAL", "你个恶心至极的俗人！",		"", "FINISHER", "", "", "WEAKNESS", "5", "", "", "God", "8"));
			Rows.Add (new AtomsListRow(		"YOU_POSH_FOPDOODLE", "你个臭泥巴膏子！",		"", "FINISHER", "", "", "", "5", "", "", "John", "7"));
			Rows.Add (new AtomsListRow(		"YOU_SON_OF_A_WASHERWOMAN", "你个婊子养的鸭！",		"", "FINISHER", "", "", "", "6", "你个婊子养的鸡！", "", "", "1"));
			Rows.Add (new AtomsListRow(		"YOU_TOTTERING_FOOL_BORN_HEDGE_PIG", "你个瘸腿骚刺猬！",		"", "FINISHER", "", "", "", "5", "", "", "Oldtimer", "7"));
			Rows.Add (new AtomsListRow(		"YOUNG_MAN", "小婊砸！",		"", "FINISHER", "", "", "", "5", "小婊砸！", "", "Margaret", "7"));
			Rows.Add (new AtomsListRow(		"WHICH_IS_AN_ANCIENT_CHINESE_SECRET", "天朝的古董上都那么写了！",		"", "FINISHER", "", "", "", "5", "", "", "LoWang", "10"));
			Rows.Add (new AtomsListRow(		"SAYS_THE_FORTUNE_COOKIE", "福饼是这么写的！",		"", "FINISHER", "", "", "", "5", "", "", "LoWang", "20"));
			Rows.Add (new AtomsListRow(		"WHICH_MAKES_ME_STIFF", "让我全身都僵硬了！",		"", "FINISHER", "", "", "", "5", "", "", "LoWang", "2"));
			Rows.Add (new AtomsListRow(		"YOU_DICKBAG", "你个臭卵泡！",		"", "FINISHER", "", "", "", "5", "", "", "LoWang", "2"));
			Rows.Add (new AtomsListRow(		"AND_IM_SERIOUS", "，老子认真的！",		"", "FINISHER", "", "", "", "5", "", "", "Sam", "15"));
			Rows.Add (new AtomsListRow(		"YEAH_BABY", "，没错！",		"", "FINISHER", "", "", "", "5", "", "", "Sam", "10"));
			Rows.Add (new AtomsListRow(		"OH_GOD_WHO_WRITES_THIS_STUFF", "天呐，这都写谁的啊?!",		"", "FINISHER", "", "", "", "5", "", "", "Sam", "2"));
			Rows.Add (new AtomsListRow(		"NOW_PUT_A_SOCK_IN_IT", "，现在把袜子放进去！",		"", "FINISHER", "", "", "", "5", "", "", "Sam", "10"));
			// Starts the OBJECT block. The fifth argument is set in all 79 rows to THING, PERSON
			// or PLACE, with an optional _GROSS or _CLOSE suffix. The sixth argument is either
			// empty or a shorter text.
			Rows.Add (new AtomsListRow(		"A_BUCKET_OF_VOMIT", "一桶呕吐物",		"", "OBJECT", "THING_GROSS", "呕吐物", "", "0", "", "", "Fatman", "10"));
			// The seventh argument holds zero or more upper-case tags. Four rows in the VERBPHRASE
			// block join two tags with a pipe, as in FAT|WEAKNESS.
			Rows.Add (new AtomsListRow(		"A_CHEAP_SUIT", "一件掉价西装",		"", "OBJECT", "THING", "掉价西装", "STYLE", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"A_CHEESE_SHOP", "一间奶酪店",		"", "OBJECT", "PLACE_GROSS", "奶酪店", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"A_CIDER_DRINKING_CHAV", "一个喝老白干的乡巴佬",		"", "OBJECT", "PERSON_GROSS", "喝老白干的乡巴佬", "", "0", "", "", "John", "10"));
			Rows.Add (new AtomsListRow(		"A_COLD_PASTY", "一张冷馅饼",		"", "OBJECT", "THING", "冷馅饼", "", "0", "", "", "Fatman", "10"));
			Rows.Add (new AtomsListRow(		"A_COLD_SAUSAGE_WITHOUT_MUSTARD", "一根不带芥末的冷香肠",		"", "OBJECT", "THING_GROSS", "冷香肠", "", "0", "", "", "Fatman", "5"));
			Rows.Add (new AtomsListRow(		"A_CREAM_FACED_LOON", "一个化妆的娘炮",		"", "OBJECT", "PERSON_GROSS", "化妆的娘炮", "", "0", "", "", "Oldtimer", "10"));
			Rows.Add (new AtomsListRow(		"A_DEAD_PARROT", "一只死鹦鹉",		"", "OBJECT", "THING_GROSS", "死鹦鹉", "", "0", "", "Parrot", "", "20"));
			Rows.Add (new AtomsListRow(		"A_DUCK_HUNTER", "一个猎鸭人",		"", "OBJECT", "PERSON", "猎鸭人", "", "0", "", "Lake", "", "10"));
			Rows.Add (new AtomsListRow(		"A_FRIGHTENED_SCHOOLBOY", "一个被吓尿的小学生",		"", "OBJECT", "PERSON", "小学生", "WEAKNESS", "0", "", "", "", "12"));
			Rows.Add (new AtomsListRow(		"A_GRUNTING_SOW", "一头哼哼叫的母猪",		"", "OBJECT", "THING_GROSS", "哼哼叫的母猪", "FAT", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"A_HALF_EATEN_CRUMPET", "一张吃了一半的松饼",		"", "OBJECT", "THING", "松饼", "", "0", "", "", "Fatman", "5"));
			Rows.Add (new AtomsListRow(		"A_HAMSTER", "一只仓鼠",		"", "OBJECT", "THING", "仓鼠", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"A_LAZY_OLD_CODGER", "一个又懒又怪的老废物",		"", "OBJECT", "PERSON_GROSS", "老废物", "", "0", "", "", "John", "10"));
			Rows.Add (new AtomsListRow(		"A_LUMBERJACK", "一个伐木工",		"", "OBJECT", "PERSON", "伐木工", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"A_MUPPET", "一个呆逼",		"", "OBJECT", "PERSON_GROSS", "呆逼", "", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"A_PIECE_OF_BATTERED_COD", "一片臭鱼",		"", "OBJECT", "THING", "臭鱼", "", "0", "", "", "Fatman", "10"));
			Rows.Add (new AtomsListRow(		"A_PLATYPUS", "一只鸭嘴兽",		"", "OBJECT", "THING", "鸭嘴兽", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"A_PUBLIC_LOO", "一个公共厕所",		"", "OBJECT", "PLACE_GROSS", "公共厕所", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"A_RED_ARSED_BABOON", "一只红屁股狒狒",		"", "OBJECT", "THING_GROSS", "狒狒", "", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"A_RUTTISH_FISHMONGER", "一个卖鱼的强奸犯",		"", "OBJECT", "PERSON_GROSS", "卖鱼的强奸犯", "", "0", "", "", "Oldtimer", "10"));
			Rows.Add (new AtomsListRow(		"A_STEWED_PRUNE", "一枚炖烂掉的李子",		"", "OBJECT", "PERSON_GROSS", "炖烂掉的李子", "", "0", "", "", "Oldtimer", "10"));
			Rows.Add (new AtomsListRow(		"A_STRANGE_WOMAN_LYING_IN_A_POND", "一个躺水塘里的骚婊子",		"", "OBJECT", "PERSON_GROSS", "骚婊子", "", "0", "", "", "", "1"));
			// Here the second argument is empty and the text sits in the third. Several OBJECT
			// rows follow this pattern, so the second argument is not filled in every row.
			Rows.Add (new AtomsListRow(		"ALL_OF_THOSE_ANIMALS", "",		"所有的禽兽", "OBJECT", "THING", "禽兽", "", "0", "", "Parrot", "", "10"));
			Rows.Add (new AtomsListRow(		"AN_ENGLISH_PIG_DOG", "一只英国老狗",		"", "OBJECT", "THING_GROSS", "英国老狗", "FAT", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"AN_ORDINARY_PIGSTY", "一间寻常猪舍",		"", "OBJECT", "PLACE_GROSS", "猪舍", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"ANGRY_MOB", "暴民",		"", "OBJECT", "THING_GROSS", "", "", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"DEFENSELESS_YOUNG_MEN", "",		"毫无防备的年轻人", "OBJECT", "PERSON", "年轻人", "WEAKNESS", "0", "", "", "Margaret", "12"));
			Rows.Add (new AtomsListRow(		"ELDERBERRIES", "",		"接骨木果", "OBJECT", "THING", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"FISH_N_CHIPS", "炸鱼薯条",		"", "OBJECT", "THING", "", "", "0", "", "", "Fatman", "10"));
			Rows.Add (new AtomsListRow(		"HOMELESS_MANS_SOCKS", "",		"流浪汉的袜子", "OBJECT", "THING_GROSS", "流浪袜子", "STYLE", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"SATAN", "撒旦",		"", "OBJECT", "PERSON_GROSS", "", "宗教", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"SOME_BLOODY_MINGER", "一些臭傻瓜",		"", "OBJECT", "PERSON_GROSS", "臭傻瓜", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"SOME_DIRTY_RAG", "几条脏破布",		"", "OBJECT", "THING_GROSS", "脏破布", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"SOME_DOG", "几只狗",		"", "OBJECT", "THING", "几只狗", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"SOMEONE_INSANE", "疯子",		"", "OBJECT", "PERSON_GROSS", "", "", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"SPAM", "发垃圾邮件",		"", "OBJECT", "THING_GROSS", "", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"STALINS_JOCKSTRAP", "斯大林的护蛋带",		"", "OBJECT", "THING_GROSS", "", "RUSSIA", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"THE_AFRICAN_SWALLOW", "非洲燕",		"", "OBJECT", "THING", "非洲燕", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"THE_AFTERLIFE", "彼世",		"", "OBJECT", "PLACE_CLOSE", "彼世", "", "0", "", "Heaven", "", "12"));
			Rows.Add (new AtomsListRow(		"THE_COMMUNISTS", "",		"川普粉丝", "OBJECT", "THING_GROSS", "川普粉丝", "RUSSIA", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"THE_HELLS_GRANNIES_GANG", "朝阳区老太帮",		"", "OBJECT", "THING_GROSS", "朝阳区老太", "", "0", "", "", "Margaret", "7"));
			Rows.Add (new AtomsListRow(		"THE_MEANING_OF_LIFE", "生命的意义",		"", "OBJECT", "THING_CLOSE", "生命的意义", "SERIOUS", "0", "", "Heaven", "", "30"));
			Rows.Add (new AtomsListRow(		"THE_NAZIS", "",		"纳粹", "OBJECT", "THING_GROSS", "Nazis", "SERIOUS", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"THE_QUEEN", "女王",		"", "OBJECT", "PERSON", "女王", "SERIOUS", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"THE_ROYAL_FAMILY", "皇室",		"", "OBJECT", "THING", "皇室", "SERIOUS", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"THE_THING_YOU_HAD_FOR_LUNCH", "你吃的午饭",		"", "OBJECT", "THING_CLOSE", "午饭", "", "0", "", "", "Fatman", "5"));
			Rows.Add (new AtomsListRow(		"THIS_BLOODY_PET_SHOP", "这该死的宠物店",		"", "OBJECT", "PLACE", "宠物店", "", "0", "", "Parrot", "", "20"));
			Rows.Add (new AtomsListRow(		"THIS_CONVERSATION", "这对话",		"", "OBJECT", "THING_CLOSE", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"THIS_LAKE", "这湖",		"", "OBJECT", "PLACE", "", "", "0", "", "Lake", "", "20"));
			Rows.Add (new AtomsListRow(		"THIS_PARROT", "这鹦鹉",		"", "OBJECT", "THING", "", "", "0", "", "Parrot", "", "20"));
			Rows.Add (new AtomsListRow(		"THIS_PLACE", "这地方",		"", "OBJECT", "PLACE", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"THIS_POOR_MAN", "这可怜的家伙",		"", "OBJECT", "PERSON", "可怜的家伙", "", "0", "", "Lake", "", "20"));
			Rows.Add (new AtomsListRow(		"THIS_TRAIN", "这列车",		"", "OBJECT", "THING", "", "", "0", "", "Train", "", "20"));
			// One of the OBJECT rows where the second and third arguments are both set to the same
			// text.
			Rows.Add (new AtomsListRow(		"VODKA", "伏特加",		"伏特加", "OBJECT", "THING", "", "", "0", "", "", "Juri", "10"));
			// The fifth argument is PERSON_CLOSE, shared with the YOUR_ rows that follow. Like row
			// 46-style gaps elsewhere, the text is only in the third argument.
			Rows.Add (new AtomsListRow(		"YOU", "",		"你", "OBJECT", "PERSON_CLOSE", "", "", "0", "", "", "", "30"));
			Rows.Add (new AtomsListRow(		"YOUR_BELOVED_AUNTIE", "你挚爱的阿姨",		"", "OBJECT", "PERSON_CLOSE", "挚爱的阿姨", "FAMILY", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"YOUR_COUNTRY", "你的国家",		"", "OBJECT", "PLACE_CLOSE", "", "ORIGIN", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_COUSINS_CAR", "你表亲的车",		"", "OBJECT", "THING_CLOSE", "表亲的车", "", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"YOUR_FACE", "你的脸庞",		"", "OBJECT", "THING_CLOSE", "", "FAT", "0", "", "", "", "8"));
			Rows.Add (new AtomsListRow(		"YOUR_FATHER", "你爸",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "20"));
			Rows.Add (new AtomsListRow(		"YOUR_FAVOURITE_BOND_ACTOR", "你最喜欢的SM演员",		"", "OBJECT", "PERSON_CLOSE", "SM演员", "", "0", "", "", "", "2"));
			// Its last argument is "0", the only zero among all last arguments; every other row
			// passes at least "1".
			Rows.Add (new AtomsListRow(		"YOUR_FAVOURITE_COLOUR", "你最喜欢的颜色",		"", "OBJECT", "THING_CLOSE", "最喜欢的颜色", "STYLE", "0", "", "", "", "0"));
			Rows.Add (new AtomsListRow(		"YOUR_HAT", "你的帽子",		"", "OBJECT", "THING_CLOSE", "", "STYLE", "0", "", "", "", "15"));
			Rows.Add (new AtomsListRow(		"YOUR_HOUSE", "你的房子",		"", "OBJECT", "PLACE_CLOSE", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_HOVERCRAFT", "你的气垫船",		"", "OBJECT", "THING_CLOSE", "气垫船", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"YOUR_HUSBAND", "你的老公",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_LIVER", "你的肝",		"", "OBJECT", "THING_CLOSE", "", "", "0", "", "Hospital", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_MATH_TEACHER", "你的数学老师",		"", "OBJECT", "PERSON_CLOSE", "数学老师", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_MOTHER", "你妈",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "30"));
			Rows.Add (new AtomsListRow(		"YOUR_SEAT", "你的座位",		"", "OBJECT", "THING_CLOSE", "", "", "0", "", "Train", "", "20"));
			Rows.Add (new AtomsListRow(		"YOUR_SENSE_OF_STYLE", "你的穿衣风格",		"", "OBJECT", "THING_CLOSE", "穿衣风格", "STYLE", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"YOUR_SINS", "",		"你的罪", "OBJECT", "THING_CLOSE", "", "", "0", "", "Heaven", "", "15"));
			Rows.Add (new AtomsListRow(		"YOUR_SISTER", "你妹",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "15"));
			Rows.Add (new AtomsListRow(		"YOUR_SON", "你儿子",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "15"));
			Rows.Add (new AtomsListRow(		"YOUR_WIFE", "你老婆",		"", "OBJECT", "PERSON_CLOSE", "", "FAMILY", "0", "", "", "", "15"));
			Rows.Add (new AtomsListRow(		"A_HORNY_LITTLE_BUNNY", "一只精虫上脑的小兔子",		"", "OBJECT", "THING", "", "", "0", "", "", "LoWang", "15"));
			Rows.Add (new AtomsListRow(		"A_DEMONS_ASSHOLE", "一只恶魔的屁眼",		"", "OBJECT", "THING_GROSS", "", "", "0", "", "", "LoWang", "18"));
			Rows.Add (new AtomsListRow(		"AN_ALIEN_HAMBURGER", "一只外星汉堡包",		"", "OBJECT", "THING_GROSS", "", "", "0", "", "", "Sam", "15"));
			// Starts the PREDICATE block. The fifth and sixth arguments are empty in all 29 rows.
			// The third argument usually repeats the second, but a few rows, such as
			// DIED_BECAUSE_OF at index 130, leave it empty.
			Rows.Add (new AtomsListRow(		"ACTS_LIKE", "动起来就像",		"动起来就像", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"ADMIRES_PICTURES_OF", "喜欢偷拍",		"喜欢偷拍", "PREDICATE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"CANT_EXERCISE_BECAUSE_OF", "没办法锻炼，都怪",		"没办法锻炼，都怪", "PREDICATE", "", "", "FAT", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"CHANGES_INTO", "变成",		"变成", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"DANCES_LIKE", "的舞姿就像",		"的舞姿就像", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"DIED_BECAUSE_OF", "死掉了，都怪",		"", "PREDICATE", "", "", "", "0", "", "Heaven", "", "15"));
			Rows.Add (new AtomsListRow(		"DOESNT_LIKE", "不喜欢",		"不喜欢", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"DONATED_ORGANS_FOR", "把器官捐给",		"把器官捐给", "PREDICATE", "", "", "", "0", "", "Hospital", "", "20"));
			Rows.Add (new AtomsListRow(		"DRUNK_WITH", "的醉酒伙伴是",		"的醉酒伙伴是", "PREDICATE", "", "", "", "0", "", "", "Juri", "10"));
			Rows.Add (new AtomsListRow(		"FARTED_ON", "放了个屁喂给",		"放了个屁喂给", "PREDICATE", "", "", "", "0", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"HAS_A_STEAMING_ROMP_WITH", "汗流浃背地啪着",		"汗流浃背地啪着", "PREDICATE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"HAS_WORSE_HAIR_THAN", "的发质还不如",		"的发质还不如", "PREDICATE", "", "", "STYLE", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"IS", "是",		"是", "PREDICATE", "", "", "", "0", "", "", "", "20"));
			Rows.Add (new AtomsListRow(		"LOOKS_LIKE", "看起来像是",		"看起来像是", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"SECRETLY_ADORES", "暗恋着",		"暗恋着", "PREDICATE", "", "", "", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"POSES_NUDE_FOR", "发了裸照给",		"发了裸照给", "PREDICATE", "", "", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"PROBABLY_MURDERED", "可能杀了",		"", "PREDICATE", "", "", "", "0", "", "Lake", "", "10"));
			Rows.Add (new AtomsListRow(		"SITS_NEXT_TO", "旁边坐着",		"旁边坐着", "PREDICATE", "", "", "", "0", "", "Train", "", "10"));
			Rows.Add (new AtomsListRow(		"SMELLS_OF", "闻起来像是",		"闻起来像是", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"STALKED", "尾行了",		"尾行了", "PREDICATE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"SUPPORTS", "支持",		"支持", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"TASTES_LIKE", "尝起来就像是",		"尝起来就像是", "PREDICATE", "", "", "", "0", "", "", "Fatman", "10"));
			Rows.Add (new AtomsListRow(		"WANTED_TO_BE", "想要成为",		"想要成为", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"WAS", "曾经是",		"曾经是", "PREDICATE", "", "", "", "0", "", "", "", "20"));
			Rows.Add (new AtomsListRow(		"WAS_BORN_IN", "出生在",		"出生在", "PREDICATE", "", "", "RUSSIA", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"WAS_DEFEATED_BY", "败给了",		"败给了", "PREDICATE", "", "", "WEAKNESS", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"WORKED_WITH", "的工作伙伴是",		"的工作伙伴是", "PREDICATE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"WAS_TEABAGGED_BY", "曾经鸡奸过",		"曾经鸡奸过", "PREDICATE", "", "", "WEAKNESS", "0", "", "", "Sam", "10"));
			Rows.Add (new AtomsListRow(		"WAS_OWNED_BY", "曾经属于",		"曾经属于", "PREDICATE", "", "", "WEAKNESS", "0", "", "", "Sam", "10"));
			// Starts the VERBPHRASE block, the last 80 rows. Like PREDICATE rows, they leave the
			// fifth and sixth arguments empty and use the seventh for tags.
			Rows.Add (new AtomsListRow(		"BELONGS_IN_ONE_OF_THOSE_CAGES", "应该待在这些笼子里面",		"应该待在这些笼子里面", "VERBPHRASE", "", "", "", "0", "", "Parrot", "", "10"));
			Rows.Add (new AtomsListRow(		"BOTHERS_ME", "让我很烦",		"让我很烦", "VERBPHRASE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"CAN_BE_FOUND_IN_POKEMON_GO", "can be found in Pokémon GO",		"", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"CAN_NOT_BUY_A_STAIRWAY_TO_HEAVEN", "没办法买一架通往天国的阶梯",		"", "VERBPHRASE", "", "", "", "0", "", "", "God", "5"));
			Rows.Add (new AtomsListRow(		"CANT_DANCE", "不会跳舞",		"", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"CANT_HOLD_LIQUOR", "不能喝酒",		"", "VERBPHRASE", "", "", "", "0", "", "", "Juri", "10"));
			Rows.Add (new AtomsListRow(		"CANT_TIE_A_TIE", "不会打领带",		"", "VERBPHRASE", "", "", "STYLE", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"DOESNT_OWN_A_COLOUR_TELLY", "没有彩色电视",		"没有彩色电视", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"EATS_ONLY_NON_GLUTEN_LEMBAS", "只吃无麸质山东煎饼",		"只吃无麸质山东煎饼", "VERBPHRASE", "", "", "", "0", "", "", "Fatman", "4"));
			Rows.Add (new AtomsListRow(		"ENJOYED_BATMAN_V_SUPERMAN", "喜欢《超人大战蝙蝠侠》",		"", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"FARTS_IN_YOUR_GENERAL_DIRECTION", "朝你的方向放了个屁",		"朝你的方向放了个屁", "VERBPHRASE", "", "", "", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"GOES_AROUND_MURDERING_PEOPLE", "乱杀人",		"乱杀人", "VERBPHRASE", "", "", "", "0", "", "Lake", "", "20"));
			Rows.Add (new AtomsListRow(		"HAS_AN_UNSIGHTLY_FACE", "的脸不忍直视",		"的脸不忍直视", "VERBPHRASE", "", "", "FAT", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"HAS_BAD_BREATH", "有口臭",		"有口臭", "VERBPHRASE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"HAS_BUM_CANCER", "菊花仿佛向日葵",		"菊花仿佛向日葵", "VERBPHRASE", "", "", "SERIOUS", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"HAS_NO_LIFE_EXPERIENCE", "是个悲催的死宅",		"是个悲催的死宅", "VERBPHRASE", "", "", "WEAKNESS", "0", "", "", "Margaret", "10"));
			Rows.Add (new AtomsListRow(		"HAS_NOT_FINISHED_PUBERTY", "阴毛都没长齐呢",		"阴毛都没长齐呢", "VERBPHRASE", "", "", "", "0", "", "", "Margaret", "10"));
			Rows.Add (new AtomsListRow(		"HAS_NOT_SO_MUCH_BRAIN_AS_EAR_WAX", "脑子还没耳屎多",		"脑子还没耳屎多", "VERBPHRASE", "", "", "", "0", "", "", "Oldtimer", "10"));
			Rows.Add (new AtomsListRow(		"HAS_ONLY_LOCAL_MULTIPLAYER", "只有本地多人游戏",		"只有本地多人游戏", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"HAS_TINY_FEET", "脚气如咸鱼",		"脚气如咸鱼", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"HIDES_IN_THIS_SHRUBBERY", "把头埋在逼毛里躲起来",		"把头埋在逼毛里躲起来", "VERBPHRASE", "", "", "", "0", "", "Lake", "", "15"));
			// One of four VERBPHRASE rows whose seventh argument is a pipe-joined pair of tags.
			// The others are IS_DECEASED, SUCKS_AT_OVERWATCH and TELLS_DIRTY_JOKES_AT_FUNERALS.
			Rows.Add (new AtomsListRow(		"IS_AN_ILL_NURTURED_WHEY_FACE", "是一张营养不良的屎脸",		"是一张营养不良的屎脸", "VERBPHRASE", "", "", "FAT|WEAKNESS", "0", "", "", "Oldtimer", "10"));
			Rows.Add (new AtomsListRow(		"IS_AN_OLD_BUGGER", "是个老臭逼",		"是个老臭逼", "VERBPHRASE", "", "", "AGE", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"IS_AN_ORGAN_IN_YOUR_ABDOMEN", "是你腹部的一个脏器",		"是你腹部的一个脏器", "VERBPHRASE", "", "", "", "0", "", "Hospital", "", "10"));
			Rows.Add (new AtomsListRow(		"IS_AN_UNEDUCATED_NINCOMPOOP", "是个文盲二百五",		"是个文盲二百五", "VERBPHRASE", "", "", "ORIGIN", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"IS_DECEASED", "死了",		"死了", "VERBPHRASE", "", "", "AGE|SERIOUS", "0", "", "", "", "11"));
			Rows.Add (new AtomsListRow(		"IS_DULL_AND_UGLY", "又丑又傻",		"又丑又傻", "VERBPHRASE", "", "", "FAT", "0", "", "", "", "11"));
			Rows.Add (new AtomsListRow(		"IS_FULL_OF_EELS", "满是鳗鱼",		"满是鳗鱼", "VERBPHRASE", "", "", "", "0", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"IS_GETTING_FAT", "胖得有引力",		"胖得有引力", "VERBPHRASE", "", "", "FAT", "0", "", "", "", "15"));
			Rows.Add (new AtomsListRow(		"IS_INTERESTED_IN_PHOTOGRAPHY", "想当色影师",		"想当色影师", "VERBPHRASE", "", "", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"IS_MINGING", "很烦人",		"很烦人", "VERBPHRASE", "", "", "", "0", "", "", "John", "6"));
			Rows.Add (new AtomsListRow(		"IS_NO_MORE", "被操翻了",		"被操翻了", "VERBPHRASE", "", "", "AGE", "0", "", "", "", "8"));
			Rows.Add (new AtomsListRow(		"IS_NOT_A_PART_OF_EUROPE", "不属于欧洲",		"不属于欧洲", "VERBPHRASE", "", "", "", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"IS_NOT_INTERESTING", "真鸡巴无聊",		"真鸡巴无聊", "VERBPHRASE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"IS_NOT_MIGRATORY", "宅家里不会动",		"宅家里不会动", "VERBPHRASE", "", "", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"IS_NOT_MY_CREATION", "不是我的造物",		"不是我的造物", "VERBPHRASE", "", "", "", "0", "", "", "God", "10"));
			Rows.Add (new AtomsListRow(		"IS_OLD", "是个老逼",		"是个老逼", "VERBPHRASE", "", "", "AGE", "0", "", "", "", "11"));
			Rows.Add (new AtomsListRow(		"IS_RATHER_PLAIN", "真是无味",		"真是无味", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"IS_RUDE", "很粗鲁",		"很粗鲁", "VERBPHRASE", "", "", "", "0", "", "", "", "20"));
			Rows.Add (new AtomsListRow(		"IS_SCRATCHED", "被狗挠了",		"被狗挠了", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"IS_SILLY", "是个傻逼",		"是个傻逼", "VERBPHRASE", "", "", "", "0", "", "", "", "21"));
			Rows.Add (new AtomsListRow(		"IS_SINFUL", "罪孽深重",		"罪孽深重", "VERBPHRASE", "", "", "", "0", "", "", "God", "10"));
			Rows.Add (new AtomsListRow(		"IS_STONE_DEAD", "死透了",		"死透了", "VERBPHRASE", "", "", "AGE", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"IS_VERY_NAUGHTY", "是个下流胚",		"是个下流胚", "VERBPHRASE", "", "", "", "0", "", "", "", "20"));
			Rows.Add (new AtomsListRow(		"IS_VILE", "很邪恶",		"很邪恶", "VERBPHRASE", "", "", "", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"IS_WHERE_YOU_CAN_SIT", "是你可以坐的地方",		"是你可以坐的地方", "VERBPHRASE", "", "", "", "0", "", "Train", "", "10"));
			Rows.Add (new AtomsListRow(		"IS_WORTHLESS", "一事无成",		"一事无成", "VERBPHRASE", "", "", "WEAKNESS", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"LIKES_TO_FLASH_IN_THE_PARK", "喜欢在公园里露阴",		"喜欢在公园里露阴", "VERBPHRASE", "", "", "", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"LOOKS_LIKE_A_DROPPED_SCONE", "长一张丑逼大饼脸",		"长一张丑逼大饼脸", "VERBPHRASE", "", "", "", "0", "", "", "Fatman", "5"));
			Rows.Add (new AtomsListRow(		"LOOKS_LIKE_A_SAD_LEMUR", "长得跟被爆菊的猢狲似的",		"长得跟被爆菊的猢狲似的", "VERBPHRASE", "", "", "FAT", "0", "", "", "", "3"));
			Rows.Add (new AtomsListRow(		"MAKES_FUN_OF_THE_POPE", "取笑教皇",		"取笑教皇", "VERBPHRASE", "", "", "SERIOUS", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"MAKES_ME_SICK", "让我恶心",		"让我恶心", "VERBPHRASE", "", "", "", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"MUST_BE_FUN_AT_PARTIES", "肯定是派对上被取笑的对象",		"", "VERBPHRASE", "", "", "", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"NEEDS_A_LIVER_TRANSPLANT", "需要肝脏移植手术",		"需要肝脏移植手术", "VERBPHRASE", "", "", "SERIOUS", "0", "", "Hospital", "", "20"));
			Rows.Add (new AtomsListRow(		"NEVER_PARTIED_IN_MOSCOW", "从来没在莫斯科开过派对",		"", "VERBPHRASE", "", "", "RUSSIA", "0", "", "", "Juri", "11"));
			Rows.Add (new AtomsListRow(		"NEVER_WATCHED_STAR_WARS", "超级土鳖，星战都不知道",		"", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "12"));
			Rows.Add (new AtomsListRow(		"PLAYS_HIDDEN_OBJECT_GAMES", "在牢里玩躲猫猫",		"在牢里玩躲猫猫", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "4"));
			Rows.Add (new AtomsListRow(		"PUTS_ON_GRANNYS_CLOTHING", "穿得跟老太婆似的",		"穿得跟老太婆似的", "VERBPHRASE", "", "", "STYLE", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"STILL_USES_WINDOWS_VISTA", "还在用windows vista",		"还在用windows vista", "VERBPHRASE", "", "", "MODERN", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"SUCKS_AT_OVERWATCH", "玩守望先锋简直水",		"玩守望先锋简直水", "VERBPHRASE", "", "", "MODERN|WEAKNESS", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"SWALLOWED_A_CHEWING_GUM", "吞了一颗口香糖",		"", "VERBPHRASE", "", "", "", "0", "", "", "", "2"));
			Rows.Add (new AtomsListRow(		"TALKS_TO_STRANGERS", "跟陌生人讲话",		"跟陌生人讲话", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"TELLS_DIRTY_JOKES_AT_FUNERALS", "在葬礼上开黄腔",		"在葬礼上开黄腔", "VERBPHRASE", "", "", "AGE|SERIOUS", "0", "", "", "", "7"));
			Rows.Add (new AtomsListRow(		"VOMITS_AFTER_DRINKING_VODKA", "喝了伏特加就吐了",		"喝了伏特加就吐了", "VERBPHRASE", "", "", "", "0", "", "", "Juri", "5"));
			Rows.Add (new AtomsListRow(		"WALKS_SILLY", "走姿仿佛傻逼",		"走姿仿佛傻逼", "VERBPHRASE", "", "", "", "0", "", "", "", "6"));
			Rows.Add (new AtomsListRow(		"WAS_BURNT_LIKE_A_WITCH", "像女巫一样被烧死了",		"像女巫一样被烧死了", "VERBPHRASE", "", "", "", "0", "", "", "", "1"));
			Rows.Add (new AtomsListRow(		"WAS_IN_JAIL", "吃过牢饭",		"吃过牢饭", "VERBPHRASE", "", "", "", "0", "", "", "", "5"));
			Rows.Add (new AtomsListRow(		"WEARS_SECOND_HAND_CLOTHES", "穿着二手衣服",		"穿着二手衣服", "VERBPHRASE", "", "", "STYLE", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"WILL_ALWAYS_BE_ALONE", "将孤独终老",		"", "VERBPHRASE", "", "", "FAT", "0", "", "", "", "10"));
			Rows.Add (new AtomsListRow(		"WILL_BE_DAMNED_FOR_ETERNITY", "将被永世诅咒",		"", "VERBPHRASE", "", "", "", "0", "", "", "God", "10"));
			Rows.Add (new AtomsListRow(		"WILL_MURDER_FOR_A_SEAT_RESERVATION", "抢座位的时候捅死人了",		"", "VERBPHRASE", "", "", "", "0", "", "Train", "", "10"));
			Rows.Add (new AtomsListRow(		"WILL_REINCARNATE_AS_A_PIGEON", "会投胎成一只鸽子",		"", "VERBPHRASE", "", "", "", "0", "", "Heaven", "", "11"));
			Rows.Add (new AtomsListRow(		"WILL_SOON_KICK_THE_BUCKET", "马上就要嗝屁了",		"", "VERBPHRASE", "", "", "AGE", "0", "", "", "", "10"));
			// Its last argument, "25", is the largest in the VERBPHRASE block; every other row in
			// the block passes at most "21".
			Rows.Add (new AtomsListRow(		"WANTS_SOME_WANG", "想来点丁丁",		"想来点丁丁", "VERBPHRASE", "", "", "", "0", "", "", "LoWang", "25"));
			Rows.Add (new AtomsListRow(		"BRINGS_INSULTS_TO_A_SWORDFIGHT", "打不过就骂人",		"打不过就骂人", "VERBPHRASE", "", "", "", "0", "", "", "LoWang", "10"));
			Rows.Add (new AtomsListRow(		"MOVES_LIKE_A_PREGNANT_YAK", "动起来就像是一头大肚子牦牛",		"", "VERBPHRASE", "", "", "", "0", "", "", "LoWang", "5"));
			Rows.Add (new AtomsListRow(		"WILL_BE_CHOPPED_TO_BITS", "会被剁成像素点",		"", "VERBPHRASE", "", "", "WEAKNESS", "0", "", "", "LoWang", "10"));
			Rows.Add (new AtomsListRow(		"IS_AFRAID_OF_MY_MINIGUN", "害怕我的机关枪",		"害怕我的机关枪", "VERBPHRASE", "", "", "WEAKNESS", "0", "", "", "Sam", "10"));
			Rows.Add (new AtomsListRow(		"IS_NOT_SERIOUS", "一点也不认真",		"一点也不认真", "VERBPHRASE", "", "", "", "0", "", "", "Sam", "20"));
			// Last Add, index 233. A new row appended after this one also needs a new enum member
			// and rowNames entry at the end. Without the member, the row cannot be reached by name
			// or enum. A member without a row points past the end of Rows.
			Rows.Add (new AtomsListRow(		"CAN_LICK_MY_LEAD", "可以给我跪舔了",		"", "VERBPHRASE", "", "", "", "0", "", "", "Sam", "7"));
		}

		/// <summary>
		/// Holds the shared instance in a static readonly field. The runtime runs this initializer
		/// once, no later than the first read of the field, and that read happens through Instance,
		/// so the 234 rows are built a single time.
		/// </summary>
		static class NestedAtomsList
		{
			/// <summary>
			/// Readonly, so the reference cannot be replaced after type initialization; the list it
			/// owns can still be changed.
			/// </summary>
			internal static readonly AtomsList instance = new AtomsList();
		}

		/// <summary>
		/// Every read returns the same object, because the constructor is private and this is the
		/// only place that exposes an AtomsList.
		/// </summary>
		public static AtomsList Instance
		{
			get
			{
				return NestedAtomsList.instance;
			}
		}

		/// <summary>
		/// Parses the name with Enum.Parse, which needs an exact, case-sensitive member name. For
		/// example, "SIR" gives rowIds.SIR with value 21, and the method returns Rows[21] typed as
		/// IGoogle2uRow. An unknown or empty name throws ArgumentException. A null name throws
		/// ArgumentNullException, which is a subclass of it. Both are caught, logged, and end in a
		/// null result.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			// Starts as null so that a caught exception leaves null as the return value.
			IGoogle2uRow row = null;

			try
			{
				// Enum.Parse returns a boxed rowIds, and the int cast unboxes it as the enum's
				// underlying int. A numeric string such as "5" also parses and reads Rows[5]. A
				// number outside 0 to 233 parses without error, but the indexer then throws
				// ArgumentOutOfRangeException, which derives from ArgumentException and is caught
				// below.
				row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (System.ArgumentException)
			{
				// Logs the rejected input and falls through with row still null, so every caller
				// has to handle a null result.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}

			return row;
		}

		/// <summary>
		/// Casts the enum to its integer and reads that position of Rows directly, with no parsing.
		/// For any declared member, the index is in range, because the constructor adds exactly one
		/// row per member in declaration order.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			// Null until the indexer succeeds.
			IGoogle2uRow row = null;

			try
			{
				row = Rows[(int)in_RowID];
			}
			catch (System.Collections.Generic.KeyNotFoundException k)
			{
				Debug.LogError(in_RowID + " not found: " + k.Message);
			}

			return row;
		}

		/// <summary>
		/// Does the same positional lookup as the enum overload of GetGenRow. It returns the
		/// concrete AtomsListRow, so callers need no cast from IGoogle2uRow. For example,
		/// GetRow(rowIds.ACTS_LIKE) reads Rows[125], the first PREDICATE row.
		/// </summary>
		public AtomsListRow GetRow(rowIds in_RowID)
		{
			// Null until the indexer succeeds.
			AtomsListRow row = null;

			try
			{
				row = Rows[(int)in_RowID];
			}
			catch (System.Collections.Generic.KeyNotFoundException k)
			{
				Debug.LogError(in_RowID + " not found: " + k.Message);
			}

			return row;
		}

		/// <summary>
		/// String counterpart of GetRow, with the same parsing, catch and null result as
		/// GetGenRow(string). For example, GetRow("IS") parses to 137 and returns the row added at
		/// that position.
		/// </summary>
		public AtomsListRow GetRow(string in_RowString)
		{
			// Stays null when the parse or the indexer throws an ArgumentException.
			AtomsListRow row = null;

			try
			{
				 // Parses and unboxes exactly as in GetGenRow(string), so numeric strings and
				 // out-of-range numbers behave the same way here.
				 row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (System.ArgumentException)
			{
				// Same message as the generic overload. It is also logged for an out-of-range
				// numeric string, because that failure is caught as an ArgumentException.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}

			return row;
		}
	}
}
