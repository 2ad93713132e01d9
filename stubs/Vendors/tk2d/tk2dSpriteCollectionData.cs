// Stand-in for 2D Toolkit (tk2d): tk2dSpriteCollectionData, a named set of sprite definitions. With no art
// here, a collection learns a sprite when it is first asked to show it (AddPlaceholder), so sprites keep the
// names set on them. Sprites that have no collection share one placeholder collection.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string spriteCollectionName;
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    private static tk2dSpriteCollectionData placeholder;

    public int Count { get { return spriteDefinitions.Length; } }

    /// <summary>
    /// Id of the sprite with that name. The stand-in's collections carry no art, so a name the collection
    /// lacks is learned as a placeholder (-1 only for an empty name).
    /// </summary>
    public int GetSpriteIdByName(string name)
    {
        return string.IsNullOrEmpty(name) ? -1 : AddPlaceholder(name);
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        if (name != null)
        {
            for (int i = 0; i < spriteDefinitions.Length; i++)
            {
                if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
                    return i;
            }
        }
        return defaultValue;
    }

    /// <summary>Adds a definition with that name (art is missing in the stand-in) and returns its id.</summary>
    public int AddPlaceholder(string name)
    {
        int id = GetSpriteIdByName(name, -1);
        if (id >= 0)
            return id;
        var list = new List<tk2dSpriteDefinition>(spriteDefinitions);
        list.Add(new tk2dSpriteDefinition { name = name });
        spriteDefinitions = list.ToArray();
        return spriteDefinitions.Length - 1;
    }

    internal int AddDefinition(tk2dSpriteDefinition def)
    {
        var list = new List<tk2dSpriteDefinition>(spriteDefinitions);
        list.Add(def);
        spriteDefinitions = list.ToArray();
        return spriteDefinitions.Length - 1;
    }

    /// <summary>The shared collection of sprites that were given none (made on first use).</summary>
    internal static tk2dSpriteCollectionData Placeholder
    {
        get
        {
            if (placeholder == null)
                placeholder = Create("placeholder");
            return placeholder;
        }
    }

    /// <summary>A new empty collection on its own never-destroyed GameObject.</summary>
    internal static tk2dSpriteCollectionData Create(string name)
    {
        var go = new GameObject("tk2dSpriteCollection " + name);
        DontDestroyOnLoad(go);
        var coll = go.AddComponent<tk2dSpriteCollectionData>();
        coll.spriteCollectionName = name;
        return coll;
    }
}
