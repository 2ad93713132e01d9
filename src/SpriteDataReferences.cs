/*
 * Bundles lists of sprite-collection, font and texture references so they can be passed together.
 * The constructors store the given lists directly rather than copying them.
 */
using System.Collections.Generic;

public class SpriteDataReferences 
{
	public List<SpriteCollectionReference> SpriteCollectionRefs;
    public List<FontDataReference> FontDataRefs;
    public List<SpriteFromTextureReference> SpriteTextureRefs;

    public SpriteDataReferences(List<SpriteCollectionReference> scRefs, List<FontDataReference> fdRefs, List<SpriteFromTextureReference> stRefs)
    {
        SpriteCollectionRefs = scRefs;
        FontDataRefs = fdRefs;
        SpriteTextureRefs = stRefs;
    }

    /// <summary>
    /// The two-argument form supplies an empty texture list, so SpriteTextureRefs is never null
    /// after construction.
    /// </summary>
    public SpriteDataReferences(List<SpriteCollectionReference> scRefs, List<FontDataReference> fdRefs)
    {
        SpriteCollectionRefs = scRefs;
        FontDataRefs = fdRefs;
        SpriteTextureRefs = new List<SpriteFromTextureReference>();
    }
}
