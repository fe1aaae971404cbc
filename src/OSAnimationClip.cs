/*
 * Holds one built animation clip: its frame sprites in play order, a frame rate, event names keyed
 * by clip frame position, and random replacement sprites with a chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class OSAnimationClip
{
  public struct RandomFrame
  {
    public int Frame;
    public int Chance;
    public Sprite Sprite;

    public RandomFrame(OSAnimationManager.RandomFrameDesc desc, Sprite sprite)
    {
      Frame = desc.Frame;
      Chance = desc.Chance;
      Sprite = sprite;
    }
  }

  private string Name;
  public Sprite[] Frames;
  private float FrameRate = 1;
  public Dictionary<int, string> ToInvoke = new Dictionary<int,string>();
  public Dictionary<int, RandomFrame> ToReplace = new Dictionary<int, RandomFrame>();

  public OSAnimationClip(string name, float frameRate)
  {
    Name = name;
    FrameRate = frameRate;
  }

  /// <summary>
  /// Frames must be assigned before this is called, since a null array would throw.
  /// </summary>
  public bool HasFrames() { return Frames.Length > 0; }

  public float GetFrameRate() { return FrameRate; }

  public string GetName() { return Name; }
}
