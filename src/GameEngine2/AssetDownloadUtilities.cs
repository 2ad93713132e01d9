/*
 * Declares an empty utility class with only a parameterless constructor.
 */
namespace GameEngine2 {
	public class AssetDownloadUtilities {
		public AssetDownloadUtilities () {}
		
	}	
}
