/*
 * Places a hand image beside a target UI RectTransform and makes it bounce toward the target. Ini
 * parents the object to the target, positions and rotates it once, then slides the image in and
 * starts a ping-pong bounce. ShowHand re-runs this setup, HideHand slides the image out and
 * DestroyHand removes the hand. Update calls Ini every frame, so a hand whose target is assigned
 * later still initialises, and it turns the DoShow, DoHide and DoDestroy flags into single calls.
 */
using UnityEngine;
using UnityEngine.UI;

// For positioning of [Hand!] In [Sentences]...
public class ShortPointingHand : MonoBehaviour
{
    public bool FlipX;
    public float Rotate;
    public RectTransform TargetRectTransform;

    public Image MyHandImage;

    /// <summary>
    /// Id of the current bounce tween, or -1 when none is tracked; hiding and showing cancel the
    /// tween through this id.
    /// </summary>
    private int LeanTweanID = -1;

    public float BounceInterval = 1f;

    public bool DoDestroy;

    public bool DoShow;
    public bool DoHide;

    private void Awake()
    {
        MyHandImage.gameObject.SetActive(false);

        Ini();
    }

    bool WasIni;
    private void Ini()
    {
        // Runs once per show, and only after a target exists; ShowHand clears WasIni so this can
        // run again.
        if (!WasIni && TargetRectTransform)
        {
            MyHandImage.gameObject.SetActive(true);

            transform.SetParent(TargetRectTransform);

            transform.localScale = Vector3.one;

            // Converts the screen-space offset 2×(pivot−0.5)×size into a world vector by
            // subtracting the world point of the screen origin. A centred pivot of 0.5 gives zero,
            // and Start is the target's position minus this offset.
            Vector3 TopLeft = Camera.main.ScreenToWorldPoint(new Vector3((TargetRectTransform.pivot.x - 0.5f) * 2 * TargetRectTransform.sizeDelta.x, (TargetRectTransform.pivot.y - 0.5f) * 2 * TargetRectTransform.sizeDelta.y, 0))
                            - Camera.main.ScreenToWorldPoint(Vector3.zero);
            Vector3 Start = TargetRectTransform.position - TopLeft;

            // World-space length of the target's width, added to Start to place the hand beside
            // the target; FlipX negates it so the hand moves to the other side.
            Vector3 RightHalfWidth = Camera.main.ScreenToWorldPoint(new Vector3(TargetRectTransform.sizeDelta.x, 0, 0)) - Camera.main.ScreenToWorldPoint(Vector3.zero);


            // Normalises the angle into the 0 to 360 range: -90 gives a remainder of -90, and
            // adding 360 yields 270.
            float RotateMod360 = Rotate % 360;

            if (Rotate < 0)
            {
                RotateMod360 = 360 + RotateMod360;
            }


            // Between 45 and 135 degrees the hand is offset along the target's height instead of
            // its width; between 225 and 315 that height offset is negated.
            if (RotateMod360 > 45 && RotateMod360 < 135)  // Detect Up and Down
            {
                RightHalfWidth = Camera.main.ScreenToWorldPoint(new Vector3(0, TargetRectTransform.sizeDelta.y, 0)) - Camera.main.ScreenToWorldPoint(Vector3.zero);

                if (FlipX)
                {
                    RightHalfWidth.y = -RightHalfWidth.y;
                }
            }
            else if (RotateMod360 > 225 && RotateMod360 < 315)  // Flipped Horizontally
            {
                RightHalfWidth = -(Camera.main.ScreenToWorldPoint(new Vector3(0, TargetRectTransform.sizeDelta.y, 0)) - Camera.main.ScreenToWorldPoint(Vector3.zero));

                if (FlipX)
                {
                    RightHalfWidth.y = -RightHalfWidth.y;
                }
            }


            if (FlipX)
            {
                RightHalfWidth.x = -RightHalfWidth.x;
            }

            transform.position = Start + RightHalfWidth;



            if (!WasIni)
            {


                // Starts the image at an anchored x of Screen.width so the first tween slides it
                // in to 0. After that it bounces between 0 and the hand's own width.
                MyHandImage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width, MyHandImage.transform.GetComponent<RectTransform>().anchoredPosition.y);

                LeanTweanID = LeanTween.moveX(MyHandImage.transform.GetComponent<RectTransform>(),
                    0, BounceInterval)
                    .setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                    {

                        LeanTweanID = LeanTween.moveX(MyHandImage.transform.GetComponent<RectTransform>(),
                                                        transform.GetComponent<RectTransform>().sizeDelta.x, BounceInterval)
                                                        .setEase(LeanTweenType.easeInOutSine).setLoopPingPong().id;
                    }).id;
            }

            if (FlipX)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }

            // Quaternion.EulerAngles takes radians, hence the Deg2Rad conversion.
            transform.rotation = Quaternion.EulerAngles(0, 0, (RotateMod360) * Mathf.Deg2Rad);

            WasIni = true;
        }
    }



    public void ShowHand(RectTransform target, bool flipX)
    {
        TargetRectTransform = target;
        FlipX = flipX;

        // Only a hidden hand is re-initialised. While the hand is visible, the new target and flip
        // are stored but not applied until a later show.
        if (!MyHandImage.gameObject.GetActive())
        {
            if (LeanTweanID >= 0)
            {
                LeanTween.cancel(LeanTweanID);
                LeanTweanID = -1;
            }

            WasIni = false;

            Ini();
        }
    }

    public void HideHand()
    {
        if (LeanTweanID >= 0)
        {
            LeanTween.cancel(LeanTweanID);
            // Clearing the id here means a second HideHand during the slide-out hides the image at
            // once.
            LeanTweanID = -1;

            LeanTween.moveX(MyHandImage.transform.GetComponent<RectTransform>(),
                                    Screen.width, BounceInterval)
                                    .setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                                    {
                                        MyHandImage.gameObject.SetActive(false);
                                    });
        }
        else
        {
            MyHandImage.gameObject.SetActive(false);
        }
    }

    public void DestroyHand()
    {
        if (LeanTweanID >= 0)
        {
            LeanTween.cancel(LeanTweanID);

            // Slides out at twice HideHand's speed, then destroys the whole hand object rather
            // than just hiding the image.
            LeanTween.moveX(MyHandImage.transform.GetComponent<RectTransform>(),
                                    Screen.width, BounceInterval * 0.5f)
                                    .setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                                    {
                                        GameObject.Destroy(gameObject);
                                    });
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }


    private void Update()
    {
        Ini();


        if (DoDestroy)
        {
            DestroyHand();

            DoDestroy = false;
        }

        if (DoShow)
        {
            ShowHand(TargetRectTransform, FlipX);

            DoShow = false;
        }

        if (DoHide)
        {
            HideHand();

            DoHide = false;
        }
    }

}
