/*
 * Singleton that owns the cloud's buttons. A press is forwarded to GameBaseController, and the
 * button then plays its used animation for the returned result. The other methods enable or
 * restrict the unused buttons, and find a button to focus. They also switch verbphrase, predicate
 * and finisher texts between forms, and press a button by atom ID on a player's behalf.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cloud : MonoBehaviour
{
    public CloudButton[] CloudButtons;

    [HideInInspector]
    public CloudButton Selected;

    // Singleton
    private static Cloud _Instance = null;
    /// <summary>
    /// Lazily creates a "Cloud" GameObject kept across scene loads when none exists. Awake replaces
    /// _Instance with the most recently awoken Cloud.
    /// </summary>
    public static Cloud Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new GameObject { name = "Cloud" }.AddComponent<Cloud>();
                DontDestroyOnLoad(_Instance);
            }

            return _Instance;
        }
    }

    void Awake()
    {
        _Instance = this;
    }

    // Cloud button presses
    public void OnCloudButton(int index)
    {
        bool correct = GameBaseController.Instance.OnCloudButton(index);
        // The controller's verdict decides whether the button shows the correct or the wrong
        // animation.
        CloudButtons[index].OnUsed(correct);
    }

    public void SetInteractable(bool interactable)
    {
        Debug.Log("Cloud.SetInteractable");

        for (int i = 0; i < CloudButtons.Length; ++i)
        {
            // Used buttons are skipped so they stay non-interactable.
            if (!CloudButtons[i].Used)
            {
                CloudButtons[i].Button.interactable = interactable;
            }
        }
    }

    public CloudButton GetFirstActiveButton()
    {
        // The selected button wins while it is active. Otherwise the first interactable button is
        // returned, or null when there is none.
        if (Selected != null && Selected.IsActive())
        {
            return Selected;
        }

        for (int i = 0; i < CloudButtons.Length; ++i)
        {
            if (CloudButtons[i].Button.interactable)
            {
                return CloudButtons[i];
            }
        }

        return null;
    }

    public void RefreshCloudToMatch(bool plural, bool alternative)
    {
        for (int i = 0; i < CloudButtons.Length; i++)
        {
            var button = CloudButtons[i];
            if (button && button.gameObject.activeInHierarchy)
            {
                var holder = button.AtomHolder;
                if (holder && holder.Atom)
                {
                    var text = button.Text;
                    if (text)
                    {
                        // Only verbphrase, predicate and finisher texts change. Object and
                        // connector texts are left as they are.
                        if (holder.Atom.IsVerbphrase() || holder.Atom.IsPredicate())
                            text.text = plural ? holder.Atom.TextPlural : holder.Atom.Text;
                        else if (holder.Atom.IsFinisher())
                            text.text = alternative ? holder.Atom.FinisherAlternative : holder.Atom.Text;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Enables unused buttons whose atom ID is listed and disables the rest. It returns the last
    /// enabled match; for example, if buttons 1 and 3 match, button 3 is returned. It returns null
    /// when nothing matches.
    /// </summary>
    public CloudButton LimitCloudTo(List<string> atoms)
    {
        CloudButton result = null;

        for (int i = 0; i < CloudButtons.Length; ++i)
        {
            if (!CloudButtons[i].Used)
            {
                if (atoms.Contains(CloudButtons[i].AtomHolder.Atom.ID))
                {
                    CloudButtons[i].Button.interactable = true;
                    result = CloudButtons[i];
                }
                else
                {
                    CloudButtons[i].Button.interactable = false;
                }
            }
        }

        return result;
    }

    public void ChooseFromCloud(List<string> atoms)
    {
        for (int i = 0; i < CloudButtons.Length; ++i)
        {
            // Presses only the first unused match, through the same path as a user click. If there
            // is no match, it logs an error and changes nothing.
            if (!CloudButtons[i].Used && atoms.Contains(CloudButtons[i].AtomHolder.Atom.ID))
            {
                OnCloudButton(i);
                return;
            }
        }

        Debug.LogError("Cloud.ChooseFromCloud: corresponding atom not found!");
    }
}
