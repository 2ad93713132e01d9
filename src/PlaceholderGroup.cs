/*
 * A ScriptableObject asset holding arrays of font, sprite-collection and texture references. Apply
 * wraps them in a SpriteDataReferences and passes them, with a root object, to
 * SpriteCollectionRefUtil.InitializePlaceholders.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlaceholderGroup : ScriptableObject
{
	[SerializeField] public FontDataReference[] FontDatas;
	[SerializeField] public SpriteCollectionReference[] SpriteCollections;
	[SerializeField] public SpriteFromTextureReference[] SpriteTextures;

    /// <summary>
    /// Replaces null arrays with empty ones, so the ToList calls in Apply never run on null.
    /// </summary>
    public void OnEnable()
    {
        if (FontDatas == null)
        {
            FontDatas = new FontDataReference[0];
        }
        if (SpriteCollections == null)
        {
            SpriteCollections = new SpriteCollectionReference[0];
        }
        if (SpriteTextures == null)
        {
            SpriteTextures = new SpriteFromTextureReference[0];
        }
    }

	public void Apply(GameObject rootObject)
	{
        // With a null root, Apply only logs an error.
        if (null != rootObject)
        {
            SpriteDataReferences sprDataReferences = new SpriteDataReferences(SpriteCollections.ToList(), FontDatas.ToList(), SpriteTextures.ToList());
            SpriteCollectionRefUtil.InitializePlaceholders(sprDataReferences, rootObject);
        }
        else
        {
            PSLog.LogError("No root GameObject to Apply!");
        }
	}
}
