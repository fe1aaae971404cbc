/*
 * Shows one localized hint in MyText when the object awakes, picked from either a serious or a
 * silly list. Static counters survive scene loads, so the running silly-to-serious ratio steers
 * later picks toward TargetRatioSillyToSirious. Static last-used indices keep the same hint from
 * showing twice in a row. Start pads the text with a newline when it spans an even number of
 * lines. In tutorial mode the object hides itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class HintsController : MonoBehaviour
{
    [System.Serializable]
    public class ColorByScene
    {
        public string SceneName;
        public Color _Color;
    }

    #region SINGLETON
    private static HintsController _Instance;
    public static HintsController Instance
    {
        get
        {
            return _Instance;
        }
    }
    #endregion

    public Text MyText;

    public StringList SeriousHints = new StringList();

    public StringList SillyHints = new StringList();

    /// <summary>
    /// These are static so counts and last picks carry across every instance and scene in the
    /// session.
    /// </summary>
    static int TotalSirious = 0;
    static int TotalSilly = 0;

    static int LastUsedSeriousID = -1;
    static int LastUsedSillyID = -1;

    public float TargetRatioSillyToSirious = 0.2f;
    public float MaxRatioSpread = 0.02f;

    [Header("Debug only")]
    public float CurrentRatio = -1;

    public List<ColorByScene> TextColorByScene = new List<ColorByScene>();

    public bool DoAwakeAgain = false;

    void Awake()
    {
        _Instance = this;

        if (MyText)
        {
            bool SeriousRandom = true;
            StringList hintsToChooseFrom = SeriousHints;
            int lastUsedIndex = LastUsedSeriousID;

            TargetRatioSillyToSirious = Mathf.Clamp(TargetRatioSillyToSirious, 0.0f, 1.0f);
            MaxRatioSpread = Mathf.Clamp(MaxRatioSpread, 0.0f, 1.0f);

            // The ratio is computed only once both counts exceed one. Until then CurrentRatio
            // keeps its previous value (-1 at first), and the choice rests on the random draw
            // alone.
            if (TotalSilly > 1 && TotalSirious > 1)
            {
                CurrentRatio = (float)TotalSilly / (float)TotalSirious;
            }

            bool shouldDoSilly = Random.value <= TargetRatioSillyToSirious;

            // Outside the allowed band the ratio overrides the random draw. Example: with target
            // 0.2 and spread 0.02, 3 silly to 10 serious gives 0.3 > 0.22, which forces serious. 2
            // silly to 20 serious gives 0.1 < 0.18, which forces silly.
            if (CurrentRatio != -1 && CurrentRatio > TargetRatioSillyToSirious + MaxRatioSpread)
            {
                shouldDoSilly = false;
            }
            else if (CurrentRatio != -1 && CurrentRatio < TargetRatioSillyToSirious - MaxRatioSpread)
            {
                shouldDoSilly = true;
            }

            if (shouldDoSilly)
            {
                hintsToChooseFrom = SillyHints;
                SeriousRandom = false;
                lastUsedIndex = LastUsedSillyID;
            }

            if (SeriousRandom)
            {
                TotalSirious++;
            }
            else
            {
                TotalSilly++;
            }

            if (hintsToChooseFrom.List.Count > 0)
            {
                int index = 0;

                int tryCount = 10;

                // With exactly two hints, the one not shown last time is taken directly, without
                // random retries.
                if (hintsToChooseFrom.List.Count == 2 && lastUsedIndex >= 0)
                {
                    index = 1 - lastUsedIndex;
                }
                else if (hintsToChooseFrom.List.Count >= 2)
                {
                    // Redraws while the index equals the last one. It gives up after eleven
                    // matching redraws, so a repeat stays possible but unlikely.
                    while ((index = Random.Range(0, hintsToChooseFrom.List.Count)) == lastUsedIndex)
                    {
                        tryCount--;
                        if (tryCount < 0)
                        {
                            break;
                        }
                    }
                }

                index = Mathf.Clamp(index, 0, hintsToChooseFrom.List.Count - 1);

                MyText.text = "提示:\n" + ScriptLocalization.Get(hintsToChooseFrom.List[index]);

                // The first entry matching the active scene wins. With no match, the text keeps
                // its current color.
                foreach (var item in TextColorByScene)
                {
                    if (item.SceneName == SceneManagerHelper.ActiveSceneName)
                    {
                        MyText.color = item._Color;

                        break;
                    }
                }

                if (SeriousRandom)
                {
                    LastUsedSeriousID = index;
                }
                else
                {
                    LastUsedSillyID = index;
                }
            }
            else
            {
                MyText.text = string.Empty;
            }
        }

        if (GameSettings.Instance.IsTutorial())
        {
            Hide();
        }
    }

    void Start()
    {
        if (MyText)
        {
            Canvas.ForceUpdateCanvases();

            float lineHeight = MyText.fontSize * MyText.lineSpacing;

            if (MyText.rectTransform.rect.height > 0 && lineHeight > 0)
            {
                // Estimates the rendered line count from the rect height after ForceUpdateCanvases
                // has applied layout. Example: height 90 with lineHeight 30 gives ceil(2.75) = 3,
                // which is odd, so no padding. Height 60 gives ceil(1.75) = 2, which is even, so a
                // newline is appended.
                float linesNumber = MyText.rectTransform.rect.height / lineHeight;

                float roundedLinesNumber = Mathf.Ceil(linesNumber - 0.25f);

                if (roundedLinesNumber > 0 && roundedLinesNumber % 2 == 0)
                {
                    MyText.text += "\n";
                }
            }
        }
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
