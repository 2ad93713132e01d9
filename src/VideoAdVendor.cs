/// <summary>
/// One rewarded video ad vendor of the lite config: its name, its rank among the vendors, its
/// weight and its daily cap of videos.
/// </summary>
public class VideoAdVendor
{
	public string Name { get; set; }
	public int Priority { get; set; }
	public int Weight { get; set; }
	public int Cap { get; set; }
}
