/*
 * Rejects every canvas raycast point, so this graphic never blocks pointer events.
 */
using UnityEngine;

public class CYEGraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return false;
	}
}
