using UnityEngine;

/// <summary>
/// Static helper class that holds references to developer API key settings
/// </summary>
public static class LocalNetworkConfig
{
	/// <summary>
	/// Base address for a server running on the developer's own machine; the endpoint below is
	/// built from it.
	/// </summary>
	public const string DOTNET_LOCAL_IP = "http://localhost";

	// The endpoint to call for DOT NET API handling, like shopping and push token
	public const string DOTNET_LOCAL_ENDPOINT = DOTNET_LOCAL_IP + "/mobile/api";

	/// <summary>
	/// Read by editor builds only; kept empty here so nothing is sent.
	/// </summary>
	public const string EDITOR_FACEBOOK_ACCESS_TOKEN_QA = "";
	
	public const string EDITOR_FACEBOOK_ACCESS_TOKEN_TRUNK = "";

	/// <summary>
	/// The base URL named by the environment variable DORVERO_BASE_URL (a server on this machine, such as
	/// the stand-in backend); when set it is the local endpoint, and the one chosen. Read on every call.
	/// </summary>
	public static string BASE_URL { get { return System.Environment.GetEnvironmentVariable("DORVERO_BASE_URL"); } }

	// Used to force the game into a specefic mode, override while debugging network issues
	public static bool FORCE_PROD = false;
	public static bool FORCE_STAGE = false;
	public static bool FORCE_DEMO = false;
	public static bool FORCE_QA = false;
	public static bool FORCE_LOCAL = false;
	public static bool FORCE_HOTFIX = false;
	public static bool FORCE_DEVICE_LOCAL = false;
	/// <summary>
	/// Only FORCE_DOTNET starts true, so the .NET endpoint is selected unless changed.
	/// </summary>
	public static bool FORCE_DOTNET = true;
}
