/// <summary>
/// Reuses ChinaMysteryPayLine's behaviour under this game's type name.
/// </summary>
public class RioDreamsPayLine : ChinaMysteryPayLine
{
}
