/*
 * A component that stores a sprite collection name and a sprite name.
 */
using UnityEngine;

public class tk2dBaseSpritePlaceholder : MonoBehaviour
{
    public string SpriteCollectionName;
    public string SpriteName;
}
