/*
 * Marker component whose Name is the key Game01 uses to pair birds.
 */
using UnityEngine;

public class Bubble01 : MonoBehaviour
{
    public string Name;
}
