/*
 * Manages one cell on a slot reel. The cell owns one child object per symbol name and keeps the
 * shown one in currentSymbolIndex. SetSymbol shows a real result symbol at a row, and
 * SetFakeSymbol shows a random one while the reel spins. An optional SubSymbolAllocator hides and
 * re-shows extra sub-symbol objects around each change. Initialize must run first because it
 * builds the name map and index list the other methods read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotSymbolController : MonoBehaviour
{
    /// <summary>
    /// -1 marks a fake or unset position. SetSymbol treats an argument of -2 as "keep the current
    /// value".
    /// </summary>
    public int yPosition = -1;
    public float startY;
    public Vector3 CommonSymbolOffset = new Vector3();
    public int ReelHeight = -1;
    public bool isMoving;
    public List<GameObject> SubSymbols = new List<GameObject>();
    public float SymbolWidth = 256;
    public float SymbolHeight = 300;

    protected Dictionary<string, GameObject> symbolSprites;
    protected List<string> symbolIndecies;
    /// <summary>
    /// Index into symbolIndecies, or -1 when no symbol is active.
    /// </summary>
    public int currentSymbolIndex;
    public float currentBlurVal;

    public SlotSubSymbolAllocator SubSymbolAllocator;
    public float ProgressiveYOffset;

    public bool usingRealIndex { get; protected set; }
    /// <summary>
    /// Maps each name to the child of the same name, in the given order. The loop stops at the
    /// first missing name, so later names get no index. It ends by showing index 0 with yPosition
    /// -1.
    /// </summary>
    public virtual void Initialize(List<string> indexedSymbols, int reelHeight, float symbolWidth = 256, float symbolHeight = 300)
    {
        ReelHeight = reelHeight;
        currentSymbolIndex = -1;
        symbolSprites = new Dictionary<string, GameObject>();
        symbolIndecies = new List<string>();
        for (int i = 0; i < indexedSymbols.Count; i++)
        {
            Transform t = gameObject.transform.Find(indexedSymbols[i]);
            if (null == t)
            {
                PSLog.LogError(this, "Symbol " + indexedSymbols[i] + " Not Found!");
                break;
            }
            symbolSprites.Add(t.gameObject.name, t.gameObject);
            symbolIndecies.Add(t.gameObject.name);
        }
        SymbolWidth = symbolWidth;
        SymbolHeight = symbolHeight;
        SetSymbol(0, -1, -1, false);
    }

    /// <summary>
    /// Returns null until a symbol with a valid index has been set.
    /// </summary>
    public GameObject GetActiveSymbol()
    {
        if (currentSymbolIndex >= 0)
        {
            return symbolSprites[symbolIndecies[currentSymbolIndex]];
        }
        return null;
    }

    public void SetSubSymbolAllocator( SlotSubSymbolAllocator allocator )
    {
        SubSymbolAllocator = allocator;
    }

    /// <summary>
    /// Picks any element of availableReelSymbols, since Random.Range with ints excludes the
    /// maximum. If the name has no child, the error is logged and IndexOf returns -1, so the next
    /// call has no previous symbol to hide.
    /// </summary>
    public virtual void SetFakeSymbol(ref string[] availableReelSymbols, bool reelFinished = false, float yOffset = 0.0f)
    {
        if (SubSymbolAllocator != null)
        {
            SubSymbolAllocator.HideSubSymbols(SubSymbols);
        }
        usingRealIndex = false;
        yPosition = -1;
        if ( currentSymbolIndex != -1 )
        {
            symbolSprites[symbolIndecies[currentSymbolIndex]].SetActive(false);
        }
        string randSymbol = availableReelSymbols[Random.Range(0, availableReelSymbols.Length)];
        try
        {
            symbolSprites[randSymbol].SetActive(true);
        }
        catch
        {
            PSLog.LogError("randSymbol " + randSymbol + " is missing!");
        }
        currentSymbolIndex = symbolIndecies.IndexOf(randSymbol);

        if ( SubSymbolAllocator != null )
        {
            SubSymbolAllocator.ShowFakeSubSymbol(SubSymbols, yOffset);
        }
    }

    /// <summary>
    /// With reelNotStopping the allocator shows a fake sub-symbol. Otherwise it places the
    /// sub-symbol for the reel index and the kept or new yPosition.
    /// </summary>
    public virtual void SetSymbol(int symbolIndex, int yPosition, int reelIndex = -1, bool reelNotStopping = false, float yOffsetProgressive = 0)
    {
        if (SubSymbolAllocator != null)
        {
            SubSymbolAllocator.HideSubSymbols(SubSymbols);
        }
        if (yPosition != -2)
            this.yPosition = yPosition;
        usingRealIndex = true;
        if (currentSymbolIndex != -1)
        {
            symbolSprites[symbolIndecies[currentSymbolIndex]].SetActive(false);
        }
        currentSymbolIndex = symbolIndex;
        symbolSprites[symbolIndecies[symbolIndex]].SetActive(true);
        if (reelNotStopping)
        {
            if (SubSymbolAllocator != null)
            {
                SubSymbolAllocator.ShowFakeSubSymbol(SubSymbols, yOffsetProgressive);
            }
        }
        else if (SubSymbolAllocator != null)
        {
            SubSymbolAllocator.ShowSubSymbolForLocation(SubSymbols, reelIndex, this.yPosition, yOffsetProgressive);
        }
    }

    /// <summary>
    /// Returns null for any index outside the registered range instead of throwing.
    /// </summary>
    public tk2dSprite GetSpriteByIndex(int index)
    {
        if (index < symbolIndecies.Count && index > -1)
        {
            return symbolSprites[symbolIndecies[index]].GetComponent<tk2dSprite>();
        }
        return null;
    }
}
