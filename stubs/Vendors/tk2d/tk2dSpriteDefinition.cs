// Stand-in for 2D Toolkit (tk2d): tk2dSpriteDefinition, one sprite of a collection. No art is loaded here:
// a definition holds its name, bounds (in pixels of texelSize 1), UVs and material as plain values.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Material materialInst;
    /// <summary>Corners lower-left, lower-right, upper-left, upper-right of the sprite in its texture.</summary>
    public Vector2[] uvs = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
    /// <summary>Center and size of the trimmed sprite.</summary>
    public Vector3[] boundsData = new Vector3[] { Vector3.zero, new Vector3(1, 1, 0) };
    /// <summary>Center and size of the sprite before trimming.</summary>
    public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, new Vector3(1, 1, 0) };
    public Vector2 texelSize = new Vector2(1, 1);

    public Bounds GetBounds()
    {
        return new Bounds(boundsData[0], boundsData[1]);
    }

    public Bounds GetUntrimmedBounds()
    {
        return new Bounds(untrimmedBoundsData[0], untrimmedBoundsData[1]);
    }
}
