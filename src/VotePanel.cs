/*
 * Shows incoming votes for two players as two scrolling lists of entries, plus a pair of fists
 * that grow toward the leading side and a hat that shakes on each vote. AddEntryLeft and
 * AddEntryRight add a numbered entry, shift the shared Votes balance and animate the fists and
 * hat. AddNotification posts a message to both lists without counting it as a vote. Show and Hide
 * slide the panel between its hidden position and y 0, and Clear removes every entry and resets
 * the counters and fists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VotePanel : MonoBehaviour {
    public static VotePanel Instance;
	/// <summary>
	/// Replaced in Awake with the panel's own x and a y of -600.
	/// </summary>
	static Vector2 HiddenPosition = new Vector2(0, -300);
    public static Color VoteLeftColor = HexToColor("00C914");
    public static Color VoteRightColor = HexToColor("009DFF");
    public static Color NotificationColor = HexToColor("F0A521");

    public AnimationCurve ShakeCurve;
	public ScrollRect LeftScrollRect;
	public ScrollRect RightScrollRect;
	public GameObject VotePanelEntryLeftPrefab;
	public GameObject VotePanelEntryRightPrefab;
	public List<VotePanelEntry> Entries = new List<VotePanelEntry>();
    public RectTransform FistLeft;
    public RectTransform FistRight;
    public Image PortraitLeft;
    public Image PortraitRight;
    public Text TextLeft;
    public Text TextRight;
    public RectTransform TwitchHat;

    float MoveFistStep = 10;

    bool PerfomingHatAnimation;

    Vector2 FistDefaultSize;
    Vector2 FistLeftSize;
    Vector2 FistRightSize;
    /// <summary>
    /// Left votes minus right votes; a positive value means the left side leads.
    /// </summary>
    int Votes;
    int VotesLeft;
    int VotesRight;

    RectTransform Rect;

    int LeanTweenId = -1;

    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        // Parses an RRGGBB string, for example FF8000 into 255, 128, 0, and returns the colour
        // with alpha 0.
        return new Color32(r, g, b, 0);
    }

    void Awake ()
    {
        Instance = this;

		if (VotePanelEntryLeftPrefab)
		{
			// The prefabs serve as inactive templates; AddEntry clones them and activates each
			// copy.
			VotePanelEntryLeftPrefab.SetActive(false);
		}

		if (VotePanelEntryRightPrefab)
		{
			VotePanelEntryRightPrefab.SetActive(false);
		}

		Rect = GetComponent<RectTransform>();

        HiddenPosition = Rect.anchoredPosition;
        HiddenPosition.y = -600;
        Rect.anchoredPosition = HiddenPosition;

        // Both target widths are later derived from the left fist's starting size.
        FistDefaultSize = FistLeftSize = FistLeft.sizeDelta;
        FistRightSize = FistRight.sizeDelta;
        Votes = 0;
        VotesLeft = 0;
        VotesRight = 0;
    }

    void Start()
    {
        PortraitLeft.sprite = OSAnimationManager.Instance.GetPortrait(Google2u.GentelmenList.Instance.GetRow(GameSettings.Instance.GentelmanOneId));
        PortraitRight.sprite = OSAnimationManager.Instance.GetPortrait(Google2u.GentelmenList.Instance.GetRow(GameSettings.Instance.GentelmanTwoId));
    }

	void MoveFists()
	{
        // Each vote of lead changes the widths by MoveFistStep in opposite directions: with a
        // default width of 200 and Votes of 3, the left fist aims at 230 and the right at 170.
        FistLeftSize.x = FistDefaultSize.x + Votes * MoveFistStep;
        FistRightSize.x = FistDefaultSize.x - Votes * MoveFistStep;

        // Once the lead reaches 30 either way, no new tween starts, so the fists stop changing
        // beyond that point.
        if ((Votes < 30) && (Votes > -30))
        {
            LeanTween.cancel(LeanTweenId);
            LeanTweenId = LeanTween.value(gameObject, OnUpdateFists, 0, 1, 0.1f).uniqueId;
        }
    }

    /// <summary>
    /// Each update moves the current width by a factor-sized share of the remaining distance; as
    /// factor reaches 1 over 0.1 seconds, the width lands on its target.
    /// </summary>
    void OnUpdateFists(float factor)
    {
        Vector2 sizeLeft = FistLeft.sizeDelta;
        sizeLeft.x += (FistLeftSize.x - sizeLeft.x) * factor;
        FistLeft.sizeDelta = sizeLeft;

        Vector2 sizeRight = FistRight.sizeDelta;
        sizeRight.x += (FistRightSize.x - sizeRight.x) * factor;
        FistRight.sizeDelta = sizeRight;
    }

    void PerformHatAnimation()
    {
        // The flag stops votes that arrive mid-animation from stacking tweens; the sequence raises
        // the hat, shakes it, lowers it, then clears the flag.
        if (PerfomingHatAnimation) return;

        PerfomingHatAnimation = true;
        LeanTween.moveY(TwitchHat, 40, 0.05f).setOnComplete(() =>
        {
            LeanTween.rotateZ(TwitchHat.gameObject, 40, 0.25f).setDelay(0.05f).setEase(ShakeCurve).setOnComplete(
                () =>
            {
                LeanTween.moveY(TwitchHat, 30, 0.05f).setOnComplete(() =>
                {
                    PerfomingHatAnimation = false;
                });
            });
        });
    }

    public void AddEntryLeft(string nick, int score)
	{
        // The per-side count becomes the entry's number, so left entries read 1, 2, 3 regardless
        // of right votes.
        VotesLeft++;
        AddEntry(VotesLeft.ToString(), nick, score.ToString(), VoteLeftColor, true);
        Votes++;
        MoveFists();
        PerformHatAnimation();
    }

    public void AddEntryRight(string nick, int score)
    {
        VotesRight++;
        AddEntry(VotesRight.ToString(), nick, score.ToString(), VoteRightColor, false);
        Votes--;
        MoveFists();
        PerformHatAnimation();
    }

    void AddEntry(string nr, string nick, string score, Color color, bool left)
	{
		// Returns early when the left template is missing, whichever side the entry is for.
		if (!VotePanelEntryLeftPrefab) return;

        GameObject prefab = left ? VotePanelEntryLeftPrefab : VotePanelEntryRightPrefab;
        GameObject voteEntryObj = GameObject.Instantiate(prefab);
		voteEntryObj.SetActive(true);
		voteEntryObj.transform.SetParent(prefab.transform.parent);
		voteEntryObj.transform.position = prefab.transform.position;
		voteEntryObj.transform.rotation = prefab.transform.rotation;
		voteEntryObj.transform.localScale = prefab.transform.localScale;

        VotePanelEntry entry = voteEntryObj.GetComponent<VotePanelEntry>();
        entry.NrText.text = nr;
        entry.NickText.text = nick;

        color.a = 0;

        entry.NrText.color = color;
        entry.NickText.color = color;

        LeanTween.alphaText(entry.NrText.rectTransform, 1f, 0.25f);
        LeanTween.alphaText(entry.NickText.rectTransform, 1f, 0.25f);

        Entries.Add(entry);

        if(left)
        {
            // Entries counts both lists and notifications, so with 10 entries the list gets an
            // upward velocity of 1400.
            LeftScrollRect.velocity = new Vector2(0, (900 + Entries.Count * 50));
        }

        if(!left)
        {
            RightScrollRect.velocity = new Vector2(0, (900 + Entries.Count * 50));
        }
    }

    public void AddNotification(string msg)
    {
        // Calling with true and then false adds a copy to each list; the vote counters are left
        // unchanged.
        AddEntry("--", msg, "--", NotificationColor, true);
        AddEntry("--", msg, "--", NotificationColor, false);
    }

	public void Clear()
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			// Entries whose objects were already destroyed compare equal to null in Unity and are
			// skipped.
			if(Entries[i] != null)
            {
                Destroy(Entries[i].gameObject);
            }
		}

		Entries.Clear();

        FistLeft.sizeDelta = FistDefaultSize;
        FistRight.sizeDelta = FistDefaultSize;

        Votes = 0;
        VotesLeft = 0;
        VotesRight = 0;
    }
	
	void Update ()
	{
	}

    public void Show()
    {
        Rect.anchoredPosition = HiddenPosition;
        // The captions copy the sentence text of player 0 and player 1 at the moment the panel is
        // shown.
        TextLeft.text = GameBaseController.Instance.Players[0].SentenceUI.GetText();
        TextRight.text = GameBaseController.Instance.Players[1].SentenceUI.GetText();
        gameObject.SetActive(true);
        LeanTween.moveY(Rect, 0, 0.5f);
    }

    public void Hide()
    {
        // The object is deactivated only after the 0.5-second slide finishes.
        LeanTween.moveY(Rect, HiddenPosition.y, 0.5f).setOnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
