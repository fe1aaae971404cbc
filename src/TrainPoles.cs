/*
 * Sends a random pole across the view after a delay of 2 to 9 whole seconds and plays a pole
 * sound. Each pass jumps the pole to PosX, tweens it to -PosX and then schedules the next pass.
 */
using UnityEngine;

public class TrainPoles : MonoBehaviour
{
    public GameObject[] Poles;

    Vector3 Pos;
    public float PosX = 6;

    private void Start()
    {
        if (Poles != null && Poles.Length > 0)
        {
            // Only x is overridden, so every pass uses the first pole's y and z.
            Pos = Poles[0].transform.localPosition;
            Pos.x = PosX;

            SetupRandomPoleToPass();
        }
    }

    void SetupRandomPoleToPass()
    {
        LeanTween.delayedCall(Random.Range(2, 10), () =>
        {
            PassPole(Poles[Random.Range(0, Poles.Length)]);
        });
    }

    void PassPole(GameObject pole)
    {
        if (gameObject == null)
        {
            return;
        }

        SoundManager.Instance.PlaySceneSound(SceneController.Instance.SceneName, "Pole");
        pole.transform.localPosition = Pos;

        LeanTween.moveLocalX(pole, -1 * PosX, 0.5f).setOnComplete(() => 
        {
            SetupRandomPoleToPass();
        });
    }
}
