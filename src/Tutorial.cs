/*
 * Steps through two tutorial screens on left mouse clicks and tells GameBaseController when both
 * are done. Play resets the phase and shows the first screen; each click in Update advances the
 * phase. Phase 0 swaps to the second screen, and phase 1 hides it and reports completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// 0 and 1 are the screens shown; 2 means finished.
    /// </summary>
    int Phase;

    bool Finished;

    public GameObject Tutorial1;
    public GameObject Tutorial2;

    // Use this for initialization
    void Start ()
    {

    }

    public void Play()
    {
        print("tutorial start ");

        Phase = 0;
        Tutorial1.SetActive(true);
        Tutorial2.SetActive(false);
    }

    void OnPhaseFinished()
    {
        switch (Phase)
        {
            case 0:
                Tutorial1.SetActive(false);
                Tutorial2.SetActive(true);
                Phase++;
                break;
            case 1:
                Tutorial2.SetActive(false);
                Phase++;
                GameBaseController.Instance.OnTutorialFinished();
                break;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Ignores clicks after completion, so OnTutorialFinished is called only once.
        if(Phase > 1)
        {
            return;
        }

		if(Input.GetMouseButtonDown(0))
        {
            OnPhaseFinished();
        }
	}
}
