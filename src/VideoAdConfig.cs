/// <summary>
/// Rewarded video ads as the lite config sets them: the daily cap over all vendors, the grace
/// wait in seconds, and the vendors.
/// </summary>
public class VideoAdConfig
{
	public int TotalDailyCap { get; set; }
	public int GraceWaitSecs { get; set; }
	public VideoAdVendor[] Vendors { get; set; }
}
