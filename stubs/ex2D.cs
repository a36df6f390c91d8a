// Replacement of the ex2D sprite plug-in: a sprite component holding its colour.
using UnityEngine;

namespace ex2D.Detail
{
    public class exPlane : MonoBehaviour
    {
    }
}

public class exSprite : ex2D.Detail.exPlane
{
    public Color color = Color.white;
}
