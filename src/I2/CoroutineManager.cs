/*
 * Starts coroutines for code that has no MonoBehaviour of its own by lazily creating one hidden
 * host, and defines a property attribute carrying a name, tooltip and horizontal spacing.
 */
using UnityEngine;
using System.Collections;
namespace I2
{
public class CoroutineManager : UnityEngine.MonoBehaviour
{
  static CoroutineManager mInstance;

  public static UnityEngine.Coroutine Start(IEnumerator coroutine)
  {
    if (mInstance == null)
    {
      GameObject go = new GameObject("_Coroutiner");
      go.hideFlags |= HideFlags.HideAndDontSave;
      mInstance = go.AddComponent<CoroutineManager>();
      // The host is kept across scene loads only in play mode.
      if (Application.isPlaying)
        GameObject.DontDestroyOnLoad(go);
    }
    return mInstance.StartCoroutine(coroutine);
  }
}
public class RenameAttribute : UnityEngine.PropertyAttribute
{
  public readonly string Name;
	public readonly string Tooltip;
  public readonly int HorizSpace;
	
	public RenameAttribute( int hspace, string name, string tooltip = null ) { Name=name; Tooltip=tooltip; HorizSpace = hspace; }
	/// <summary>
	/// Delegates with a horizontal space of 0.
	/// </summary>
	public RenameAttribute( string name , string tooltip = null ) : this(0,name, tooltip ) { }
}
}
