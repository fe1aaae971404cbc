/*
 * Runs the in-game pause menu and its main-menu confirmation box, and exposes the canvas through a
 * static instance assigned in Awake. Pausing opens the menu and, outside multiplayer, pauses the
 * game. Resuming saves game state before hiding the menu. Choosing main menu only opens the
 * confirmation box: confirming saves and leaves, declining just closes the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so it stays null until a CanvasController has awoken; LoadingScreen reads
    /// its canvas scale through it.
    /// </summary>
    public static CanvasController Instance
    {
        get 
        { 
            return _Instance;
        }
    }

    private static CanvasController _Instance;
    
    public RectTransform Menu;
    public RectTransform ConfirmBox;   
    public Sprite GentelmanButton;
    public Sprite GentelmanButtonHighlighted;
    public Sprite GentelmanButtonPressed;
    
    public Button Pause;

    public Color ButtonHoverColor;
    public Color ButtonCorrectColor;
    public Color ButtonWrongColor;

    [HideInInspector]
    public Canvas MyCanvas;

    void Awake()
    {
        _Instance = this;
        MyCanvas = gameObject.GetComponent<Canvas>();
    }

    // Use this for initialization
    void Start()
    { 
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void SetResolutionMultiplier(float multiplier)
    {
        MyCanvas.scaleFactor = CameraController.Instance.Multiplier;
    }

    public void OnPause()
    {
        Menu.gameObject.SetActive(true);
        // Multiplayer games keep running behind the open menu; every other game type is paused.
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) GameBaseController.Instance.Pause();
    }

    public void OnResume()
    {
        GameState.Instance.Save();
        Menu.gameObject.SetActive(false);
        if (GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) GameBaseController.Instance.Resume();
    }

    public void OnMainMenu()
    {
        ConfirmBox.gameObject.SetActive(true);
    }

    public void OnConfirm()
    {
        GameState.Instance.Save();
        GameBaseController.Instance.OnMainMenu();
    }

    public void OnNonConfirm()
    {
        ConfirmBox.gameObject.SetActive(false);
    }

    public void EnablePause(bool enable)
    {
        Pause.interactable = enable;
    }
}
