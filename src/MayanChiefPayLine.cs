/// <summary>
/// Uses ChinaMysteryPayLine behaviour unchanged for Mayan Chief pay lines.
/// </summary>
public class MayanChiefPayLine : ChinaMysteryPayLine
{
	
}
