/*
 * Replaces tk2d placeholder components in a GameObject hierarchy with real tk2d sprites, sliced
 * sprites, text meshes and texture sprites, matching each placeholder to a loaded reference by
 * name. Data flows from LoadLocalPlaceholders, which loads sprite collection and font references
 * from the "main" asset bundle and yields them wrapped in SpriteDataReferences, into
 * InstantiateWithPlaceholders and then the list overload of InitializePlaceholders. The wrapper
 * overload only unpacks its three lists. Every GetComponentsInChildren call passes true, so
 * placeholders on inactive children are swapped too.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Only static methods; no state is kept between calls.
/// </summary>
public class SpriteCollectionRefUtil
{
	/// <summary>
	/// Replaces base placeholders whose collection name matches, then destroys each placeholder.
	/// </summary>
	public static void InitializePlaceholders(SpriteCollectionReference scRef, GameObject go)
	{
		// A null reference, null collection asset or null root returns before anything is searched
		// or changed.
		if (null == scRef || null == scRef.SpriteCollection || null == go) { return; }
		tk2dBaseSpritePlaceholder[] sprPls = go.GetComponentsInChildren<tk2dBaseSpritePlaceholder>(true);
		foreach (tk2dBaseSpritePlaceholder sprPl in sprPls) 
		{
			// string.Equals here is an ordinal, case-sensitive comparison of the two collection
			// names.
			if (sprPl.SpriteCollectionName.Equals(scRef.SpriteCollection.spriteCollectionName))
			{
				tk2dSprite spr = sprPl.gameObject.AddComponent<tk2dSprite>();
				// This overload turns the sprite name into an id first; the list overload passes
				// the name straight to SwitchCollectionAndSprite.
				spr.SwitchCollectionAndSprite(scRef.SpriteCollection, scRef.SpriteCollection.GetSpriteIdByName(sprPl.SpriteName));
                // Only this overload removes the placeholder component; the list overload leaves
                // each placeholder attached beside the component it adds.
                GameObject.Destroy(sprPl);
            }
		}
	}
    public static void InitializePlaceholders(SpriteDataReferences sprDataRefs, GameObject go)
    {
        // sprDataRefs is not null-checked here; InstantiateWithPlaceholders checks it before
        // calling.
        InitializePlaceholders(sprDataRefs.SpriteCollectionRefs, sprDataRefs.FontDataRefs, sprDataRefs.SpriteTextureRefs, go);
    }

    /// <summary>
    /// Runs four passes in a fixed order: plain sprites, sliced sprites, text meshes, then texture
    /// sprites. Each pass adds a component next to its placeholder and copies the placeholder's
    /// settings onto it.
    /// </summary>
    public static void InitializePlaceholders(List<SpriteCollectionReference> sprColRefs, List<FontDataReference> fdRefs, List<SpriteFromTextureReference> stRefs, GameObject go)
    {
        if (go != null)
        {
            tk2dSpritePlaceholder[] sprPls = go.GetComponentsInChildren<tk2dSpritePlaceholder>(true);
            if (sprPls != null)
            {
                foreach (tk2dSpritePlaceholder sprPl in sprPls)
                {
                    // A placeholder whose collection is absent is left in place.
                    SpriteCollectionReference scRef = sprColRefs.FirstOrDefault(x => x.SpriteCollection.spriteCollectionName.Equals(sprPl.SpriteCollectionName));
                    if (null != scRef)
                    {
                        // The sprite is added before the switch, so it stays on the object even if
                        // the switch throws.
                        tk2dSprite spr = sprPl.gameObject.AddComponent<tk2dSprite>();
                        try
                        {
                            spr.SwitchCollectionAndSprite(scRef.SpriteCollection, sprPl.SpriteName);
                        }
                        catch (Exception e)
                        {
                            PSLog.LogWarning("Sprite Name not found in Collection!");
                            // Logs then rethrows, so one bad sprite name stops the whole pass.
                            throw e;
                        }
                        // Color and scale are copied only after the collection and sprite are set.
                        spr.color = sprPl.color;
                        spr.scale = sprPl.scale;
                    }
                }
            }
            tk2dSlicedSpritePlaceholder[] slicedSprPls = go.GetComponentsInChildren<tk2dSlicedSpritePlaceholder>(true);
            if (slicedSprPls != null)
            {
                foreach (tk2dSlicedSpritePlaceholder slicedSprPl in slicedSprPls)
                {
                    SpriteCollectionReference scRef = sprColRefs.FirstOrDefault(x => x.SpriteCollection.spriteCollectionName.Equals(slicedSprPl.SpriteCollectionName));
                    if (null != scRef)
                    {
                        tk2dSlicedSprite spr = slicedSprPl.gameObject.AddComponent<tk2dSlicedSprite>();
                        try
                        {
                            spr.SwitchCollectionAndSprite(scRef.SpriteCollection, slicedSprPl.SpriteName);
                        }
                        catch (Exception e)
                        {
                            PSLog.LogWarning("Sprite Name not found in Collection!");
                            throw e;
                        }
                        // Every layout field, including the borders and dimensions, is set before
                        // the Build call at the end of this block.
                        spr.color = slicedSprPl.color;
                        spr.scale = slicedSprPl.scale;
                        spr.CreateBoxCollider = slicedSprPl.CreateBoxCollider;
                        spr.dimensions = slicedSprPl.dimensions;
                        spr.anchor = slicedSprPl.anchor;
                        spr.BorderOnly = slicedSprPl.BorderOnly;
                        spr.borderLeft = slicedSprPl.borderLeft;
                        spr.borderRight = slicedSprPl.borderRight;
                        spr.borderTop = slicedSprPl.borderTop;
                        spr.borderBottom = slicedSprPl.borderBottom;
                        // The gradient refresh runs before Build.
                        GradientController gc = spr.GetComponentInParent<GradientController>();
                        if(gc != null)
                        {
                            gc.RefreshGradient();
                        }
                        spr.Build();
                    }
                }
            }
            tk2dTextMeshPlaceholder[] tmPls = go.GetComponentsInChildren<tk2dTextMeshPlaceholder>(true);
            if (tmPls != null)
            {
                foreach (tk2dTextMeshPlaceholder tmPl in tmPls)
                {
                    // No null check on the lookup: a font missing from the list throws at the font
                    // assignment.
                    FontDataReference fdRef = fdRefs.FirstOrDefault(x => x.FontData.name.Equals(tmPl.FontName));
                    // A text mesh is added to every text placeholder the search finds; font lookup
                    // is the only match made.
                    tk2dTextMesh textMesh = tmPl.gameObject.AddComponent<tk2dTextMesh>();
                    // Buffer is sized to the placeholder text; longer text set later may be cut.
                    textMesh.maxChars = tmPl.text.Length;
                    textMesh.font = fdRef.FontData;
                    textMesh.text = tmPl.text;
                    textMesh.anchor = tmPl.anchor;
                    textMesh.kerning = tmPl.kerning;
                    textMesh.spacing = tmPl.spacing;
                    textMesh.LineSpacing = tmPl.lineSpacing;
                    textMesh.color = tmPl.color;
                    textMesh.scale = tmPl.scale;
                    textMesh.inlineStyling = tmPl.inlineStyling;
                    textMesh.formatting = tmPl.formatting;
                    textMesh.wordWrapWidth = tmPl.wordWrapWidth;
                    // Commit and ForceBuild are called only after every field is copied, so the
                    // mesh is built from the final settings.
                    textMesh.Commit();
                    textMesh.ForceBuild();
                }
            }
            tk2dSpriteFromTexturePlaceholder[] stPls = go.GetComponentsInChildren<tk2dSpriteFromTexturePlaceholder>(true);
            if (stPls != null)
            {
                foreach (tk2dSpriteFromTexturePlaceholder stPl in stPls)
                {
                    // A placeholder whose texture is absent is left in place.
                    SpriteFromTextureReference stRef = stRefs.FirstOrDefault(x => x.SpriteTexture.name.Equals(stPl.SpriteFromTextureName));
                    if (null != stRef)
                    {
                        tk2dSpriteFromTexture spr = stPl.gameObject.AddComponent<tk2dSpriteFromTexture>();
                        // The placeholder supplies the collection size and anchor; the matched
                        // reference supplies only the texture.
                        spr.Create(stPl.spriteCollectionSize, stRef.SpriteTexture, stPl.anchor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Placeholders are swapped before Awake runs on the new instance; null references skip the
    /// swap.
    /// </summary>
    public static GameObject InstantiateWithPlaceholders(GameObject prefab, SpriteDataReferences sprDataRefs)
    {
        return GameObjectUtils.BeforeAwakeInstantiate<GameObject>(prefab, delegate(GameObject go)
        {
            if (sprDataRefs != null)
            {
                InitializePlaceholders(sprDataRefs, go);
            }
            return;
        });
    }

    /// <summary>
    /// Coroutine whose last yielded value is the loaded references; callers take it from there.
    /// </summary>
    public static IEnumerator LoadLocalPlaceholders()
    {
        // Both lists start as null and remain null unless the bundle callbacks assign them, so the
        // yielded wrapper can carry null lists.
        List<SpriteCollectionReference> sprColRefs = null;
        List<FontDataReference> fdRefs = null;
        List<string> spriteColRefNames = ConfigManager.Config.SPRITE_COLLECTION_REFERENCE_LOCATION;
        // The coroutine resumes only after this yielded load, and the callback is what fills
        // sprColRefs.
        yield return AssetBundleManager.GetAssetsFromBundle<SpriteCollectionReference>(
            "main",
            spriteColRefNames,
            delegate(List<SpriteCollectionReference> refs) { sprColRefs = refs; }
        );
        // Font references load only after the sprite collection load, from the same "main" bundle.
        List<string> fdRefNames = ConfigManager.Config.FONT_DATA_REFERENCE_LOCATION;
        yield return AssetBundleManager.GetAssetsFromBundle<FontDataReference>(
            "main",
            fdRefNames,
            delegate(List<FontDataReference> refs) { fdRefs = refs; }
        );

        // No texture references are loaded, so texture placeholders find nothing.
        yield return new SpriteDataReferences(sprColRefs, fdRefs);
    }

}
