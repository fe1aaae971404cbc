/*
 * Parses JSON animation set descriptions into a table keyed by set name, then cuts a spritesheet
 * into cached clips, a portrait and a shadow, all keyed by the spritesheet path. The singleton is
 * created on first access, survives scene loads, and reads every text asset under JSON/Animations
 * before returning. CreateAnimator and ResetupAnimator load a sheet once through LoadAnimator and
 * then hand out the shared cached objects. Registered animators are stepped every LateUpdate,
 * newest first, unless the manager is paused.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Google2u;

public class OSAnimationManager : MonoBehaviour
{
  /// <summary>
  /// Frame is the spritesheet grid index of the replacement sprite (read from "replaceby"), not the
  /// clip position it replaces, which is the dictionary key.
  /// </summary>
  public struct RandomFrameDesc
  {
    public int Frame;
    public int Chance;

    public RandomFrameDesc(int frame, int chance)
    {
      Frame = frame;
      Chance = chance;
    }
  }

  /// <summary>
  /// Pixel rectangle whose Y is measured from the top of the texture; LoadAnimator flips it to
  /// Unity's bottom-left origin.
  /// </summary>
  struct SpecialElement
  {
    public int XCoord;
    public int YCoord;
    public int Width;
    public int Height;

    public SpecialElement(int xCoord, int yCoord, int width, int height)
    {
      XCoord = xCoord;
      YCoord = yCoord;
      Width = width;
      Height = height;
    }
  }

  struct AnimationSetDesc
  {
    public string Name;
    public float StartXCoord;
    public float StartYCoord;
    public float FramesizeWidth;
    public float FramesizeHeight;
    public int FrameGridX;
    public int FrameGridY;
    public int DefaultFrameRate;
    public SpecialElement Portrait;
    public SpecialElement Shadow;
    public Dictionary<string, AnimationClipDesc> Animations;

    /// <summary>
    /// Frames are numbered row by row across the grid; e.g. FrameGridX 4 and width 32 put frame 6
    /// in column 2, so x = offset + 64.
    /// </summary>
    public float GetXCoord(int frameIndex, float offset)
    {
      return offset + (frameIndex % FrameGridX) * FramesizeWidth;
    }

    /// <summary>
    /// Rows count down from the top, but Rect origins are at the bottom; e.g. texture height 256,
    /// offset 0, frame height 32, frame 6 is row 1, so y = 256 - 0 - 2*32 = 192.
    /// </summary>
    public float GetYCoord(int frameIndex, float offset, int textureHeight)
    {
      return textureHeight - offset - ((frameIndex / FrameGridX) + 1) * FramesizeHeight;
    }
  }

  struct AnimationClipDesc
  {
    public string Name;
    public float FrameRate;
    public List<int> FrameSequence;
    public Dictionary<int, string> Events;
    public Dictionary<int, RandomFrameDesc> RandomFrames;
  }

  private static OSAnimationManager _Instance;
  private LinkedList<OSAnimator> AllSpriteAnimators = new LinkedList<OSAnimator>();
  private Dictionary<string, AnimationSetDesc> AnimationsDesc = new Dictionary<string, AnimationSetDesc>();
  /// <summary>
  /// Keyed by spritesheet path rather than scheme, so two sheets sharing a scheme get separate
  /// clips while all animators on one sheet share the same clip objects.
  /// </summary>
  private Dictionary<string, Dictionary<string, OSAnimationClip>> CachedClips = new Dictionary<string, Dictionary<string, OSAnimationClip>>();
  private Dictionary<string, Sprite> CachedPortraits = new Dictionary<string, Sprite>();
  private Dictionary<string, Sprite> CachedShadows = new Dictionary<string, Sprite>();
  /// <summary>
  /// Applied when a set file has no "framerate"; it is read at parse time, so later changes do not
  /// touch sets already read.
  /// </summary>
  public static int DefaultFrameRate = 4;

  public static OSAnimationManager Instance
  {
    get
    {
      if (_Instance == null)
      {
        _Instance = new GameObject("OSAnimationManager").AddComponent<OSAnimationManager>();
        DontDestroyOnLoad(_Instance);
        // Descriptions are parsed here, before the instance is returned, so every scheme is known
        // before any animator can be requested.
        _Instance.ReadAnimationDescription(Resources.LoadAll<TextAsset>("JSON/Animations"));
        print("Reading animations done");
      }
      return _Instance;
    }
  }

  public void ReadAnimationDescription(TextAsset[] files)
  {
    foreach(TextAsset file in files)
    {
      Debug.Log("Reading " + file.name);
      ReadAnimationDescription(file.text);
    }
  }

  /// <summary>
  /// Only the set and clip "framerate" fields and the "events" and "randomframes" arrays are
  /// optional; a later file with the same "name" replaces the earlier set.
  /// </summary>
  private void ReadAnimationDescription(string filetext)
  {
    JSONObject json = new JSONObject(filetext);
    AnimationSetDesc desc = new AnimationSetDesc();
    desc.Name = json.GetField("name").str;
    JSONObject start = json.GetField("start");
    desc.StartXCoord = start.GetField("x").i;
    desc.StartYCoord = start.GetField("y").i;
    JSONObject framesize = json.GetField("framesize");
    desc.FramesizeWidth = framesize.GetField("width").i;
    desc.FramesizeHeight = framesize.GetField("height").i;

    JSONObject framegrid = json.GetField("framegrid");
    desc.FrameGridX = (int)framegrid.GetField("x").i;
    desc.FrameGridY = (int)framegrid.GetField("y").i;

    if (json.HasField("framerate"))
    {
      desc.DefaultFrameRate = (int)json.GetField("framerate").i;
    }
    else
    {
      desc.DefaultFrameRate = DefaultFrameRate;
    }

    JSONObject portrait = json.GetField("portrait");
    desc.Portrait = new SpecialElement((int)portrait.GetField("x").i, (int)portrait.GetField("y").i, 
                                       (int)portrait.GetField("width").i, (int)portrait.GetField("height").i);

    JSONObject shadow = json.GetField("shadow");
    desc.Shadow = new SpecialElement((int)shadow.GetField("x").i, (int)shadow.GetField("y").i,
                                     (int)shadow.GetField("width").i, (int)shadow.GetField("height").i);

    JSONObject animations = json.GetField("animations");
    desc.Animations = new Dictionary<string, AnimationClipDesc>();
    foreach(JSONObject animation in animations.list)
    {
      AnimationClipDesc clipDesc = new AnimationClipDesc();
      clipDesc.Name = animation.GetField("name").str;
      if (animation.HasField("framerate"))
      {
        clipDesc.FrameRate = animation.GetField("framerate").i;
      }
      else
      {
        // Falls back to the set's rate, which may itself be the global default.
        clipDesc.FrameRate = desc.DefaultFrameRate;
      }
      clipDesc.FrameSequence = new List<int>();
      JSONObject framesequence = animation.GetField("framesequence");
      foreach(JSONObject frame in framesequence.list)
      {
        clipDesc.FrameSequence.Add((int)frame.i);
      }

      //Add events
      if (animation.HasField("events"))
      {
        clipDesc.Events = new Dictionary<int, string>();
        JSONObject events = animation.GetField("events");
        foreach(JSONObject aEvent in events.list)
        {
          // Dictionary.Add throws on a second event for the same frame, aborting the whole file.
          clipDesc.Events.Add((int)aEvent.GetField("frame").i, aEvent.GetField("invoke").str);
        }
      }

      //Add random frames
      if (animation.HasField("randomframes"))
      {
        clipDesc.RandomFrames = new Dictionary<int, RandomFrameDesc>();
        JSONObject randomframes = animation.GetField("randomframes");
        foreach(JSONObject randomFrame in randomframes.list)
        {
          // A repeated "frame" throws here as well, so each clip position can have at most one
          // random replacement.
          clipDesc.RandomFrames.Add((int)randomFrame.GetField("frame").i, new OSAnimationManager.RandomFrameDesc((int)randomFrame.GetField("replaceby").i, (int)randomFrame.GetField("chance").i));
        }
      }

      // Clips are keyed by name, so a repeated name keeps only the last clip.
      desc.Animations[clipDesc.Name] = clipDesc;
    }
    AnimationsDesc[desc.Name] = desc;
  }

  /// <summary>
  /// Points an existing animator at another sheet; scheme is used only if that sheet is not cached
  /// yet, so a cached sheet keeps the scheme it was first loaded with.
  /// </summary>
  public void ResetupAnimator(OSAnimator animator, string scheme, GentelmanSpritesheet spritesheet)
  {
    if (!CachedClips.ContainsKey(spritesheet.Path))
    {
      LoadAnimator(scheme, spritesheet);
    }
    animator.Clips = CachedClips[spritesheet.Path];
    animator.Portrait = CachedPortraits[spritesheet.Path];
    animator.Shadow = CachedShadows[spritesheet.Path];
  }

  /// <summary>
  /// Every animator made for the same path receives the same clip dictionary, portrait and shadow
  /// instances.
  /// </summary>
  public OSAnimator CreateAnimator(string scheme, GentelmanSpritesheet spritesheet)
  {
    OSAnimator animator = new OSAnimator();
    if (!CachedClips.ContainsKey(spritesheet.Path))
    {
      LoadAnimator(scheme, spritesheet);
    }
    animator.Clips = CachedClips[spritesheet.Path];
    animator.Portrait = CachedPortraits[spritesheet.Path];
    animator.Shadow = CachedShadows[spritesheet.Path];

    return animator;
  }

  /// <summary>
  /// Cuts the sheet into FrameGridX * FrameGridY sprites once, then builds each clip by indexing
  /// into that array, so clips share sprite objects. An unknown scheme throws KeyNotFoundException,
  /// and a frame index outside the grid throws IndexOutOfRangeException.
  /// </summary>
  public void LoadAnimator(string scheme, GentelmanSpritesheet spritesheet)
  {
    if (CachedClips.ContainsKey(spritesheet.Path))
    {
      return;
    }
    Sprite spritesheetSprite = Resources.Load<Sprite>("GFX/" + spritesheet.Path);
    AnimationSetDesc desc = AnimationsDesc[scheme];
    Sprite[] animationSpritesheet = new Sprite[desc.FrameGridX * desc.FrameGridY];
    Dictionary<string, OSAnimationClip> clips = new Dictionary<string, OSAnimationClip>();

    for(int i = 0; i < desc.FrameGridX * desc.FrameGridY; i++)
    {
      // Offsets shift the whole grid inside the texture; the pivot is the frame centre.
      Sprite sprite = Sprite.Create(spritesheetSprite.texture, new Rect(desc.GetXCoord(i, spritesheet.OffsetX), desc.GetYCoord(i, spritesheet.OffsetY, spritesheetSprite.texture.height), desc.FramesizeWidth, desc.FramesizeHeight), new Vector2(.5f, .5f));
      sprite.name = desc.Name + "_" + i;
      animationSpritesheet[i] = sprite;
    }

    foreach(KeyValuePair<string, AnimationClipDesc> entry in desc.Animations)
    {
      AnimationClipDesc animation = entry.Value;
      OSAnimationClip clip = new OSAnimationClip(animation.Name, animation.FrameRate);
      clip.Frames = new Sprite[animation.FrameSequence.Count];
      for(int i = 0; i < animation.FrameSequence.Count; i++)
      {
        clip.Frames[i] = animationSpritesheet[animation.FrameSequence[i]];
      }

      if (animation.Events != null)
      {
        clip.ToInvoke.Merge(animation.Events);
      }

      if (animation.RandomFrames != null)
      {
        foreach(KeyValuePair<int, RandomFrameDesc> randomFrame in animation.RandomFrames)
        {
          // The replacement sprite is resolved now from its grid index, so playback needs no
          // access to the spritesheet.
          clip.ToReplace.Add(randomFrame.Key, new OSAnimationClip.RandomFrame(randomFrame.Value, animationSpritesheet[randomFrame.Value.Frame]));
        }
      }

      clips.Add(entry.Key, clip);
    }

    // Caches are filled only after every clip built, so an exception above leaves this path
    // uncached and a later call tries again.
    CachedClips[spritesheet.Path] = clips;
    // Unlike frames, portrait and shadow rectangles ignore the spritesheet offsets; Y is flipped
    // as height - Y - Height.
    CachedPortraits[spritesheet.Path] = Sprite.Create(spritesheetSprite.texture, new Rect(desc.Portrait.XCoord, spritesheetSprite.texture.height - desc.Portrait.YCoord - desc.Portrait.Height, desc.Portrait.Width, desc.Portrait.Height), new Vector2(.5f, .5f));
    CachedShadows[spritesheet.Path] = Sprite.Create(spritesheetSprite.texture, new Rect(desc.Shadow.XCoord, spritesheetSprite.texture.height - desc.Shadow.YCoord - desc.Shadow.Height, desc.Shadow.Width, desc.Shadow.Height), new Vector2(.5f, .5f));
  }

  /// <summary>
  /// Looks up by the row's spritesheet path and, on a miss, loads the full clip set so the portrait
  /// is cached together with it.
  /// </summary>
  public Sprite GetPortrait(GentelmenListRow gentelmanDesc)
  {
    if (!CachedPortraits.ContainsKey(gentelmanDesc._Spritesheet))
    {
      LoadAnimator(gentelmanDesc._AnimationScheme, new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY));
    }
    return CachedPortraits[gentelmanDesc._Spritesheet];
  }

  public Dictionary<string, Dictionary<string, OSAnimationClip>> GetCachedClips()
  {
    return CachedClips;
  }

  static bool WasQuit;

  void Awake()
  {
    WasQuit = false;
  }

  void OnApplicationQuit()
  {
    WasQuit = true;
  }

  /// <summary>
  /// Takes a node so the caller can keep it and later remove it in constant time; LinkedList throws
  /// if the node already belongs to a list.
  /// </summary>
  public void AddSpriteAnimator(LinkedListNode<OSAnimator> animator)
  {
    AllSpriteAnimators.AddLast(animator);
  }

  public void RemoveSpriteAnimator(LinkedListNode<OSAnimator> animator)
  {
    AllSpriteAnimators.Remove(animator);    
  }

  bool Paused = false;
  /// <summary>
  /// Previous is read before UpdateAnimation runs, so an animator may remove its own node during
  /// its update without ending the walk; nodes holding null are dropped instead of updated.
  /// </summary>
  void LateUpdate()
  {
    if (Paused)
    {
      return;
    }
    LinkedListNode<OSAnimator> current = AllSpriteAnimators.Last;
    LinkedListNode<OSAnimator> iter = current;
    while(iter != null)
    {
      current = iter;
      iter = iter.Previous;
      OSAnimator animator = current.Value;
      if (animator == null)
      {
        AllSpriteAnimators.Remove(current);
        continue;
      }
      animator.UpdateAnimation();
    }
  }

  /// <summary>
  /// Only empties the registry; cached clips stay, and animators are stepped again only after they
  /// are re-added.
  /// </summary>
  public void StopAllAnimators()
  {
    AllSpriteAnimators.Clear();
  }

  /// <summary>
  /// Skips the LateUpdate walk only; animators can still be added and removed while paused.
  /// </summary>
  public void Pause()
  {
    Paused = true;
  }

  public void Resume()
  {
    Paused = false;
  }
}
