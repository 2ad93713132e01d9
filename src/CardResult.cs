/// <summary>
/// Four card outcomes: win, big win, loss and none.
/// </summary>
public enum CardResult
{
	Win,
	BigWin,
	Loss,
	None
}
