/*
 * Keeps a persistent overlay canvas holding an icon, reached through a static instance that is
 * found by name, created from Resources, or set in Awake. Show and Hide switch the whole object on
 * and off.
 */
using UnityEngine;

public class TwitchIconCanvas : MonoBehaviour
{
    private static TwitchIconCanvas _Instance;
    private Canvas MyCanvas;
    public RectTransform Icon;

    public static TwitchIconCanvas Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject TwitchIconCanvasGO = GameObject.Find("TwitchIconCanvas");
                if (!TwitchIconCanvasGO)
                {
                    TwitchIconCanvasGO = Instantiate(Resources.Load("TwitchIconCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
                    TwitchIconCanvasGO.name = "TwitchIconCanvas";
                    TwitchIconCanvasGO.transform.SetAsLastSibling();
                }
                if (TwitchIconCanvasGO)
                {
                    _Instance = TwitchIconCanvasGO.GetComponent<TwitchIconCanvas>();
                }
            }
            return (_Instance);
        }
    }

    protected void Awake()
    {
        _Instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(_Instance);
        MyCanvas = GetComponent<Canvas>();
    }

    void OnDestroy()
    {
        // Clearing the static makes the next Instance lookup search or create again.
        _Instance = null;
    }

    void Update()
    {
        // Runs only while the object is active; rebinds to the current main camera when a scene
        // change leaves the canvas without one.
        if (MyCanvas.worldCamera == null)
        {
            MyCanvas.worldCamera = Camera.main;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
