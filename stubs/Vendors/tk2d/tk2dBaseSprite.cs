// Stand-in for 2D Toolkit (tk2d): tk2dBaseSprite, the base of the sprite components. It keeps what is set on
// it (collection, sprite id/name, colour, scale, flips, sorting order) and reports bounds from the sprite
// definition; nothing is drawn. Subclasses rebuild their geometry in Build().
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        LowerLeft,
        LowerCenter,
        LowerRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        UpperLeft,
        UpperCenter,
        UpperRight,
    }

    [SerializeField] private tk2dSpriteCollectionData collection;
    protected tk2dSpriteCollectionData collectionInst;
    [SerializeField] protected int _spriteId = 0;
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected Vector3 _scale = Vector3.one;
    [SerializeField] private int sortingOrder;
    protected Mesh meshColliderMesh;

    /// <summary>Called with the component's colour array when colours are rebuilt.</summary>
    protected void SetColors(Color32[] dest)
    {
        if (dest == null)
            return;
        Color c = _color;
        var c32 = new Color32((byte)(Mathf.Clamp01(c.r) * 255f), (byte)(Mathf.Clamp01(c.g) * 255f), (byte)(Mathf.Clamp01(c.b) * 255f), (byte)(Mathf.Clamp01(c.a) * 255f));
        for (int i = 0; i < dest.Length; i++)
            dest[i] = c32;
    }

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collectionInst == null)
                collectionInst = collection;
            return collectionInst;
        }
        set
        {
            collection = value;
            collectionInst = value;
        }
    }

    public Color color
    {
        get { return _color; }
        set
        {
            if (value != _color)
            {
                _color = value;
                UpdateColors();
            }
        }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set
        {
            if (value != _scale)
            {
                _scale = value;
                UpdateVertices();
            }
        }
    }

    public bool FlipX
    {
        get { return _scale.x < 0; }
        set
        {
            if (value != FlipX)
                scale = new Vector3(-_scale.x, _scale.y, _scale.z);
        }
    }

    public int SortingOrder
    {
        get { return sortingOrder; }
        set { sortingOrder = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            if (value != _spriteId)
            {
                _spriteId = value;
                Build();
            }
        }
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            tk2dSpriteCollectionData c = Collection;
            if (c == null || _spriteId < 0 || _spriteId >= c.Count)
                return null;
            return c.spriteDefinitions[_spriteId];
        }
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return CurrentSprite;
    }

    /// <summary>Id of the named sprite in this sprite's collection (a sprite without one takes the placeholder collection).</summary>
    public int GetSpriteIdByName(string name)
    {
        if (Collection == null)
            Collection = tk2dSpriteCollectionData.Placeholder;
        return Collection.GetSpriteIdByName(name);
    }

    /// <summary>Shows the named sprite of the current collection (one is made if the sprite has none).</summary>
    public bool SetSprite(string spriteName)
    {
        return SetSprite(Collection, spriteName);
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        if (newCollection == null)
            newCollection = Collection;
        if (newCollection == null)
            newCollection = tk2dSpriteCollectionData.Placeholder;
        if (newSpriteId < 0 || newSpriteId >= newCollection.Count)
        {
            Debug.LogError("tk2d: sprite id " + newSpriteId + " is not in collection " + newCollection.spriteCollectionName);
            return false;
        }
        bool changed = newCollection != Collection || newSpriteId != _spriteId;
        Collection = newCollection;
        _spriteId = newSpriteId;
        if (changed)
            Build();
        return true;
    }

    /// <summary>Shows the named sprite; a name the collection lacks is added to it (the art is missing here).</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        if (newCollection == null)
            newCollection = Collection;
        if (newCollection == null)
            newCollection = tk2dSpriteCollectionData.Placeholder;
        if (string.IsNullOrEmpty(spriteName))
            return false;
        return SetSprite(newCollection, newCollection.AddPlaceholder(spriteName));
    }

    public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        SetSprite(newCollection, newSpriteId);
    }

    public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        SetSprite(newCollection, spriteName);
    }

    /// <summary>Local bounds of the sprite (its definition's bounds times scale).</summary>
    public virtual Bounds GetBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return Scaled(def != null ? def.GetBounds() : new Bounds(Vector3.zero, Vector3.zero));
    }

    public virtual Bounds GetUntrimmedBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return Scaled(def != null ? def.GetUntrimmedBounds() : new Bounds(Vector3.zero, Vector3.zero));
    }

    protected Bounds Scaled(Bounds b)
    {
        Vector3 c = b.center, s = b.size;
        return new Bounds(new Vector3(c.x * _scale.x, c.y * _scale.y, c.z * _scale.z),
                          new Vector3(Mathf.Abs(s.x * _scale.x), Mathf.Abs(s.y * _scale.y), Mathf.Abs(s.z * _scale.z)));
    }

    protected void Awake()
    {
        collectionInst = collection;
    }

    /// <summary>Rebuilds the sprite from what is set on it.</summary>
    public abstract void Build();

    protected abstract void UpdateColors();
    protected abstract void UpdateVertices();
    protected abstract void UpdateGeometry();
    protected abstract void UpdateMaterial();
    protected abstract int GetCurrentVertexCount();

    protected virtual int GetNumVertices()
    {
        return GetCurrentVertexCount();
    }
}
