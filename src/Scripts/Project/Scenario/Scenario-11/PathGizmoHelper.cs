/*
 * Draws the path through Points as editor gizmos in ColorPath using iTween.
 */
using UnityEngine;

public class PathGizmoHelper : MonoBehaviour {
    public Transform[] Points;
    public Color ColorPath;
    private void OnDrawGizmos()
    {
        iTween.DrawPathGizmos(Points, ColorPath);
    }
}
