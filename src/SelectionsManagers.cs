/*
 * Runs the character-selection screen. For each of two sides it spawns one GentelmanToSelect per
 * row of the gentlemen list and builds a portrait column. The active side moves a red highlight
 * with the arrow keys and confirms with Return. Per-side state lives in GentelmanSelection
 * objects, with index 0 on the left and 1 on the right. An AController strategy decides whose
 * input is read and when the screen ends. In single-player and local multiplayer, one keyboard
 * picks both sides in turn. In networked multiplayer, each client drives its own side, sends
 * OnSelection and OnSelectionApprove RPCs, and mirrors the other side through OnRemoteSelection
 * and OnRemoteSelectionApprove. Once both sides approve, FadeOut runs a second later and
 * OnFadedOut loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// OnSelection places the figure on a side and enables its renderer and animator; OnDeselection
/// disables both again.
/// </summary>
public class GentelmanToSelect : MonoBehaviour
{
    public GentelmanSpritesheet Spritesheet;
    public Sprite Portrait;
    public int PortraitOffsetX;
    public int PortraitOffsetY;
    private OSGentelmanAnimator PersonAnimator;
    public string ID;
    public string AnimationScheme = "osdefault";
    void Start()
    {
        PersonAnimator = GetComponent<OSGentelmanAnimator>();
        // PersonAnimator is cached here, so OnDeselection, OnApproved and RemoveAnimator rely on
        // Start having run first.
        PersonAnimator.Initialize(AnimationScheme, Spritesheet, GetComponent<SpriteRenderer>(), true);
    }


    void Update()
    {

    }

    public void LoadPortait()
    {
        // Loads the spritesheet from Resources under GFX and cuts a 200x200 pixel window at the
        // portrait offsets, with a centred pivot and 50 pixels per unit, so the portrait is 4x4
        // world units. For example, offsets 400,0 take texture pixels 400-599 across from the
        // bottom edge.
        Sprite spr = Resources.Load<Sprite>("GFX/" + Spritesheet.Path);
        Portrait = Sprite.Create(spr.texture, new Rect(PortraitOffsetX, PortraitOffsetY, 200, 200), new Vector2(0.5f, 0.5f), 50f);
    }

    public void OnSelection(bool onLeft)
    {
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<OSGentelmanAnimator>().enabled = true;
        // Each selection change looks up the scene objects by these exact names.
        Vector3 pos = GameObject.Find(onLeft ? "LeftGentelmanPosition" : "RightGentelmanPosition").transform.position;
        if (!onLeft)
        {
            // Right-side figures are mirrored with a negative x scale. Each side owns its own
            // instances, so a left-side object never gets this scale.
            transform.localScale = new Vector3(-1, 1, 1);
        }
        transform.position = pos;

    }

    public void OnDeselection()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        PersonAnimator.enabled = false;

    }

    public void OnApproved()
    {
        PersonAnimator.OnSelectAndApprove();
    }

    public void RemoveAnimator()
    {
        PersonAnimator.RemoveAnimator();
    }

}



/// <summary>
/// The static Instance is how the nested selection and controller classes reach this screen's
/// private state.
/// </summary>
public class SelectionController : GameController
{
    public static SelectionController Instance;
    public Image[] Portraits;
    public GentelmanToSelect GentelmanToSelectPrefab;
    private GentelmanSelection[] Selection;
    private AController Controller;
    
    public VerticalLayoutGroup PortraitsLayout;
    
    public Image PortraitPrefab;

    private int GentelmenNo;

    private bool IgnoreInput = false;
    protected void Awake()
    {

        base.Awake();
        Instance = this;
        // One entry per list row; the portraits, both sides' instance arrays and the highlight
        // bounds all use this count.
        GentelmenNo = Google2u.GentelmenList.Instance.Rows.Count;

        Selection = new GentelmanSelection[GentelmenNo];
        Selection[0] = new GentelmanSelection();
        Selection[1] = new GentelmanSelection();

        // GenerateGentelmen reads Instance, so Instance must be assigned before these calls.
        Selection[0].GenerateGentelmen();
        Selection[1].GenerateGentelmen();



        // Local multiplayer shares the single-player controller, because both sides are picked
        // from the same keyboard.
        switch (GameSettings.Instance.GameType)
        {
            case GameSettings.EGameType.SINGLEPLAYER:
            case GameSettings.EGameType.LOCAL_MULTIPLAYER:
                Controller = new SinglePlayerController();
                break;
            case GameSettings.EGameType.MULTIPLAYER:
                Controller = new MultiPlayerController();
                break;
        }
        Portraits = new Image[GentelmenNo];
        // Portraits are built from the left side's instances only. Both sides still index this one
        // array by SelectedIndex, which works because both generate their instances in the same
        // row order.
        GeneratePortaits();
    }


    void Start()
    {
        this.CameraController.SetFadeInProgress(0.0f, true);
        this.CameraController.FadeIn(0f);

        // Controller.Start runs after Awake has built both sides and all portraits, so
        // SetupSelection can highlight immediately.
        Controller.Start();
    }

    private void GeneratePortaits()
    {
        for (int i = 0; i < GentelmenNo; i++)
        {
            Selection[0].Gentelmen[i].LoadPortait();
            Image im = Instantiate<Image>(PortraitPrefab);
            im.sprite = Selection[0].Gentelmen[i].Portrait;
            im.transform.SetParent(PortraitsLayout.transform);
            im.rectTransform.localScale = Vector3.one;
            Portraits[i] = im;
        }
    }

    void Update()
    {
        base.Update();
        // IgnoreInput freezes selection once a local approval is final, and stays set until the
        // scene changes.
        if (IgnoreInput)
        {
            return;
        }
        Controller.Update();

    }

    #region EXIT SCREEN
    public override void OnFadedOut()
    {
        base.OnFadedOut();
        // The approved figures' animators are removed before the game scene loads.
        Selection[0].OnFadeOut();
        Selection[1].OnFadeOut();
        SceneManager.LoadScene((int)GameController.EScene.GAME);
    }

    public override void OnFadedIn()
    {
        base.OnFadedIn();
    }


   

    #endregion

    /// <summary>
    /// This method is called by name through Invoke, so its name must match that string.
    /// </summary>
    void FadeOut()
    {
        this.CameraController.FadeOut();
    }

    /// <summary>
    /// Only works when the controller is a MultiPlayerController; with the single-player
    /// controller, the as-cast gives null.
    /// </summary>
    public void OnRemoteSelectionApprove(string gentelmanID)
    {
        (Controller as MultiPlayerController).OnRemoteSelectionApprove(gentelmanID);
    }
    public void OnRemoteSelection(string gentelmanID)
    {
        (Controller as MultiPlayerController).OnRemoteSelection(gentelmanID);
    }


    /// <summary>
    /// SelectedIndex stays -1 until SetupSelection sets it to 0.
    /// </summary>
    class GentelmanSelection
    {
        public GentelmanToSelect[] Gentelmen;
        public GentelmanToSelect SelectedGentelman;

        public bool OnLeft;
        public int SelectedIndex = -1;

        public void Update()
        {
            if (Instance.IgnoreInput)
            {
                return;
            }
            // Up steps toward 0 and Down toward GentelmenNo-1, clamped at each end. At an end the
            // key still re-runs OnSelection, so with 5 rows at index 4, Down keeps 4 and reselects
            // it.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (SelectedIndex > 0)
                {
                    // The old portrait is reset to white before the index moves; DoSelection then
                    // paints the new one red.
                    Instance.Portraits[SelectedIndex].color = Color.white;
                    SelectedIndex--;
                }
                OnSelection();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (SelectedIndex < Instance.GentelmenNo - 1)
                {
                    Instance.Portraits[SelectedIndex].color = Color.white;
                    SelectedIndex++;
                }
                OnSelection();
            }


            // Return is checked separately from the arrows, so a move and an approval can both
            // happen in one frame.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Instance.Controller.OnApprove();
            }
        }

        /// <summary>
        /// Remote path: jumps straight to the matching ID and does not notify the controller, so a
        /// remote choice is not sent back. If no ID matches, the previous index is reselected.
        /// </summary>
        public void OnSelection(string gentelmanId)
        {
            if (SelectedGentelman != null)
            {
                SelectedGentelman.OnDeselection();
                Instance.Portraits[SelectedIndex].color = Color.white;
            }
            for (int i = 0; i < Instance.GentelmenNo; i++)
            {
                if (Gentelmen[i].ID == gentelmanId)
                {
                    SelectedIndex = i;
                    break;
                }
            }
            DoSelection();
        }
        /// <summary>
        /// Local path: after updating the visuals it reports the side to the controller, which in
        /// networked mode sends the new ID.
        /// </summary>
        private void OnSelection()
        {
            if (SelectedGentelman != null)
            {
                SelectedGentelman.OnDeselection();
            }
            DoSelection();
            Instance.Controller.OnSelection(this.OnLeft);
        }

        private void DoSelection()
        {
            Instance.Portraits[SelectedIndex].color = Color.red;
            SelectedGentelman = Gentelmen[SelectedIndex];
            SelectedGentelman.OnSelection(this.OnLeft);
        }

        /// <summary>
        /// If no ID matches, SelectedGentelman keeps its current value and that figure is approved.
        /// </summary>
        public void OnApprove(string gentelmanId)
        {
            for (int i = 0; i < Instance.GentelmenNo; i++)
            {
                if (Gentelmen[i].ID == gentelmanId)
                {
                    SelectedGentelman = Gentelmen[i];
                    break;
                }
            }
            OnApprove();    
        }
        /// <summary>
        /// The approved ID goes into GameSettings slot One for the left side and slot Two for the
        /// right side.
        /// </summary>
        public void OnApprove()
        {

            SelectedGentelman.OnApproved();
            if (OnLeft)
            {
                GameSettings.Instance.GentelmanOneId = SelectedGentelman.ID;
            }
            else
            {
                GameSettings.Instance.GentelmanTwoId = SelectedGentelman.ID;
            }
            // Removes the animator from list entries 0 and 1 unless that entry is the approved
            // one.
            if (SelectedGentelman != Gentelmen[0])
            {
                Gentelmen[0].RemoveAnimator();
            }
            if (SelectedGentelman != Gentelmen[1])
            {
                Gentelmen[1].RemoveAnimator();
            }
        }

        public void OnFadeOut()
        {
            SelectedGentelman.RemoveAnimator();
        }

        /// <summary>
        /// Each side instantiates a full set of its own, so every list row has two objects. The
        /// rowNames order fixes the index used by the portraits and the arrow keys. The fields are
        /// filled while the object is inactive; Start later reads AnimationScheme and Spritesheet
        /// to initialize the animator.
        /// </summary>
        public void GenerateGentelmen()
        {
            Gentelmen = new GentelmanToSelect[Instance.GentelmenNo];

            for (int i = 0; i < Instance.GentelmenNo; i++)
            {
                GentelmanToSelect g = Instantiate(Instance.GentelmanToSelectPrefab);
                g.gameObject.SetActive(false);
                string id = Google2u.GentelmenList.Instance.rowNames[i];
                Google2u.GentelmenListRow r = Google2u.GentelmenList.Instance.GetRow(id);

                g.ID = id;
                g.AnimationScheme = r._AnimationScheme;
                g.Spritesheet = new GentelmanSpritesheet(r._Spritesheet, r._SpritesheetOffsetX, r._SpritesheetOffsetY);
                g.gameObject.SetActive(true);

                Gentelmen[i] = g;
            }
        }

        /// <summary>
        /// Resets the side to the first entry and runs the local selection path; in networked mode
        /// only the side this client owns sends that initial choice.
        /// </summary>
        public void SetupSelection(bool onLeft)
        {
            OnLeft = onLeft;
            SelectedIndex = 0;
            OnSelection();
        }
    }

    /// <summary>
    /// The strategy is chosen in Awake. SelectionController.Update drives Update, and the active
    /// side's Return key triggers OnApprove.
    /// </summary>
    abstract class AController
    {
        public abstract void Update();

        public virtual void Start()
        {
        }
        public virtual void OnSelection(bool onLeft)
        {
        }
        public abstract void OnApprove();
    }

    class SinglePlayerController : AController
    {
        /// <summary>
        /// Holds 0 while the left side chooses and 1 after the left side's approval; the same keys
        /// then drive the right side.
        /// </summary>
        private int GentelmanIndex = 0;

        public override void Start()
        {
            Instance.Selection[GentelmanIndex].SetupSelection(true);
            // (GentelmanIndex+1)%2 is the other side; with GentelmanIndex 0, that is side 1.
            Instance.Selection[(GentelmanIndex+1)%2].SetupSelection(false);
        }

        public override void Update()
        {
            Instance.Selection[GentelmanIndex].Update();
        }

        public override void OnApprove()
        {
            Instance.Selection[GentelmanIndex].OnApprove();
            // The approved portrait is reset to white, so the next side's red highlight is the
            // only one shown.
            Instance.Portraits[Instance.Selection[GentelmanIndex].SelectedIndex].color = Color.white;
            if (GentelmanIndex == 0)
            {
                GentelmanIndex++;
            }
            else
            {
                // The second approval ends selection: input stops, and FadeOut runs one second
                // later through Invoke.
                Instance.IgnoreInput = true;
                Instance.Invoke("FadeOut", 1f);
            }
        }

    }

    class MultiPlayerController : AController
    {
        /// <summary>
        /// The fade starts from whichever of OnApprove and OnRemoteSelectionApprove sets its flag
        /// second.
        /// </summary>
        bool RemoteGentelmanReady = false;
        bool LocalGentelmanReady = false;

        private int GentelmanIndex = 0;
        private GameObject NetController;
        private PhotonView NetControllerPhotonView;

        public override void Start()
        {
            if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
            {
                NetController = GameSettings.Instance.GetNetController();
                NetControllerPhotonView = NetController.GetComponent<PhotonView>();
                // The master client owns the left side (0) and the other client owns the right
                // side (1).
                GentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
            }


            // Both sides are set up locally, so each client shows its own figure and the
            // opponent's figure from the start.
            Instance.Selection[0].SetupSelection(true);
            Instance.Selection[1].SetupSelection(false);

        }
        public override void Update()
        {
            Instance.Selection[GentelmanIndex].Update();
        }
        public override void OnSelection(bool onLeft)
        {
            // Only changes to the side this client owns are sent. On the master, onLeft true sends
            // and onLeft false does not.
            if (onLeft == PhotonNetwork.isMasterClient)
            {
                NetSentSelection(Instance.Selection[GentelmanIndex].SelectedGentelman.ID);
            }

        }


        public override void OnApprove()
        {
            LocalGentelmanReady = true;
            // Local input stops as soon as this side approves; the opponent's side is updated only
            // by incoming remote calls until its approval arrives.
            Instance.IgnoreInput = true;

            Instance.Selection[GentelmanIndex].OnApprove();
            NetSentSelectionApprove(Instance.Selection[GentelmanIndex].SelectedGentelman.ID);
            if (RemoteGentelmanReady)
            {
                Instance.Invoke("FadeOut", 1f);
            }

            
        }


        private void NetSentSelection(string gentelmanID)
        {
            // PhotonTargets.Others delivers to every other client in the room but not to this one.
            NetControllerPhotonView.RPC("OnSelection", PhotonTargets.Others, new object[] { gentelmanID });
        }

        private void NetSentSelectionApprove(string gentelmanID)
        {
            NetControllerPhotonView.RPC("OnSelectionApprove", PhotonTargets.Others, new object[] { gentelmanID });
        }

        public void OnRemoteSelection(string gentelmanID)
        {
            // The opponent's side is the one this client does not own.
            Instance.Selection[(GentelmanIndex + 1) % 2].OnSelection(gentelmanID);
        }

        public void OnRemoteSelectionApprove(string gentelmanID)
        {
            Instance.Selection[(GentelmanIndex + 1) % 2].OnApprove(gentelmanID);
            RemoteGentelmanReady = true;
            if (LocalGentelmanReady)
            {
                Instance.Invoke("FadeOut", 1f);
            }
        }
    }
}
