/*
 * Stacks text blocks downward: each added block is placed at the previous block's y minus that
 * block's height minus padding. Height sums the block heights plus padding between neighbours.
 * Refresh re-runs that placement after heights change and leaves the first block where it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableTextfield
{
	public int padding;
	protected List<TextBlock> blocks = new List<TextBlock>();
	
	public void AddBlock(TextBlock block)
	{
		if (blocks.Count > 0)
		{
			int lastIndex = blocks.Count - 1;
			TextBlock lastBlock = blocks[lastIndex];
			block.SetY(lastBlock.GetY() - lastBlock.Height() - padding);
		}
		blocks.Add(block);
	}
	
	public int Height()
	{
		int totalHeight = 0;
		for (int i = 0; i < blocks.Count; i++)
		{
			totalHeight += blocks[i].Height();
			if (i < blocks.Count - 1)
			{
				totalHeight += padding;
			}
		}
		
		return totalHeight;
	}
	
	public void Refresh()
	{
		for (int i = 1; i < blocks.Count; i++)
		{
			TextBlock previousBlock = blocks[i - 1];
			TextBlock block = blocks[i];
			block.SetY(previousBlock.GetY() - previousBlock.Height() - padding);
		}
	}
}
