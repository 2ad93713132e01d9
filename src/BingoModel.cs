using System;
using System.Collections.Generic;

/// <summary>
/// Bingo card.  Stores an array of values that are numbers.  (These represent
/// the ball number.  In other words, what you have to match to be able to daub.)
/// </summary>
public class BingoCard
{
	//technical indexes.  They should be consistent forever.
	private const int B = 0;
	private const int I = 1;
	private const int N = 2;
	private const int G = 3;
	private const int O = 4;

	/// <summary>
	/// The free centre holds 0, which no ball 1 to 75 can match, so no ball ever finds it.
	/// </summary>
	public const int STARSPACEVALUE = 0;
    //the layout is [ColumnIndex][rowIndex]
	private int[,] Layout = new int[5, 5];

	/// <summary>
	/// The array is kept by reference, not copied, and its centre is overwritten with 0.
	/// </summary>
	public BingoCard(int[,] layout)
	{
		Layout = layout;
		SetStartingState();
	}

    public BingoCard()
    {
        SetStartingState();
    }

    /// <summary>
    /// Takes 25 numbers grouped by column: entries 0 to 4 fill column B top to bottom, 5 to 9 fill
    /// I, and so on. Fewer than 25 entries throws.
    /// </summary>
    public BingoCard(List<int> card)
    {
        for (int i = 0; i < 5; i++)
        {
            Layout[i, 0] = card[i * 5];
            Layout[i, 1] = card[i * 5 + 1];
            Layout[i, 2] = card[i * 5 + 2];
            Layout[i, 3] = card[i * 5 + 3];
            Layout[i, 4] = card[i * 5 + 4];
        }

        SetStartingState();
    }

	private void SetStartingState()
	{
		Layout[N, 2] = STARSPACEVALUE;
	}

	/// <summary>
	/// Each letter covers 15 numbers: 1 to 15 is B (0) and 61 to 75 is O (4). Zero, negatives and
	/// anything above 75 give -1.
	/// </summary>
	public static int GetBingoLetterIndex(int ballNumber){
		if(ballNumber > 0 && ballNumber <= 15)
		{
			return 0;
		}
		else if(ballNumber > 15 && ballNumber <= 30)
		{
			return 1;
		}
		else if(ballNumber > 30 && ballNumber <= 45)
		{
			return 2;
		}
		else if(ballNumber > 45 && ballNumber <= 60)
		{
			return 3;
		}
		else if(ballNumber > 60 && ballNumber <= 75)
		{
			return 4;
		}else
		{
			return -1;
		}
	}
	//random generation method
	//For testing only?  Let's us create a new, random card
	public static BingoCard GenerateTestCard()
	{
		BingoCard thisCard = new BingoCard();
		
		List<int> nums = new List<int>();
		List<int> nums1 = new List<int>();
		List<int> nums2 = new List<int>();
		List<int> nums3 = new List<int>();
		List<int> nums4 = new List<int>();
		
		for(int i = 1; i <= 15; i ++){
			nums.Add(i);
			nums1.Add(i + 15);
			nums2.Add(i + 30);
			nums3.Add(i + 45);
			nums4.Add(i + 60);
		}
		
		DorveRo.MyVegas.Mobile.Network.Models.MyExtensions.Shuffle<int>(nums);
		DorveRo.MyVegas.Mobile.Network.Models.MyExtensions.Shuffle<int>(nums1);
		DorveRo.MyVegas.Mobile.Network.Models.MyExtensions.Shuffle<int>(nums2);
		DorveRo.MyVegas.Mobile.Network.Models.MyExtensions.Shuffle<int>(nums3);
		DorveRo.MyVegas.Mobile.Network.Models.MyExtensions.Shuffle<int>(nums4);
		
		// Dropping 10 of each shuffled 15 leaves 5 distinct numbers per column. Sorting them makes
		// each column ascend downward.
		for(int j = 0; j < 10; j ++){
			nums.RemoveAt(0);
			nums1.RemoveAt(0);
			nums2.RemoveAt(0);
			nums3.RemoveAt(0);
			nums4.RemoveAt(0);
		}
		
		nums.Sort();
		nums1.Sort();
		nums2.Sort();
		nums3.Sort();
		nums4.Sort();
		
		for(int k = 0; k < 5; k ++){
			thisCard.Layout[B, k] = nums[k];
			thisCard.Layout[I, k] = nums1[k];
			thisCard.Layout[N, k] = nums2[k];
			thisCard.Layout[G, k] = nums3[k];
			thisCard.Layout[O, k] = nums4[k];
		}
		// Overwrites the drawn N number at the centre with the free space.
		thisCard.SetStartingState();
		return thisCard;
	}

	//Debug method, useful for printing out cards.
	public void PrintToLog(){
		for(int i = 0; i < 5; i ++){
			string row = "[ ";
			for(int j = 0; j < 5; j ++){
				row += Layout[j, i].ToString() + " ,";
			}
			row += "]";
			UnityEngine.Debug.Log(row);
		}
	}

    public bool IsNumberOnCard(int ballNumber)
    {
        //what bingo letter does this ball belong to
        int ballTypeInt = GetBingoLetterIndex(ballNumber);

        // A ball outside 1 to 75 gives column -1, which throws here instead of returning false.
        for (int i = 0; i < 5; i++)
        {
            if (Layout[ballTypeInt, i] == ballNumber)
            {
                return true;
            }
        }

        return false;
    }

    public int GetNumberAt(int column, int row)
    {
        return Layout[column, row];
    }

	public BingoBoardPosition FindPositionOfBall(int ballNumber)
	{
		// An out-of-range ball gives column -1 and throws. A ball not on the card returns (-1,
		// -1), which callers test with IsInvalidSpace.
		int column = GetBingoLetterIndex(ballNumber); 
		BingoBoardPosition pos = new BingoBoardPosition();
		for(int i = 0; i < 5; i ++)
		{
			if(GetNumberAt(column, i) == ballNumber)
			{
				pos.Row = i;
				pos.Column = column;
				return pos;
			}
		}
		return pos;
	}
}

public class BingoBoardPosition : IEqualityComparer<BingoBoardPosition>
{
	public int Row = -1;
	public int Column = -1;

	public BingoBoardPosition(int column = -1, int row = -1)
	{
		Row = row;
		Column = column;
	}

	public int GetHashCode(BingoBoardPosition pos)
	{
		// Row*100+Column keeps every 5x5 position distinct, including the (-1, -1) sentinel.
		return pos.Row * 100 + pos.Column;
	}

	public bool Equals(BingoBoardPosition a, BingoBoardPosition b)
	{
		return a.Row == b.Row && a.Column == b.Column;
	}

	//the free center space
	public bool IsSpecialSpace()
	{
		return Row == 2 && Column == 2;
	}

	public bool IsInvalidSpace()
	{
		return Row == -1 || Column == -1;
	}
}

public class BingoCardProgress
{

	public BingoCard Card;
	private bool[,] CurrentProgress = new bool[5, 5];

	public BingoCardProgress(BingoCard card)
	{
		Card = card;
		// The free centre starts marked, so any line through it needs only four balls.
		CurrentProgress[2, 2] = true;
	}

	//COPY CONSTRUCTOR
	public BingoCardProgress(BingoCardProgress copyTarget)
	{
		Card = copyTarget.Card;
		// The bool array is cloned, so marking the copy leaves the source unchanged, while the
		// card object is shared.
		CurrentProgress = (bool[,])copyTarget.CurrentProgress.Clone();
	}

	#region gameplay tools
    //Generally speaking we only need to know the most recently filled valid bingo, but we return all of them just in case
    //we ever need it. Any time we check for the most recent bingo we can return after the first index in each returned list.
	private List<List<BingoBoardPosition>> GetDiagonalBingos()
	{
		//our big list of lists.  The daub position combinations that represent a bingo.
		List<List<BingoBoardPosition>> bingos = new List<List<BingoBoardPosition>>();


		//diagonal bingo positions will look like: [0, 0] [1, 1] [2, 2] [3, 3] [4, 4]
		List<BingoBoardPosition> currentBingo = new List<BingoBoardPosition>();
		for(int j = 0; j < 5; j ++){
			if(CurrentProgress[j, j]==false)
			{
				//didn't find one, clear out what we were building and break to the outer for
				//loop.
				currentBingo.Clear();
				// A diagonal must be fully marked. Any gap empties the partial list, so it is
				// never reported.
				break;
			}else
			{
				currentBingo.Add(new BingoBoardPosition(j, j));
			}
		}

		if(currentBingo.Count == 5)	
		{
			//save this to our bingo collection, we wanna know which bingo was found
			//most recently going to be helpful for payouts at the least.
			bingos.Add(currentBingo);
		}

		//DIAGONAL TOP RIGHT TO BOTTOM LEFT
		//diagonal bingo positions will look like: [0, 4] [1, 3] [2, 2] [3, 1] [4, 0]

		List<BingoBoardPosition> currentBingo1 = new List<BingoBoardPosition>();
		for(int j = 0; j < 5; j ++){
			if(CurrentProgress[j, 4 - j]==false)
			{
				//didn't find one, break to the outer for
				//loop.
				break;
			}else
			{
				currentBingo1.Add(new BingoBoardPosition(j, 4 - j));
			}
		}
		

		// This loop does not clear on a gap, but the count check still rejects anything short of
		// 5.
		if(currentBingo1.Count == 5)	
		{
			//save this to our bingo collection, we wanna know which bingo was found
			//most recently going to be helpful for payouts at the least.
			bingos.Add(currentBingo1);
		}

		//return our collection.  IF it's count is 0 we didn't find any diagonal bingos on this card.
		return bingos;
	}

	private int CheckDiagonalForBingo()
	{
		return GetDiagonalBingos().Count;
	}

	private List<List<BingoBoardPosition>> GetColumnBingos()
	{
		//our big list of lists.  The daub position combinations that represent a bingo.
		List<List<BingoBoardPosition>> bingos = new List<List<BingoBoardPosition>>();


		for(int i = 0; i < 5; i ++){
			List<BingoBoardPosition> currentBingo = new List<BingoBoardPosition>();
			for(int j = 0; j < 5; j ++){
				if(CurrentProgress[i,j]==false)
				{
					//didn't find one, clear out whatwe were building and break to the inner for
					//loop.
					currentBingo.Clear();
					break;
				}else
				{
					currentBingo.Add(new BingoBoardPosition(i, j));
				}
			}

			if(currentBingo.Count == 5)	
			{
				//save this to our bingo collection, we wanna know which bingo was found
				//most recently going to be helpful for payouts at the least.
				bingos.Add(currentBingo);
			}
		}

		//return our collection.  IF it's count is 0 we didn't find any column bingos on this card.
		return bingos;
	}

	private int CheckColumnsForBingo()
	{
		return GetColumnBingos().Count;
	}

	private List<List<BingoBoardPosition>> GetRowBingos()
	{
		//our big list of lists.  The daub position combinations that represent a bingo.
		List<List<BingoBoardPosition>> bingos = new List<List<BingoBoardPosition>>();


		for(int i = 0; i < 5; i ++){
			List<BingoBoardPosition> currentBingo = new List<BingoBoardPosition>();
			for(int j = 0; j < 5; j ++){
				if(CurrentProgress[j, i]==false)
				{
					//didn't find one, clear out what we were building and break to the inner for
					//loop.
					currentBingo.Clear();
					break;
				}else
				{
					currentBingo.Add(new BingoBoardPosition(j, i));
				}
			}

			if(currentBingo.Count == 5)	
			{
				//save this to our bingo collection, we wanna know which bingo was found
				//most recently going to be helpful for payouts at the least.
				bingos.Add(currentBingo);
			}
		}

		//return our collection.  IF it's count is 0 we didn't find any row bingos on this card.
		return bingos;
	}

	private int CheckRowsForBingo()
	{
		return GetRowBingos().Count;
	}

	public BingoBoardPosition MarkBallOnCard(int ballNumber)
	{
		BingoBoardPosition pos = Card.FindPositionOfBall(ballNumber);
        if (!pos.IsInvalidSpace())
        {
            // Progress is indexed [column, row], the same as the card layout.
            CurrentProgress[pos.Column, pos.Row] = true;
        }
		return pos;
	}

	/// <summary>
	/// The result counts complete lines. A cell on several lines is counted once per line, so a
	/// full card gives 12.
	/// </summary>
	public int CheckForBingos()
	{
		return CheckDiagonalForBingo() + CheckRowsForBingo() + CheckColumnsForBingo();
	}

	public List<List<BingoBoardPosition>> GetBingos()
	{
		// Lists come back in the order rows, then columns, then diagonals. This differs from the
		// order the checks run in CheckForBingos.
		List<List<BingoBoardPosition>> allBingos = GetRowBingos();
		allBingos.AddRange(GetColumnBingos());
		allBingos.AddRange(GetDiagonalBingos());
		return allBingos;
	}

	public bool IsBingoSpotMarked(int column, int row)
	{
		return CurrentProgress[column, row];
	}

	public List<BingoBoardPosition> GetBingoAnticipationDaubSpots()
	{
		List<BingoBoardPosition> totalList = new List<BingoBoardPosition>();
		//iterator
		int index = 0;

		//storesAcross multiple for runs, reset to a new position object when needed.
		BingoBoardPosition tempPos = new BingoBoardPosition(-1, -1);

		List<BingoBoardPosition> tempList = new List<BingoBoardPosition>();
		//diagonal rows first
		for(int i = 0; i < 5; i++)
		{
			tempPos = new BingoBoardPosition(i, i);
			if(CurrentProgress[i, i] == false)
			{
				index ++;
			}else
			{
				tempList.Add(tempPos);
			}
		}
		// A line with at most one gap adds its marked cells, so a complete line also adds all
		// five. A cell shared by several such lines appears once per line.
		if(index > 1)
		{
			tempList.Clear();
		}else
		{
			totalList.AddRange(tempList);
		}
		index = 0;
		tempList.Clear();



		//reverse diagonal rows
		for(int i = 0; i < 5; i++)
		{
			tempPos = new BingoBoardPosition(i, 4 - i);
			if(CurrentProgress[i, 4 - i] == false)
			{
				index ++;
			}else
			{
				tempList.Add(tempPos);
			}
		}
		
		if(index > 1)
		{
			tempList.Clear();
		}else
		{
			totalList.AddRange(tempList);
		}
		//Down the columns
		for(int i = 0; i < 5; i ++)
		{
			List<BingoBoardPosition> clist = new List<BingoBoardPosition>();
			int columnIndex = 0;
			for(int j = 0; j < 5; j ++)
			{
				BingoBoardPosition tempPos1 = new BingoBoardPosition(i, j);
				if(CurrentProgress[i, j] == false)
				{
					columnIndex ++;
				}else
				{
					clist.Add(tempPos1);
				}
			}
			if(columnIndex > 1)
			{
				clist.Clear();
			}else
			{
				totalList.AddRange(clist);
			}
		}
		//Across the rows
		for(int i = 0; i < 5; i ++)
		{
			List<BingoBoardPosition> clist = new List<BingoBoardPosition>();
			int columnIndex = 0;
			for(int j = 0; j < 5; j ++)
			{
				BingoBoardPosition tempPos2 = new BingoBoardPosition(j, i);
				if(CurrentProgress[j, i] == false)
				{
					columnIndex ++;
				}else
				{
					clist.Add(tempPos2);
				}
			}
			if(columnIndex > 1)
			{
				clist.Clear();
			}else
			{
				totalList.AddRange(clist);
			}
		}
		return totalList;
	}

	public int GetBingoAnticipationSpotCount()
	{
		// Counts lines missing exactly one cell, one entry per line. Completed lines are not
		// included.
		return GetBingoAnticipationSpots().Count;
	}

	public List<BingoBoardPosition> GetBingoAnticipationSpots()
	{

		List<BingoBoardPosition> allAnticipations = new List<BingoBoardPosition>();
		//we only check for a single permutation of the left diagonal
		int iterationCount = 0;
		BingoBoardPosition tempPos = new BingoBoardPosition(-1, -1);
		for(int i = 0; i < 5; i ++){

            if(CurrentProgress[i, i] == false)
			{
				iterationCount ++;

                tempPos.Row = i;
                tempPos.Column = i;
            }
		}
		// tempPos holds the last unmarked cell seen. With exactly one gap, that cell is the one
		// still needed.
		if(iterationCount == 1)
		{
            allAnticipations.Add(tempPos);
		}

		//now the right diagonal
		iterationCount = 0;
		tempPos = new BingoBoardPosition(-1, -1);
		for(int i = 0; i < 5; i ++){
            if (CurrentProgress[i, 4 - i] == false)
			{
				iterationCount ++;

                tempPos.Row = 4 - i;
                tempPos.Column = i;
            }
        }

        if (iterationCount == 1)
		{
            allAnticipations.Add(tempPos);
		}

		//moving on to columns
        for(int i = 0; i < 5; i ++){
            // A new object per line keeps each added entry separate. On the diagonals, tempPos is
            // replaced before the second pass for the same reason.
            BingoBoardPosition tempPos2 = new BingoBoardPosition(-1, -1);
            iterationCount = 0;
			for(int j = 0; j < 5; j ++){

                if (CurrentProgress[i, j] == false)
				{
					iterationCount ++;
                    tempPos2.Column = i;
                    tempPos2.Row = j;
                }
            }
			if(iterationCount == 1)
			{
                allAnticipations.Add(tempPos2);
			}
		}


		//and the rows
        for(int i = 0; i < 5; i ++){
			
            BingoBoardPosition tempPos3 = new BingoBoardPosition(-1, -1);
            iterationCount = 0;
            for (int j = 0; j < 5; j ++){

                if (CurrentProgress[j, i] == false)
				{
					iterationCount ++;
                    tempPos3.Column = j;
                    tempPos3.Row = i;
                }
            }
			if(iterationCount == 1)
			{
                allAnticipations.Add(tempPos3);
			}
		}

		return allAnticipations;
	}

    #endregion
}
