// Stand-in for 2D Toolkit (tk2d): tk2dUtil; GetCollection finds a loaded sprite collection by name.
using UnityEngine;

public static class tk2dUtil
{
    /// <summary>The loaded tk2dSpriteCollectionData whose spriteCollectionName is name, or null.</summary>
    public static tk2dSpriteCollectionData GetCollection(string name)
    {
        foreach (tk2dSpriteCollectionData coll in Object.FindObjectsOfType<tk2dSpriteCollectionData>())
        {
            if (coll.spriteCollectionName == name)
                return coll;
        }
        return null;
    }
}
