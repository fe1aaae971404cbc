/*
 * Animates a background grid of mustache sprites that keeps stepping through a fixed cycle. First
 * it glides diagonally down and right, then rises while the mustache frames animate. Then it
 * glides down and left, then rises again. LeanTween drives each phase and writes the target
 * positions into Positions, and FixedUpdate copies them onto the sprites. The Gliding flag tells
 * FixedUpdate whether to also apply the current animation frame. One instance is found or loaded
 * by Get and kept across scene loads.
 */
using UnityEngine;

public class MustacheController : MonoBehaviour
{
    public SpriteRenderer MustachePrefab;

    public Sprite[] MustacheFrames;

    private Vector2 DownRightOffset = new Vector2(0.2f, -0.2f);

    private Vector2 DownLeftOffset = new Vector2(-0.2f, -0.2f);
    private Vector2 UpOffset = new Vector2(0f, 0.4f);

    /// <summary>
    /// Distance covered by each phase: a glide moves the whole grid 1 unit sideways and 1 unit
    /// down, and each rise moves it 1 unit back up.
    /// </summary>
    private float XOffset = 1;
    private float YOffset = -1;

    private SpriteRenderer[] Mustaches;
    private Vector2[] BasePositions;
    private Vector2[] Positions;
    private Vector2 Offset;

    private float XBaseOffset;
    private float YBaseOffset;
    private float XTargetOffset;
    private float YTargetOffset;
    private bool Left;
    Vector2 UpdateVector = new Vector2();

    private bool Gliding;

    private float TimePassed;
    private int CurrentFrame;

    /// <summary>
    /// The grid is 24 columns by 30 rows, 720 sprites in all.
    /// </summary>
    private int XDimesionSize = 24;
    private int YDimesionSize = 30;
    /// <summary>
    /// Seconds between animation frames during a rise.
    /// </summary>
    private float FrameThreshold = 0.1f;

    private static MustacheController _Instance = null;

    public static MustacheController Get()
    {
        if (_Instance == null)
        {
            // An existing scene object named MustacheController is reused first; otherwise a copy
            // is loaded from Resources and kept across scene loads.
            GameObject mustacheGO = GameObject.Find("MustacheController");
            if (!mustacheGO)
            {
                mustacheGO =
                    Instantiate(Resources.Load("MustacheController"), new Vector3(-10, 5, 0), Quaternion.identity) as GameObject;
                mustacheGO.name = "MustacheController";
                DontDestroyOnLoad(mustacheGO);
            }

            if (mustacheGO)
            {
                _Instance = mustacheGO.GetComponent<MustacheController>();
            }
            DontDestroyOnLoad(_Instance);
            Debug.Log(_Instance);
        }
        return _Instance;
    }

	// Use this for initialization
	void Start()
	{
	    // The grid must exist before the first glide, because each LeanTween update writes into
	    // the Positions array.
	    GenerateMustaches();
	    DownRight();
	}

    void GenerateMustaches()
    {
        Mustaches = new SpriteRenderer[XDimesionSize * YDimesionSize];
        BasePositions = new Vector2[XDimesionSize * YDimesionSize];
        Positions = new Vector2[XDimesionSize * YDimesionSize];
        for (int y = 0; y < YDimesionSize; y++)
        {
            for (int x = 0; x < XDimesionSize; x++)
            {
                SpriteRenderer mustache = Instantiate(MustachePrefab);
                mustache.transform.parent = gameObject.transform;
                mustache.transform.localScale = Vector3.one;
                Mustaches[y * XDimesionSize + x] = mustache;
                Vector2 basePosition = new Vector2();
                // Rows are 0.3 units apart and odd rows shift by half a column, so for x 2, y 1
                // the base position is (2.0, -0.3).
                basePosition.y = -(y * 0.3f);
                basePosition.x = x * 0.8f + (y % 2) * 0.4f;
                BasePositions[y * XDimesionSize + x] = basePosition;
                mustache.transform.localPosition = basePosition;
                // Sprites in even rows and even columns are switched off, which thins the pattern.
                if (y % 2 == 0 && x % 2 == 0)
                {
                    mustache.gameObject.SetActive(false);
                }
            }
        }
    }

    void SetGliding()
    {
        Gliding = true;
        // During a glide every mustache shows the first frame.
        Sprite frame = MustacheFrames[0];
        for (int i = 0; i < Mustaches.Length; ++i)
        {
            Mustaches[i].sprite = frame;
        }
    }

    void DownLeft()
    {
        SetGliding();
        // Left records which glide comes next after the rise: DownRight sets it to true, so the
        // next glide is DownLeft, and DownLeft sets it to false, so the cycle alternates.
        Left = false;
        Offset = DownLeftOffset;
        XTargetOffset = 0;
        YTargetOffset = YOffset;
        XBaseOffset = XOffset;
        YBaseOffset = 0;
        // Runs from 0 to 1 over 4 seconds, moving the grid from offset (1, 0) to (0, -1).
        LeanTween.value(gameObject, OnUpdateGlide, 0, 1, 4).setOnComplete(Up);
    }

    void DownRight()
    {
        SetGliding();
        Left = true;
        Offset = DownRightOffset;
        XTargetOffset = XOffset;
        YTargetOffset = YOffset;
        XBaseOffset = 0;
        YBaseOffset = 0;
        LeanTween.value(gameObject, OnUpdateGlide, 0, 1, 4).setOnComplete(Up);
    }

    /// <summary>
    /// The rise starts from the glide's end point, (1, -1) or (0, -1), and brings Y back to 0 over
    /// 1 second, then starts the next glide.
    /// </summary>
    void Up()
    {
        Gliding = false;
        CurrentFrame = 0;
        TimePassed = 0;
        XBaseOffset = XTargetOffset;
        YTargetOffset = 0;
        YBaseOffset = YOffset;
        Offset = UpOffset;
        LeanTween.value(gameObject, OnUpdateUp, 0, 1, 1).setOnComplete(() =>
        {
            if (Left) DownLeft(); else DownRight();
        });
    }

    void OnUpdateGlide(float factor)
    {
        for (int i = 0; i < Mustaches.Length; ++i)
        {
            // Linear interpolation: with factor 0.5 during DownRight, each sprite sits at its base
            // position plus (0.5, -0.5).
            UpdateVector.x = BasePositions[i].x + XBaseOffset + factor * (XTargetOffset - XBaseOffset);
            UpdateVector.y = BasePositions[i].y + YBaseOffset + factor * (YTargetOffset - YBaseOffset);
            
            Positions[i] = UpdateVector;
        }
    }

    void OnUpdateUp(float factor)
    {
        // Each tween update adds the frame's time, and once more than 0.1 s has built up the frame
        // advances, wrapping back to the first frame.
        TimePassed += Time.deltaTime;
        if (TimePassed > FrameThreshold)
        {
            CurrentFrame = (CurrentFrame + 1) % MustacheFrames.Length;
            TimePassed = 0;
        }

        for (int i = 0; i < Mustaches.Length; ++i)
        {
            UpdateVector.x = BasePositions[i].x + XBaseOffset;
            UpdateVector.y = BasePositions[i].y + YBaseOffset + factor * (YTargetOffset - YBaseOffset);

            Positions[i] = UpdateVector;
        }
    }


    void FixedUpdate()
    {
        // Outside a glide, the current animation frame is applied along with the positions.
        if (!Gliding)
        {
            Sprite frame = MustacheFrames[CurrentFrame];
            for (int i = 0; i < Mustaches.Length; ++i)
            {
                Mustaches[i].sprite = frame;
                Mustaches[i].transform.localPosition = Positions[i];
            }
        }
        else
        {
            for (int i = 0; i < Mustaches.Length; ++i)
            {
                Mustaches[i].transform.localPosition = Positions[i];
            }
        }
    }

    public void Touch()
    {
    }

    public void Destroy()
    {
        // Cancels the running tweens first, so no completion callback starts another phase on the
        // destroyed object.
        LeanTween.cancel(gameObject);
        Destroy(gameObject);
    }
}
