/*
 * Holds the tutorial lesson script as an in-memory table of rows, built once and shared through a
 * lazily created singleton. The private constructor fills Rows in a fixed order. The rowIds enum
 * and the rowNames array list the same keys in that same order, so an enum value's integer doubles
 * as the index into Rows. The GetRow and GetGenRow overloads find a row from either an enum value
 * or its name string. The string overloads log through Unity's Debug.LogError and return null when
 * the name cannot be parsed.
 */
using System;
using System.Collections.Generic;
namespace Google2u
{
/// <summary>
/// Implements IGoogle2uDB, so callers that hold only the interface can fetch rows through GetGenRow
/// and receive them as IGoogle2uRow.
/// </summary>
public sealed class TutorialBasicLesson : IGoogle2uDB
{
  /// <summary>
  /// Row keys in the same order as Rows, so entry i names Rows[i]. Adding, removing or reordering a
  /// row means changing this array, the rowIds enum and the constructor together.
  /// </summary>
  public string[] rowNames = new string[]
  {"basic", "r0p1", "r0p2", "r0p21", "r0p3", "r0p4", "r0p5", "r0p6", "r0p7", "r0p71", "r0p8", "r0p9", "r0p10", "r0p11", "r0p12", "r0p13", "r0p14", "r0p15", "r0p16", "r0p17", "r1p0", "r1p1", "r1p2", "r1p3", "r1p31", "r1p4", "r1p5", "r1p6", "r1p7", "r1p8", "r1p9", "r1p10", "r1p11", "r1p12", "r1p13", "r1p14", "r1p15", "r1p16", "prompt", "advanced", "ar1p1", "ar1p2", "ar1p3", "ar1p4", "ar1p5", "ar1p6", "ar1p7", "ar1p8", "ar1p9", "ar2p0", "ar2p1", "ar2p2", "ar2p3", "ar3p0", "ar3p1", "ar3p2", "ar3p3", "ar3p4", "ar3p5", "a4p0", "ar4p1", "ar4p2", "ar4p3", "ar4p4", "ar4p5", "a5p0", "ar5p1", "ar5p2", "ar5p3", "ar5p4", "a6p0", "a6p1", "a6p2", "a6p3", "a6p4", "a6p5", "a6p6", "a6p7", "finish"};
  /// <summary>
  /// Members are numbered implicitly from 0 in declaration order, so (int)rowIds.r0p2 is 2 and
  /// selects the third row added in the constructor. Names such as a4p0 and a5p0 must match the row
  /// keys exactly, because Enum.Parse matches names case-sensitively.
  /// </summary>
  public enum rowIds
  {
    basic, r0p1, r0p2, r0p21, r0p3, r0p4, r0p5, r0p6, r0p7, r0p71, r0p8, r0p9, r0p10, r0p11, r0p12, r0p13, r0p14, r0p15, r0p16, r0p17, r1p0, r1p1, r1p2, r1p3, r1p31, r1p4, r1p5, r1p6, r1p7, r1p8, r1p9, r1p10, r1p11, r1p12, r1p13, r1p14, r1p15, r1p16, prompt, advanced, ar1p1, ar1p2, ar1p3, ar1p4, ar1p5, ar1p6, ar1p7, ar1p8, ar1p9, ar2p0, ar2p1, ar2p2, ar2p3, ar3p0, ar3p1, ar3p2, ar3p3, ar3p4, ar3p5, a4p0, ar4p1, ar4p2, ar4p3, ar4p4, ar4p5, a5p0, ar5p1, ar5p2, ar5p3, ar5p4, a6p0, a6p1, a6p2, a6p3, a6p4, a6p5, a6p6, a6p7, finish
  }

  /// <summary>
  /// Filled by the constructor. Inserting or removing entries later would shift every following
  /// index away from its rowIds value.
  /// </summary>
  public List<TutorialBasicLessonRow> Rows = new List<TutorialBasicLessonRow>();

  /// <summary>
  /// Private by default, so the only instance is the one made by the nested holder below. Each row
  /// passes its key first, then a kind word (comment, setup, start, player, cpu, outro, prompt,
  /// both, goto), then further string columns. Several columns hold pipe-separated lists; for
  /// example, the outro row r0p17 holds two texts paired with "9|10".
  /// </summary>
  TutorialBasicLesson()
  {
    Rows.Add(new TutorialBasicLessonRow("basic", "comment", "孙贼，会喷人不?哥来教你怎么猥琐！", "1", "", "", "", "", "", "false", "false", "false", "0", ""));
    // Setup rows such as this one fill the pipe-separated list columns and write their three flag
    // columns in upper case, unlike the lower-case flags on every other kind of row.
    Rows.Add(new TutorialBasicLessonRow("r0p1", "setup", "", "", "", "", "YOUR_WIFE|IS_VERY_NAUGHTY|YOU|AND|LOOKS_LIKE|SOME_DIRTY_RAG|YOUR_FACE|YOUR_MATH_TEACHER|IS_DULL_AND_UGLY", "", "", "FALSE", "FALSE", "FALSE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p2", "comment", "每次侮辱都需要主语。我们从直接的东西开始。", "2", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p21", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p3", "player", "", "", "ATOM", "YOUR_WIFE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p4", "comment", "哥开始喷。憋怕，哥会温柔的。", "3", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p5", "cpu", "", "", "CLOUD", "YOUR_FACE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p6", "comment", "就是这样！好了，如果你有胆子的话，告诉我你对我老婆的看法。", "4", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p7", "player", "", "", "ATOM", "IS_VERY_NAUGHTY", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p71", "comment", "我觉得你可能是对的。我要嘲讽一下你的脸来回敬你。", "5", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p8", "cpu", "", "", "CLOUD", "IS_DULL_AND_UGLY", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p9", "comment", "你要是有连词也可以继续。", "6", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p10", "player", "", "", "ATOM", "AND", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p11", "comment", "我要放过你，结束这个句子。", "7", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p12", "cpu", "", "", "FINISH", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p13", "player", "", "", "ATOM", "LOOKS_LIKE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p14", "player", "", "", "ATOM", "YOU|SOME_DIRTY_RAG|YOUR_MATH_TEACHER", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p15", "comment", "现在我们换点东西侮辱，可以吗，孙贼?", "8", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p16", "player", "", "", "FINISH", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r0p17", "outro", "牛逼！我的自尊受到了伤害，孙贼！|做的不错，但蹩脚的侮辱商不到我的感情。", "9|10", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p0", "comment", "这次我可不会友好了。", "11", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p1", "comment", "说到手，你手上有两个附加侮辱组件。", "12", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p2", "setup", "", "", "", "", "YOUR_MOTHER|YOUR_COUSINS_CAR|THIS_PLACE|AND|SMELLS_OF|FARTED_ON|AND_I_HAVE_PROOF|SOME_DOG|A_MUPPET", "AND|AN_ORDINARY_PIGSTY", "A_PUBLIC_LOO|LOOKS_LIKE", "TRUE", "FALSE", "FALSE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p3", "comment", "你现在可以介绍这两个组件来结束侮辱。带感叹号的那个。", "13", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p31", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p4", "player", "", "", "ATOM", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p5", "cpu", "", "", "CLOUD", "THIS_PLACE|SOME_DOG", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p6", "player", "", "", "ATOM", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p7", "cpu", "", "", "HAND", "LOOKS_LIKE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p8", "comment", "你可以通过啜饮茶水来抽取两个侮辱组件替换手上的那些。", "14", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p9", "player", "", "", "TEA", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p10", "player", "", "", "ATOM", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p11", "cpu", "", "", "HAND", "A_PUBLIC_LOO", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p12", "player", "", "", "ATOM", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p13", "cpu", "", "", "FINISH", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p14", "player", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p15", "outro", "哎哟！正中要害！事后我要重新思考人生了。|你几个意思?那是喷我吗?", "15|16", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("r1p16", "comment", "你的基础训练结束了，孙贼。你现在可以继续进行，学习更复杂的喷人技巧了。", "17", "", "", "", "", "", "false", "false", "false", "0", ""));
    // Text rows are numbered in one running sequence, from 1 in the first row up to 30|31 in the
    // finish row. This prompt row is the only text row whose number column is empty.
    Rows.Add(new TutorialBasicLessonRow("prompt", "prompt", "进入促进课程?", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("advanced", "setup", "", "", "", "", "YOUR_BELOVED_AUNTIE|DOESNT_LIKE|SUPPORTS|CONTINUATION|DANCES_LIKE|SIR|WORKED_WITH|LOOKS_LIKE|AND", "AND|MISTER", "YOUR_HOUSE|IS_NOT_INTERESTING", "FALSE", "FALSE", "FALSE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p1", "comment", "首先，我会教你该做什么，如果你不知道要说啥。", "18", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p2", "comment", "这就是交流的意义。", "19", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p3", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p4", "player", "", "", "ATOM", "YOUR_BELOVED_AUNTIE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p5", "cpu", "", "", "HAND", "YOUR_HOUSE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p6", "player", "", "", "ATOM", "DANCES_LIKE|SUPPORTS|WORKED_WITH|LOOKS_LIKE", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p7", "cpu", "", "", "HAND", "IS_NOT_INTERESTING", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p8", "player", "", "", "ATOM", "CONTINUATION", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar1p9", "cpu", "", "", "FINISH", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar2p0", "setup", "", "", "", "", "SATAN|A_RED_ARSED_BABOON", "", "", "TRUE", "TRUE", "TRUE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar2p1", "comment", "你可以从之前组织起来的侮辱性语言开始这回合。", "20", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar2p2", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    // Rows of kind both put a value in the last column; here it is fast_no_finisher, and a6p6 uses
    // a different value. All other rows leave that column empty.
    Rows.Add(new TutorialBasicLessonRow("ar2p3", "both", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", "fast_no_finisher"));
    Rows.Add(new TutorialBasicLessonRow("ar3p0", "setup", "", "", "", "", "YOUR_HAT", "", "", "FALSE", "FALSE", "TRUE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar3p1", "comment", "人人都有弱点：如果你找出了它，就能借此给你对手的自尊来上狠狠一击。", "21", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar3p2", "comment", "假装我的弱点是审美吧。", "22", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar3p3", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar3p4", "player", "", "", "ATOM", "YOUR_HAT", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar3p5", "both", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", "fast_no_finisher"));
    Rows.Add(new TutorialBasicLessonRow("a4p0", "setup", "", "", "", "", "ELDERBERRIES", "", "", "FALSE", "FALSE", "TRUE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar4p1", "comment", "如果你对自己的喷人很专一，那你就能获得连击。", "23", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar4p2", "comment", "举个栗子，你可以连续好几次提起新鲜水果。", "24", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar4p3", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar4p4", "player", "", "", "ATOM", "ELDERBERRIES", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar4p5", "both", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", "fast_no_finisher"));
    Rows.Add(new TutorialBasicLessonRow("a5p0", "setup", "", "", "", "", "ELDERBERRIES", "", "", "FALSE", "FALSE", "TRUE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar5p1", "comment", "喷新鲜水果没什么错。再试一次——带上接骨木果。", "25", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar5p2", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar5p3", "player", "", "", "ATOM", "ELDERBERRIES", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("ar5p4", "both", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", "fast_no_finisher"));
    Rows.Add(new TutorialBasicLessonRow("a6p0", "comment", "\"粗鲁\"的侮辱是指那些特别……粗鲁的。", "26", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p1", "comment", "意思是它们至少能砍掉你对手15点自尊。", "27", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p2", "comment", "如果你在对手连续后用上一次，他们会忘掉侮辱的第一部分。", "28", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p3", "comment", "你能圆满完成吗?用我教你的所有手段喷得对手灵魂破碎吧。", "29", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p4", "setup", "", "", "", "", "ELDERBERRIES", "", "CONTINUATION", "TRUE", "TRUE", "TRUE", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p5", "start", "", "", "", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("a6p6", "both", "", "", "LOOPED", "", "", "", "", "false", "false", "false", "0", "连续"));
    // The goto row names another row key, a6p4, in its fifth argument, pointing back at that
    // earlier setup row.
    Rows.Add(new TutorialBasicLessonRow("a6p7", "goto", "", "", "a6p4", "", "", "", "", "false", "false", "false", "0", ""));
    Rows.Add(new TutorialBasicLessonRow("finish", "outro", "好了，孙贼，你的训练结束了。祝你吵得开心！|连教程都输了！这种壮举都不值得喷。", "30|31", "", "", "", "", "", "false", "false", "false", "0", ""));
  }

  /// <summary>
  /// Holds the singleton. Its static constructor runs the first time instance is read, so the table
  /// is built on first use of Instance. The runtime runs a type initializer only once, even under
  /// concurrent access.
  /// </summary>
  private class NestedTutorialBasicLesson
  {
    internal static readonly TutorialBasicLesson instance;
    static NestedTutorialBasicLesson()
    {
      instance = new TutorialBasicLesson();
    }
  }

  /// <summary>
  /// Every call returns the same object, and the first call pays for building all the rows.
  /// </summary>
  public static TutorialBasicLesson Instance
  {
    get
    {
      return NestedTutorialBasicLesson.instance;
    }
  }

  /// <summary>
  /// Finds a row by its key string: Enum.Parse turns the name into a rowIds value, and that value's
  /// integer is the list index.
  /// </summary>
  public IGoogle2uRow GetGenRow(string in_RowString)
  {
    IGoogle2uRow retVal = null;
    try
    {
      // Parsing is case-sensitive, so "Basic" fails. An unknown or empty name throws
      // ArgumentException, which is caught and logged, leaving retVal null. A null name throws
      // ArgumentNullException, a subclass of ArgumentException, so it takes the same path.
      retVal = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
    } catch (ArgumentException) {
      UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
    }
    return retVal;
  }

  /// <summary>
  /// Same lookup as GetRow(rowIds), but typed as the interface for callers that know only
  /// IGoogle2uDB.
  /// </summary>
  public IGoogle2uRow GetGenRow(rowIds in_RowID)
  {
    IGoogle2uRow retVal = null;
    try
    {
      // Uses the enum value directly as the index; for example, rowIds.r0p3 is 4 and returns the
      // row built with key "r0p3".
      retVal = Rows[(int)in_RowID];
    } catch (KeyNotFoundException knfe) {
      UnityEngine.Debug.LogError(in_RowID + " not found: " + knfe.Message);
    }
    return retVal;
  }

  /// <summary>
  /// Returns the concrete row type, so callers reach TutorialBasicLessonRow members without
  /// casting.
  /// </summary>
  public TutorialBasicLessonRow GetRow(rowIds in_RowID)
  {
    TutorialBasicLessonRow retVal = null;
    try
    {
      retVal = Rows[(int)in_RowID];
    } catch (KeyNotFoundException knfe) {
      UnityEngine.Debug.LogError(in_RowID + " not found: " + knfe.Message);
    }
    return retVal;
  }

  /// <summary>
  /// String overload of GetRow. Parsing and error handling match GetGenRow(string), logging and
  /// returning null when the name is not a rowIds member.
  /// </summary>
  public TutorialBasicLessonRow GetRow(string in_RowString)
  {
    TutorialBasicLessonRow retVal = null;
    try
    {
      retVal = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
    } catch (ArgumentException) {
      UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
    }
    return retVal;
  }
}
}
