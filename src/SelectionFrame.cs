/*
 * Draws the frame around the selection wheel and its two pointing hands. SetFrameIndex swaps in a
 * sprite set, OnSelect briefly widens one hand, OnApprove switches both hands to the OK pose, and
 * ShowHands and HideHands slide them in and out. OnFallDownFinished restores the pointing pose and
 * the hidden hand position so the next rise starts from the same layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionFrame : MonoBehaviour
{
    public static SelectionFrame Instance;

    public Image LeftHand;
    public Image RightHand;

    public Button LeftButton;
    public Button RightButton;

    private RectTransform ToResize;

    private Image ThisFrame;

    public Sprite HandPointing;
    public Sprite HandOK;

    private float DefaultSize;
    private float CurrentSize;
    /// <summary>
    /// The width a hand grows towards during the select animation.
    /// </summary>
    private float SelectSize = 65F;

    public FrameSprites[] Frames;
    private int FrameIndex;

    private float ShowTime = 0.3F;

    [System.Serializable]
    public class FrameSprites
    {
        public Sprite Frame;

        public Sprite HandPointing;
        public Sprite HandOK;
    }

    private void Awake()
    {
        Instance = this;

        // The hand's starting width doubles as its hidden x offset: ShowHands moves the hands to 0
        // and HideHands moves them back to this value.
        DefaultSize = LeftHand.rectTransform.sizeDelta.x;

        ThisFrame = GetComponent<Image>();
        // The frame starts 300 units below its resting place.
        ThisFrame.rectTransform.anchoredPosition = new Vector2(0F, -300F);

        Vector2 temp = LeftHand.rectTransform.anchoredPosition;
        temp.x = DefaultSize;

        LeftHand.rectTransform.anchoredPosition = temp;
        RightHand.rectTransform.anchoredPosition = temp;
    }

    public void SetFrameIndex(int index)
    {
        FrameIndex = index;

        // index must lie within Frames; the chosen hand sprites also serve later for OnApprove and
        // OnFallDownFinished.
        HandPointing = Frames[FrameIndex].HandPointing;
        HandOK = Frames[FrameIndex].HandOK;
        ThisFrame.sprite = Frames[FrameIndex].Frame;
        LeftHand.sprite = HandPointing;
        RightHand.sprite = HandPointing;
    }

    // Select Animation
    public void OnSelect(int index)
    {
        // Both hands return to the default width first, so an unfinished earlier pulse cannot
        // leave one of them enlarged.
        LeftHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);
        RightHand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultSize);

        // A negative index animates the left hand; zero or above animates the right.
        ToResize = (index < 0) ? LeftHand.rectTransform : RightHand.rectTransform;

        CurrentSize = ToResize.sizeDelta.x;
        // The ping-pong runs the factor from 0 to 1 and back over 0.1 s each way. Example: a width
        // of 40 at factor 0.5 becomes 40 + (65 - 40) * 0.5 = 52.5.
        LeanTween.value(gameObject, OnUpdate, 0F, 1F, 0.1F).setLoopPingPong(1);
    }

    private void OnUpdate(float factor)
    {
        ToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentSize + ((SelectSize - CurrentSize) * factor));
    }

    public void HideHands()
    {
        LeanTween.moveX(LeftHand.rectTransform, DefaultSize, ShowTime);
        LeanTween.moveX(RightHand.rectTransform, DefaultSize, ShowTime);
    }

    public void ShowHands()
    {
        LeanTween.moveX(LeftHand.rectTransform, 0F, ShowTime);
        LeanTween.moveX(RightHand.rectTransform, 0F, ShowTime);
    }

    public void OnApprove()
    {
        LeftHand.sprite = HandOK;
        RightHand.sprite = HandOK;
    }

    public void OnFallDownFinished()
    {
        Vector2 temp = ThisFrame.rectTransform.anchoredPosition;
        temp.x = 0F;

        ThisFrame.rectTransform.anchoredPosition = temp;

        LeftHand.sprite = HandPointing;
        RightHand.sprite = HandPointing;

        temp = LeftHand.rectTransform.anchoredPosition;
        temp.x = DefaultSize;

        LeftHand.rectTransform.anchoredPosition = temp;
        RightHand.rectTransform.anchoredPosition = temp;
    }

    public void EnableHandButtons(bool enabled)
    {
        LeftButton.interactable = enabled;
        RightButton.interactable = enabled;
    }
}
