/*
 * Expands MySentence on pointer enter and collapses OpponentSentence on pointer exit, each only
 * when GameBaseController.Instance allows it for PlayerIndex, and logs a debug line when it does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HoverDetector : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int PlayerIndex = 0;
    public SentenceUI MySentence;
    public SentenceUI OpponentSentence;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GameBaseController.Instance.CanExpandOnHover(PlayerIndex))
        {
            Debug.Log("CanExpandOnHover");
            MySentence.Expand(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameBaseController.Instance.CanHideOnHover(PlayerIndex))
        {
            Debug.Log("CanHideOnHover");
            OpponentSentence.Expand(false);
        }
    }
}
