/*
 * Keeps one process-wide instance each of the general, network and analytics configs in static
 * fields. They are filled either by Initialze or lazily by the generic getters.
 */
using UnityEngine;
using DorveRo.LiteConfig;

using DorveRo.Analytics;

public class ConfigManager : Manager
{
	private static ConfigManager _instance;
	private static CommonConfig _Config;
	private static CommonNetworkConfig _Network;
	private static AnalyticsConfig _Analytics;

	public ConfigManager()
	{
	}

	protected static ConfigManager GetInstance()
	{
		return GetInstance<ConfigManager>(ref _instance);
	}

	/// <summary>
	/// Fills only the empty slots, so the first config stored for each kind stays, even one
	/// Get&lt;T&gt; created earlier.
	/// </summary>
	protected void Initialze(CommonConfig c, CommonNetworkConfig n, AnalyticsConfig a)
	{
		if (_Config == null)
		{
			_Config = c;
		}
		if (_Network == null)
		{
			_Network = n;
		}
		if (_Analytics == null)
		{
			_Analytics = a;
		}
	}

	public static CommonConfig Config
	{
		get
		{
			// GetInstance is called only for its side effect; the field is then returned as is and
			// may still be null.
			if (_Config == null)
			{
				GetInstance();
			}
			return _Config;
		}
	}

	public static CommonNetworkConfig Network
	{
		get
		{
			if (_Network == null)
			{
				GetInstance();
			}
			return _Network;
		}
	}

	public static AnalyticsConfig Analytics
	{
		get
		{
			if (_Analytics == null)
			{
				GetInstance();
			}
			return _Analytics;
		}
	}

	/// <summary>
	/// Creates T only when no config exists yet. Otherwise the stored config is cast with as, which
	/// gives null if it is a different subclass than T.
	/// </summary>
	public static T Get<T>() where T : CommonConfig, new()
	{
		if (_Config == null)
		{
			_Config = new T();
		}
		return _Config as T;
	}

	public static T GetNetwork<T>() where T : CommonNetworkConfig, new()
	{
		if (_Network == null)
		{
			_Network = new T();
		}
		return _Network as T;
	}

	public static T GetAnalytics<T>() where T : AnalyticsConfig, new()
	{
		if (_Analytics == null)
		{
			_Analytics = new T();
		}
		return _Analytics as T;
	}
}
