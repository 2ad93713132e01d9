/*
 * Holds a reel's symbol indices in a linked list that a single pointer walks as a loop, so symbols
 * can be pulled one at a time in either direction with wrap-around at both ends. FetchNext steps
 * toward the head and skips symbols in IgnoreSymbols, while FetchPrevious steps toward the tail.
 * The Peek methods read what the matching fetch would give without moving the pointer.
 * InsertSymbols appends temporary nodes that Reset removes again, and SetSingles collects nodes
 * that SetPointerRandom can jump to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DorveRo.Network;
using UnityEngine;

/// <summary>
/// Reel strip stored as a looping linked list of symbol indices
/// </summary>
public class ReelStrip
{
    public string name = string.Empty;
    public List<int> IgnoreSymbols = new List<int>();
    private LinkedList<int> StripData;
    /// <summary>
    /// Nodes added by InsertSymbols, kept so Reset removes exactly these and nothing from the
    /// loaded strip.
    /// </summary>
    private List<LinkedListNode<int>> DisplayingSymbolsNodes;
    /// <summary>
    /// Node whose value FetchNext reads next.
    /// </summary>
    private LinkedListNode<int> StripDataPointer;
    /// <summary>
    /// Start nodes that SetPointerRandom picks from; filled by SetSingles.
    /// </summary>
    private List<LinkedListNode<int>> Singles; //Use for portal mode

    public ReelStrip(IEnumerable<int> indices, string key = "")
    {
        StripData = new LinkedList<int>(indices);
        this.name = key;
        Init();
    }

    public ReelStrip(IDictionary<string, object> obdict)
    {
        this.name = obdict.GetString("Name");
        this.StripData = new LinkedList<int>();
        foreach (var v in obdict.GetList("Symbols")) 
            StripData.AddLast(v.AsInt());
        Init();
    }

    public ReelStrip(IList<object> oblist)
    {
        this.StripData = new LinkedList<int>();
        foreach (var v in oblist) 
            StripData.AddLast(v.AsInt());
        Init();
    }
    
    private void Init()
    {
        DisplayingSymbolsNodes = new List<LinkedListNode<int>>();
        Singles = new List<LinkedListNode<int>>();
        StripDataPointer = StripData.First; //First is the last (strip reelstring is auto reversed when init)
    }

    public void InsertSymbols(IEnumerable<int> symbols)
    {
        foreach (var symbol in symbols)
        {
            LinkedListNode<int> newNode = new LinkedListNode<int>(symbol);
            // The same node object goes to the tail and to the tracking list, which lets Reset
            // remove it by reference.
            StripData.AddLast(newNode);
            DisplayingSymbolsNodes.Add(newNode);
        }
    }

    public void SetSingles(IList<int> list)
    {
        this.Singles.Clear();
        // A node matching several entries in list is added once per match, so duplicates in list
        // make that node likelier for SetPointerRandom.
        for (var n = StripData.First; n != null; n = n.Next)
        {
            foreach (var item in list)
            {
                if (n.Value == item)
                {
                    Singles.Add(n);
                }
            }
        }
    }

    public void Reset()
    {
        foreach (var node in DisplayingSymbolsNodes) 
            StripData.Remove(node);
        
        DisplayingSymbolsNodes.Clear();
    }

    public void IgnoreSymbol(int symbol)
    {
        if (!IgnoreSymbols.Contains(symbol))
            IgnoreSymbols.Add(symbol);
    }

    public void RemoveIgnoredSymbol(int symbol)
    {
        if (IgnoreSymbols.Contains(symbol))
            IgnoreSymbols.Remove(symbol);
    }

    public void ResetIgnoredSymbols()
    {
        IgnoreSymbols.Clear();
    }

    public override string ToString()
    {
        int[] symbolArray = new int[StripData.Count];
        StripData?.CopyTo(symbolArray, 0);
        return name + ":" + Ext.ToMyString(symbolArray);
    }

    public int FetchNext()
    {
        //If StripDataPointer hits null, move it back to head (do not use Reverse(), this will allocate another memory unit)
        int returnSymbol = StripDataPointer.Value;
        StripDataPointer = StripDataPointer.Previous ?? StripData.Last;
        // Ignored symbols are passed over by repeating the read-and-step until a symbol outside
        // IgnoreSymbols is read.
        while (IgnoreSymbols.Contains(returnSymbol))
        {
            returnSymbol = StripDataPointer.Value;
            StripDataPointer = StripDataPointer.Previous ?? StripData.Last;
        }  
        
        return returnSymbol;
    }

    public int FetchPrevious()
    {
        // Unlike FetchNext, this moves first and then reads, stepping toward the tail and wrapping
        // to the head; ignored symbols are not skipped.
        if (StripDataPointer.Next == null)
        {
            //If StripDataPointer hits null, move it back to tail  
            StripDataPointer = StripData.First;
        }
        else
            StripDataPointer = StripDataPointer.Next;

        return StripDataPointer.Value;
    }
	
    public int PeekNext()
    {
        // Gives the value FetchNext would read first, before any ignore skipping.
        return StripDataPointer != null ? StripDataPointer.Value : StripData.Last.Value;
    }
	
    public int PeekPrevious()
    {
        // Gives the value FetchPrevious would return, using the same wrap to the head.
        return StripDataPointer.Next != null ? StripDataPointer.Next.Value : StripData.First.Value;
    }
    
    public void SetPointerLast(int steps = 0)
    {
        StripDataPointer = StripData.Last;
        // Each step moves toward the tail and wraps to the head; for [C,B,A] with steps 2 the
        // pointer goes from A to C, then to B.
        while (steps > 0)
        {
            StripDataPointer = StripDataPointer.Next ?? StripData.First;
            steps--;
        }        
    }

    public void SetPointerRandom()
    {
        // The int overload of Range excludes the upper bound, so every stored node can be picked.
        // Singles must hold at least one node, since indexing an empty list throws.
        int randomIndex = UnityEngine.Random.Range(0, Singles.Count);
        StripDataPointer = Singles[randomIndex];
    }
	
    /// <summary>
    /// Advances with FetchNext until the pointer itself sits on targetSymbol, so the next FetchNext
    /// returns that symbol.
    /// </summary>
    public void SetPointerToSpecificSymbol(int targetSymbol)
    {
        while (StripDataPointer.Value != targetSymbol) FetchNext();
    }
}

public class ReelStripContainerByIndex
{
    public List<ReelStrip> ReelStripList;

	public ReelStripContainerByIndex()
    {
	    ReelStripList = new List<ReelStrip>();
	    PSLog.LogWarning("This class has been deprecated, please use IReelStripContainer implementation.");
	}
	
	public void FromDictionary(IDictionary<string, object> dictionary, string dataKey)
	{
        // Each entry under dataKey becomes one strip built from its Name and Symbols fields.
        ReelStripList = dictionary.GetEnumerable(dataKey).Select(x => new ReelStrip(x.AsObjectDictionary())).ToList();
	}
	
	public void FromJson(object parsedJson, string dataKey)
	{
		FromDictionary(parsedJson as IDictionary<string, object>, dataKey);
	}
	
	public ReelStrip GetStripByName(string stripname)
	{
		// First throws when no strip has that name.
		return ReelStripList.Where(x => x.name == stripname).First();
	}
}
