/*
 * Read-only static shortcuts to the active scene's name and build index, read fresh from
 * SceneManager on each access.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
 
    public static int ActiveSceneBuildIndex
    {
        get { return SceneManager.GetActiveScene().buildIndex; }
    }
}
