/*
 * Provides a lazily created hidden MonoBehaviour host and a serializable callback that sends a
 * named message to a target.
 */
using UnityEngine;
namespace I2.Loc
{
public class CoroutineManager : UnityEngine.MonoBehaviour
{
  static CoroutineManager mInstance;

  public static CoroutineManager pInstance
  {
    get
    {
      if (!mInstance)
      {
        GameObject go = new GameObject("GoogleTranslation");
        go.hideFlags |= HideFlags.HideAndDontSave;
        mInstance = go.AddComponent<CoroutineManager>();
      }
      return mInstance;
    }
  }
}
[System.Serializable]
public class EventCallback
{
  public UnityEngine.MonoBehaviour Target;
  public string MethodName = string.Empty;

  public void Execute(UnityEngine.Object Sender = null)
  {
    // Does nothing outside play mode or when Target is null or destroyed; DontRequireReceiver
    // means a missing method is ignored.
    if (Target && Application.isPlaying)
      Target.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
  }
}
}
