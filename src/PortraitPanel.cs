/*
 * Shows a player's portrait and place text. If the place text still reads as checking after about
 * three seconds of unscaled time, it is replaced once with the no-place text.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class PortraitPanel : MonoBehaviour
{
    public Text PortraitName;    
    public Image PortraitImage;
    public GameObject PortraitMultiStat;
    public Text PortraitWinLoseText;
    public Text PortraitAbandonedText;
    public Text PortraitPlaceText;
    public Image PortraitPlaceImage;    

    private bool WasSetUnrankedText = false;
    private float TimeOfChecking = 3f;

	void Awake()
    {
        PortraitPlaceText.text = ScriptLocalization.Get("OnlineMulti/CHECKING_PLACE");
    }

    void Update()
    {
        if (!WasSetUnrankedText)
        {
            // Each frame counts at most 1/60 s, so one long frame cannot end the wait early. At
            // low frame rates the wait lasts longer than 3 s.
            TimeOfChecking -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, 1f / 60f);
            if (TimeOfChecking <= 0f)
            {
                if (PortraitPlaceText.text == ScriptLocalization.Get("OnlineMulti/CHECKING_PLACE"))
                {
                    PortraitPlaceText.text = ScriptLocalization.Get("OnlineMulti/NO_PLACE");
                }
                WasSetUnrankedText = true;
            }
        }

    }
}
