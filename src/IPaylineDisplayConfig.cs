/// <summary>
/// Payline display layout: grid rows and columns, paylines per page, and total paylines.
/// </summary>
public interface IPaylineDisplayConfig
{
	int rows { get; }

	int columns { get; }

	int paylinesPerPage { get; }

	int totalPaylines { get; }
}
