/*
 * Drives a scrolling credits panel. OnEnable rewinds the scroll to the top and focuses the first
 * child Button. It swaps the main-menu music for the credits music and, when WithFadeIn is set,
 * makes Background and Logo transparent. Update then eases the colours back toward the values
 * Awake captured and ramps the scroll velocity toward ScrollSpeed, handing over to
 * SwitchToObjectOnEnd at the bottom. After FadeOut, Update fades the background, slides the panel
 * up and deactivates the object, and OnDisable fades the menu music back in while IsDestroying is
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CreditsScreen : MonoBehaviour
{
	/// <summary>
	/// RichTextCode and PresetCode are each split on braces and their segments are paired by
	/// position, so both strings need the same brace layout.
	/// </summary>
	[System.Serializable]
	public class TextStylePreset
	{
		public string RichTextCode = string.Empty;
		public string PresetCode = string.Empty;
	}

	public Image Background;
	public Image Logo;
	public bool WithFadeIn = true;
	public float ScrollSpeed = 100f;
	
	public GameObject MyViewport;
	public ScrollRect MyScrollRect;
	public Scrollbar MyScrollBar;
    public GameObject BeforeTextObject;
	public Text TextObject;
    public GameObject AfterTextObject;
	public GameObject SwitchToObjectOnEnd;

	/// <summary>
	/// Captured in Awake, which runs before the first OnEnable zeroes the alpha, so these keep the
	/// authored colours used as fade targets.
	/// </summary>
	private Color DefaultBackgroundColor = Color.white;
	private Color DefaultLogoColor = Color.white;
	private Color DefaultTextColor = Color.white;
	private bool IsDestroying = false;
	private bool DoFadeOut = false;

	public List<TextStylePreset> TextStylePresets = new List<TextStylePreset>();

	// Use this for initialization
	void Awake()
	{
		if (Background)
			this.DefaultBackgroundColor = this.Background.color;
		if (Logo)
			this.DefaultLogoColor = this.Logo.color;
		if (TextObject)
			this.DefaultTextColor = this.TextObject.color;
	}

	void Start()
	{
		// Spacers as tall as the viewport before and after the text let the credits start below
		// view and scroll fully out; the viewport height is read only once, here.
		LayoutElement layout = BeforeTextObject.GetComponent<LayoutElement>();
		if (layout)
		{
			layout.minHeight = ((RectTransform)MyViewport.transform).rect.height;
		}
		layout = AfterTextObject.GetComponent<LayoutElement>();
		if (layout)
		{
			layout.minHeight = ((RectTransform)MyViewport.transform).rect.height;
		}
		TextObject.text = ReplaceInText(TextObject.text);
	}

	/// <summary>
	/// Example: RichTextCode "&lt;b&gt;{}&lt;/b&gt;" with PresetCode "[b]{}[/b]" gives three
	/// segments each; the empty brace content equals richText and is skipped, so "[b]" becomes
	/// "&lt;b&gt;" and "[/b]" becomes "&lt;/b&gt;". Presets apply in list order to the running
	/// result.
	/// </summary>
	public string ReplaceInText(string source)
	{
		string result = source;

		result = result.Replace("@@@", string.Empty);

		char[] bracketCharacters = new char[] { '{', '}' };
		foreach (TextStylePreset textPreset in this.TextStylePresets)
		{
			string[] richCodes = textPreset.RichTextCode.Split(bracketCharacters);
			string[] presetCodes = textPreset.PresetCode.Split(bracketCharacters);

			string richText = string.Empty;
			int richTextBegin = textPreset.RichTextCode.IndexOf('{') + 1;
			int richTextEnd = textPreset.RichTextCode.LastIndexOf('}');
			if (richTextBegin < richTextEnd)
				richText = textPreset.RichTextCode.Substring(richTextBegin, richTextEnd - richTextBegin);

			List<string> otherRichCodes = new List<string>();
			List<string> otherPresetCodes = new List<string>();

			// With unequal segment counts the whole PresetCode is replaced by the whole
			// RichTextCode.
			if (richCodes.Length > 0 && richCodes.Length == presetCodes.Length)
			{
				for (int i = 0; i < richCodes.Length; ++i)
				{
					if (richCodes[i] == richText)
					{
						continue;
					}
					otherRichCodes.Add(richCodes[i]);
					otherPresetCodes.Add(presetCodes[i]);
				}
			}
			else
			{
				otherRichCodes.Add(textPreset.RichTextCode);
				otherPresetCodes.Add(textPreset.PresetCode);
			}

			for (int i = 0; i < otherRichCodes.Count; ++i)
			{
				result = result.Replace(otherPresetCodes[i], otherRichCodes[i]);
			}
		}

		return result;
	}

	void OnEnable()
	{
		this.DoFadeOut = false;
		this.MyScrollBar.value = 1f;
		this.MyScrollRect.normalizedPosition = new Vector2(this.MyScrollRect.normalizedPosition.x, 1f);
		if (EventSystem.current)
		{
			Button btn = this.GetComponentInChildren<Button>();
			if (btn)
			{
				EventSystem.current.SetSelectedGameObject(btn.gameObject);
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(null);
			}
		}

		((RectTransform)this.MyScrollRect.transform).anchorMin = new Vector2(0f, 0f);
		((RectTransform)this.MyScrollRect.transform).anchorMax = new Vector2(1f, 1f);

		MainMenuMusic.Get().FadeOut();
		CreditsMusic.Get().FadeIn();

		if (this.WithFadeIn)
		{
			if (this.Background)
			{
				Color c = this.DefaultBackgroundColor;
				c.a = 0f;
				this.Background.color = c;
			}
			if (this.Logo)
			{
				Color c = this.DefaultLogoColor;
				c.a = 0f;
				this.Logo.color = c;
			}
		}
	}

	void OnDestroy()
	{
		this.IsDestroying = true;
	}

	void OnDisable()
	{
		if (!this.IsDestroying)
		{
			MainMenuMusic.Get().FadeIn();
			CreditsMusic.Get().FadeOut();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Unscaled time keeps the fades running when Time.timeScale is 0. At 60 fps the fade-out
		// factor 8/60 keeps about 87% of the remaining alpha each frame, so alpha 1 drops below
		// 0.005 in roughly 37 frames.
		if (this.WithFadeIn)
		{
			if (this.DoFadeOut)
			{
				if (this.Background)
				{
					Color c = this.DefaultBackgroundColor;
					c.a = 0f;
					this.Background.color = Color.Lerp(this.Background.color, c, Time.unscaledDeltaTime * 8f);
				}

				if (this.Logo)
				{
				}

				// Moving the anchors toward y 1.5 to 2.5 slides the scroll rect above its parent;
				// OnEnable restores full stretch.
				if (this.TextObject)
				{
					((RectTransform)this.MyScrollRect.transform).anchorMin = Vector2.Lerp(((RectTransform)this.MyScrollRect.transform).anchorMin, new Vector2(0f, 1.5f), Time.unscaledDeltaTime * 2.5f);
					((RectTransform)this.MyScrollRect.transform).anchorMax = Vector2.Lerp(((RectTransform)this.MyScrollRect.transform).anchorMax, new Vector2(1f, 2.5f), Time.unscaledDeltaTime * 2.5f);
				}

				if (!this.Background || this.Background.color.a <= 0.005f)
				{
					this.gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				if (this.Background)
				{
					this.Background.color = Color.Lerp(this.Background.color, this.DefaultBackgroundColor, Time.unscaledDeltaTime * 2f);
				}
				if (this.Logo)
				{
					this.Logo.color = Color.Lerp(this.Logo.color, this.DefaultLogoColor, Time.unscaledDeltaTime);
				}

				if (this.TextObject)
				{
					this.TextObject.color = Color.Lerp(this.TextObject.color, this.DefaultTextColor, Time.unscaledDeltaTime);
					this.TextObject.lineSpacing = 1f;
				}
			}
		}
		else
		{
			// Without fade-in, FadeOut hides the panel on the very next frame.
			if (this.DoFadeOut)
			{
				this.gameObject.SetActive(false);
				return;
			}
		}

		if (DoFadeOut)
		{
			this.MyScrollRect.velocity = new Vector2(0f, 0f);
		}
		else
		{
			this.MyScrollRect.velocity = new Vector2(0f, Mathf.Lerp(this.MyScrollRect.velocity.y, this.ScrollSpeed, Time.unscaledDeltaTime * 0.1f));
		}

		if (this.SwitchToObjectOnEnd)
		{
			// A normalized y near 0 means the content has scrolled to its bottom.
			if (this.MyScrollRect.normalizedPosition.y <= 0.001f)
			{
				this.gameObject.SetActive(false);
				this.SwitchToObjectOnEnd.SetActive(true);
			}
		}
	}

	public void FadeOut()
	{
		this.DoFadeOut = true;
		MainMenuMusic.Get().FadeIn();
		CreditsMusic.Get().FadeOut();
	}
}
