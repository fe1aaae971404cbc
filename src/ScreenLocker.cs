/*
 * Provides a full-screen blocker canvas that persists across scene loads. Instance finds or
 * creates the canvas on first use, and Awake matches its scale to CanvasController's canvas. Show
 * and Hide toggle CatchRaycastObject, and Show also moves the canvas above its siblings.
 */
using UnityEngine;

public class ScreenLocker : MonoBehaviour {

    private const string CANVAS_NAME = "ScreenLockerCanvas";

    private static ScreenLocker _Instance;
    public static ScreenLocker Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject instance = GameObject.Find(CANVAS_NAME);

                if (!instance)
                {
                    // Creates the canvas from a Resources prefab of the same name when none exists
                    // in the scene; Awake runs during Instantiate and already stores the instance.
                    instance = Instantiate(Resources.Load(CANVAS_NAME), Vector3.zero, Quaternion.identity) as GameObject;
                    // Renaming drops Unity's "(Clone)" suffix so later GameObject.Find calls
                    // locate this object.
                    instance.name = CANVAS_NAME;
                    instance.transform.SetAsLastSibling();
                }

                if (instance)
                {
                    _Instance = instance.GetComponent<ScreenLocker>();
                }
            }
            return _Instance;
        }
    }

    public GameObject CatchRaycastObject;
    private Canvas MyCanvas;

    private bool WasIni;

    // Use this for initialization
    void Awake ()
    {
        _Instance = this;
        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(_Instance);

        MyCanvas = GetComponent<Canvas>();
        Ini();
	}

    void OnDestroy()
    {
        // Clearing the static lets the next Instance access find or recreate the canvas.
        _Instance = null;
    }

    private void Ini()
    {
        if (MyCanvas.worldCamera == null)
        {
            MyCanvas.worldCamera = Camera.main;
        }

        // WasIni makes the scale copy and the initial hiding happen once per component.
        if (!WasIni)
        {
            WasIni = true;
            MyCanvas.scaleFactor = CanvasController.Instance.MyCanvas.scaleFactor;
            CatchRaycastObject.SetActive(false);
        }
    }

    public void Show()
    {
        CatchRaycastObject.SetActive(true);
        // Moving to the last sibling draws it above other children of the same parent.
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        CatchRaycastObject.SetActive(false);
    }
}
