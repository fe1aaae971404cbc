// Stand-in for Unity's UI and EventSystems (Graphic, Text, Image, Selectable, Button, Slider,
// Toggle, InputField, ScrollRect, layout components; EventSystem, pointer and selection events),
// written from the game's calls. Controls keep their state and raise real UnityEvents; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Imitates Unity's event system and UI controls: controls store their values and raise
	/// UnityEvents when those change, selection passes through EventSystem.SetSelectedGameObject to
	/// the deselect and then the select handlers, and nothing is laid out, drawn or animated.
	/// </summary>
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnDidApplyAnimationProperties() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
		public object currentInputModule { get; private set; }
		public GameObject selectedObject { get { return EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject; } }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public int clickCount { get; set; } = 1;
		public int pointerId { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;
		[NonSerialized] GameObject selected;
		public bool sendNavigationEvents = true;
		public static EventSystem current
		{
			get { return currentSystem != null ? currentSystem : (currentSystem = FindObjectOfType<EventSystem>()); }
			set { currentSystem = value; }
		}
		protected override void OnEnable() { currentSystem = this; }
		public GameObject currentSelectedGameObject { get { return selected; } }
		public GameObject firstSelectedGameObject;
		public bool alreadySelecting { get; private set; }
		/// <summary>
		/// Always true in this stub, unlike Unity, which reports whether the pointer is actually
		/// over an event-system object.
		/// </summary>
		public bool IsPointerOverGameObject() { return true; }
		public bool IsPointerOverGameObject(int pointerId) { return true; }
		public void SetSelectedGameObject(GameObject g) { SetSelectedGameObject(g, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject g, BaseEventData data)
		{
			if (alreadySelecting || g == selected) return;
			alreadySelecting = true;
			GameObject old = selected;
			selected = g;
			ExecuteEvents.Execute(old, data, ExecuteEvents.deselectHandler);
			ExecuteEvents.Execute(g, data, ExecuteEvents.selectHandler);
			alreadySelecting = false;
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData data);
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);
		public static EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);
		/// <summary>Calls the handler on each enabled component of the object that has it; a handler's
		/// exception is logged, as Unity does, and the others still run.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData data, EventFunction<T> f) where T : IEventSystemHandler
		{
			bool any = false;
			if (target == null) return false;
			foreach (T h in target.GetComponents<T>())
			{
				Behaviour b = h as Behaviour;
				if (b != null && !b.isActiveAndEnabled) continue;
				try { f(h, data); }
				catch (Exception e) { Debug.LogException(e); }
				any = true;
			}
			return any;
		}
	}
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }
		/// <summary>
		/// Both cross-fades set color at once and ignore the duration in this stub; Unity tweens
		/// the CanvasRenderer colour over time and leaves color unchanged.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}


	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;
		public bool alignByGeometry;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		/// <summary>
		/// A fixed estimate, not a font measurement as in Unity: "abcd" at size 14 gives 4 × 14 ×
		/// 0.5 = 28.
		/// </summary>
		public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return fontSize * lineSpacing * (1 + text.Count(c => c == '\n')); } }
		/// <summary>
		/// Counts only explicit newlines; Unity's text generator also counts lines made by
		/// wrapping.
		/// </summary>
		public int cachedTextGeneratorLineCount { get { return 1 + text.Count(c => c == '\n'); } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite;
		/// <summary>
		/// Reads and writes sprite itself here; Unity keeps a separate override that falls back to
		/// sprite when it is null.
		/// </summary>
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool preserveAspect;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Mask : UIBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public bool showMaskGraphic = true;
	}
	public class RectMask2D : UIBehaviour { }

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
		public bool useGraphicAlpha = true;
	}
	public class Outline : Shadow { }

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f }; }
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
	}

	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;
		public SpriteState spriteState;
		[NonSerialized] protected bool isPointerInside, isPointerDown, hasSelection;

		public virtual bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>()) if (!g.interactable) return false;
			return true;
		}
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
		}
		public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
		public virtual Selectable FindSelectableOnUp() { return navigation.selectOnUp; }
		public virtual Selectable FindSelectableOnDown() { return navigation.selectOnDown; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		public bool isOn
		{
			get { return m_IsOn; }
			// Switches the graphic's enabled flag; Unity fades the graphic's alpha instead, and
			// this stub has no toggle group.
			set { if (m_IsOn == value) return; m_IsOn = value; if (graphic != null) graphic.enabled = value; onValueChanged.Invoke(value); }
		}
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public RectTransform fillRect, handleRect;
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public float size = 0.2f;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float value { get { return m_Value; } set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true;
		public Scrollbar verticalScrollbar, horizontalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;
		/// <summary>
		/// Plain stored values in this stub: setting them moves no content and raises no
		/// onValueChanged, whereas Unity derives them from the content bounds.
		/// </summary>
		public float verticalNormalizedPosition { get; set; } = 1f;
		public float horizontalNormalizedPosition { get; set; }
		public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum InputType { Standard, AutoCorrect, Password }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public ContentType contentType;
		public LineType lineType;
		public InputType inputType;
		public bool readOnly;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } }
		[NonSerialized] bool focused;
		public bool isFocused { get { return focused; } }
		public int caretPosition { get; set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				// No character validation by contentType here, unlike Unity: an IntegerNumber
				// field accepts letters.
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string('*', v.Length) : v;
				onValueChanged.Invoke(v);
			}
		}
		/// <summary>
		/// Focuses at once; Unity activates the field on a later update.
		/// </summary>
		public void ActivateInputField() { focused = true; }
		public void DeactivateInputField() { if (focused) { focused = false; onEndEdit.Invoke(m_Text); } }
		public void Select(bool activate) { Select(); if (activate) ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }
		public void ForceLabelUpdate() { }
		/// <summary>What the host's `type` command does: focus, set the text, end the edit.</summary>
		public void TypeText(string value) { ActivateInputField(); text = value; DeactivateInputField(); }
	}

	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout;
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight;
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
	public class ContentSizeFitter : UIBehaviour { }
	public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution = new Vector2(800, 600); }
	public class GraphicRaycaster : UIBehaviour { }

	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			// Ignores the camera and the rect's plane and just offsets the rect's position by the
			// screen point, always returning true; Unity casts a ray onto the rectangle's plane
			// and can return false.
			worldPoint = rect.position + (Vector3)screenPoint;
			return true;
		}
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Both are empty, as this stub computes no layout.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform t) { }
		public static void MarkLayoutForRebuild(RectTransform t) { }
	}
}

namespace UnityEngine
{
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public class Font : Object { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
