/*
 * Drives one side's turn controls: sliding pass, tea and hand panels plus a set of hand buttons.
 * Awake caches the GentelmanButton components, locks every control and stores the instance in the
 * static Left or Right slot chosen by IsLeft. OnTurn uses LeanTween to slide the panels on or off
 * screen and sets which controls can be pressed from turn ownership, locality and what was already
 * used. OnDrinkTea and OnHandUsed later move the same HandAndTea panel within the turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardsUI : MonoBehaviour
{
    public static CardsUI Left;
    public static CardsUI Right;

    public RectTransform Pass;
    public RectTransform Tea;
    public RectTransform Hand;
    public RectTransform HandAndTea;

    public Button[] HandButtons;

    private GentelmanButton PassButton;
    private GentelmanButton TeaButton;
    private GentelmanButton HandButton;

    public bool IsLeft;

    /// <summary>
    /// These are x targets for LeanTween.moveX. The more negative values slide the wider HandAndTea
    /// panel further out of view than the Pass panel.
    /// </summary>
    float DisabledXOffset = -5f;
    float DisabledXLongOffset = -246;

    float EnabledXOffset = 4f;
    float EnabledNotMyTurnXOffset = -237;


    float SlideTime = 0.5f;

    Vector2 AnchoredPosition = new Vector2(0, 0);

    void Awake()
    {
        PassButton = Pass.GetComponent<GentelmanButton>();
        TeaButton = Tea.GetComponent<GentelmanButton>();
        HandButton = Hand.GetComponent<GentelmanButton>();

        // Controls stay locked until OnTurn or SetInteractable grants input.
        SetInteractable(false);

        if (IsLeft)
        {
            Left = this;
        }
        else
        {
            Right = this;
        }
    }

    public void SetInteractable(bool interactable)
    {
        PassButton.interactable = interactable;
        TeaButton.interactable = interactable;
        HandButton.interactable = interactable;

        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = interactable;
        }
    }

    /// <summary>
    /// Unlike SetInteractable, this leaves the pass, tea and hand group buttons unchanged.
    /// </summary>
    public void SetHandInteractable(bool interactable)
    {
        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = interactable;
        }
    }

    public void OnRound()
    {
        PassButton.Refresh();
        TeaButton.Refresh();
        HandButton.Refresh();
    }

    public void OnTurn(bool myTurn, bool imLocal = true, bool usedTee = false, bool handUsed = false)
    {
        LeanTween.moveX(Pass, myTurn ? EnabledXOffset : DisabledXOffset, SlideTime);
        // Example: on the local player's turn with the hand unused, the panel goes to 4. On a
        // remote player's turn, or after the hand was used, it goes to -237. When it is not this
        // side's turn, it goes to -246.
        LeanTween.moveX(HandAndTea, myTurn ? (imLocal && !handUsed ? EnabledXOffset : EnabledNotMyTurnXOffset) : DisabledXLongOffset, SlideTime);

        PassButton.interactable = myTurn && imLocal;
        // Once usedTee is true, tea stays locked for the rest of the turn while the other controls
        // open.
        TeaButton.interactable = myTurn && imLocal && !usedTee;
        HandButton.interactable = myTurn && imLocal;

        for (int i = 0; i < HandButtons.Length; i++)
        {
            HandButtons[i].interactable = myTurn && imLocal;
        }
    }

    public void OnDrinkTea(bool imLocal = true)
    {
        // Locks every control first. For the local player the panel is then brought fully on
        // screen.
        SetInteractable(false);

        HandButton.Refresh();

        if (imLocal)
        {
            LeanTween.moveX(HandAndTea, EnabledXOffset, SlideTime);
        }
    }

    public void OnHandUsed()
    {
        HandButton.OnUsed();

        // Moves to the same x as a remote player's turn.
        LeanTween.moveX(HandAndTea, EnabledNotMyTurnXOffset, SlideTime);
    }

    public void EnableFinish(bool enable = true)
    {
        PassButton.interactable = enable;
    }

    public void EnableTea(bool enable = true)
    {
        TeaButton.interactable = enable;
    }
}
