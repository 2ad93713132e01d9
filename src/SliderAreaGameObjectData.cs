/*
 * Read-only description of an object to place in a slider area: an asset bundle name, an asset
 * path and a nine-point anchor location.
 */
using System.Runtime.InteropServices;


public class SliderAreaGameObjectData
{
    private string m_bundleName = null;
    private string m_assetPath = null;
    private NinePointAnchor.Location m_objectPositionLocation = NinePointAnchor.Location.MiddleCenter;

    /// <summary>
    /// The interop Optional and DefaultParameterValue attributes let callers leave out arguments,
    /// which then default to null, null and MiddleCenter. The values cannot change after
    /// construction.
    /// </summary>
    public SliderAreaGameObjectData([Optional, DefaultParameterValue(null)]string bundleName, [Optional, DefaultParameterValue(null)]string assetPath, [Optional, DefaultParameterValue(NinePointAnchor.Location.MiddleCenter)]NinePointAnchor.Location objectPositionLocation)
    {
        m_bundleName = bundleName;
        m_assetPath = assetPath;
        m_objectPositionLocation = objectPositionLocation;
    }

    public string BundleName
    {
        get { return m_bundleName; }
    }

    public string AssetPath
    {
        get { return m_assetPath; }
    }

    public NinePointAnchor.Location ObjectPositionLocation
    {
        get { return m_objectPositionLocation; }
    }
}
