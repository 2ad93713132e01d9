/*
 * Adds a random background to a reel symbol cell. Each symbol change shows one of three background
 * children, "BG00", "BG01" or "BG02", picked at random, in addition to the symbol child the base
 * class shows. These overrides leave out the base class's sub-symbol allocator calls and symbol
 * size settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class MegaLuckySlotSymbolController : SlotSymbolController
{
    List<GameObject> BGs = new List<GameObject>();

    /// <summary>
    /// Random.Range(0, 3) gives 0, 1 or 2, so num selects "BG00" to "BG02". All cached backgrounds
    /// are hidden first, and a name that is not found activates nothing.
    /// </summary>
    protected void SetBG(int num)
    {
        foreach (GameObject GO in BGs)
        { GO.SetActive(false); }
        if (transform.Find("BG0" + num) != null)
        {
            transform.Find("BG0" + num).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The background list is filled only after the first SetSymbol call, so that call's hide loop
    /// finds no entries. A missing symbol name stops registration, and later names are left out.
    /// </summary>
    public override void Initialize(List<string> indexedSymbols, int reelHeight, float progressiveSymbolWidth = 256, float progressiveSymbolHeight = 300)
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
        SetSymbol(0, -1, -1);
        BGs.Add(transform.Find("BG01").gameObject);
        BGs.Add(transform.Find("BG02").gameObject);
        BGs.Add(transform.Find("BG00").gameObject);
    }

    /// <summary>
    /// Sets yPosition to -1, the same marker the base class uses for a fake symbol. A name not in
    /// the map is logged, and IndexOf then leaves currentSymbolIndex at -1.
    /// </summary>
    public override void SetFakeSymbol(ref string[] availableReelSymbols, bool reelFinished = false, float yOffset = 0.0f)
    {
        usingRealIndex = false;
        SetBG(Random.Range(0, 3));
        yPosition = -1;
        if (currentSymbolIndex != -1)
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
    }

    /// <summary>
    /// Unlike the base class, it always overwrites yPosition, even with -2, and ignores the reel
    /// index, the not-stopping flag and the offset.
    /// </summary>
    public override void SetSymbol(int symbolIndex, int yPosition, int reelIndex = -1, bool reelNotStopping = false, float yOffsetProgressive = 0)
    {
        this.yPosition = yPosition;
        usingRealIndex = true;
        if (currentSymbolIndex != -1)
        {
            symbolSprites[symbolIndecies[currentSymbolIndex]].SetActive(false);
        }
        currentSymbolIndex = symbolIndex;
        symbolSprites[symbolIndecies[symbolIndex]].SetActive(true);
        SetBG(Random.Range(0, 3));
    }
}
