/*
 * Rejects every canvas raycast point, so this graphic never blocks pointer events.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreCanvasRaycast : MonoBehaviour, ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return false;
	}
}
