/*
 * Bobs each suitcase up by a fixed amount (0.2 in front, 0.15 behind) over one second, using a
 * random easing curve, and restarts when each tween ends.
 */
using UnityEngine;

public class TrainSuitcases : MonoBehaviour
{
    public GameObject[] FrontSuitcases;
    public GameObject[] BackSuitcases;

    public AnimationCurve[] SuitcaseCurves;

    private void Start()
    {
        for (int i = 0; i < FrontSuitcases.Length; i++)
        {
            SetupSuitcase(FrontSuitcases[i], 0.2f);
        }

        for (int i = 0; i < BackSuitcases.Length; i++)
        {
            SetupSuitcase(BackSuitcases[i], 0.15f);
        }
    }

    private void SetupSuitcase(GameObject suitcase, float offset)
    {
        // The target is taken from the current y on each call, so where each round ends depends on
        // the final value of the chosen curve.
        LeanTween.moveLocalY(suitcase, suitcase.transform.localPosition.y + offset, 1.0f).setEase(SuitcaseCurves[Random.Range(0, SuitcaseCurves.Length)]).setOnComplete(() => { SetupSuitcase(suitcase, offset); });
    }
}
