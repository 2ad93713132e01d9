/*
 * Answers questions about the running device using Unity's Application.platform and SystemInfo
 * plus native calls for the OS version, natural orientation and screen width. GetOSVersion keeps
 * its parsed value in a static field so later calls reuse it instead of asking the native bridge
 * again. IsRunningOnTablet combines the narrower checks in a fixed order and returns on the first
 * match. Every boolean check returns false outside iPhone and Android players except
 * IsHiPerformanceDevice, which returns true on any platform.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using DorveRo.NativeBridge;

public static class Device
{
	static Dictionary<string, int>	far;
	static Dictionary<string, int>	fas;
	/// <summary>
	/// -1 marks the version as not yet read.
	/// </summary>
	private static float osVersion = -1;

	public static void PrintDeviceInfo()
	{
		// Writes one multi-line log entry with a name[value] pair per SystemInfo property.
		PSLog.Log("DeviceInfo:" + 
            "\n-----------" + 
            "\n   deviceModel[" + SystemInfo.deviceModel + "]" + 
            "\n   deviceName[" + SystemInfo.deviceName + "]" +
            "\n   deviceType[" + SystemInfo.deviceType + "]" +
            "\n   deviceUniqueIdentifier[" + SystemInfo.deviceUniqueIdentifier + "]" +
            "\n   graphicsDeviceID[" + SystemInfo.graphicsDeviceID + "]" +
            "\n   graphicsDeviceName[" + SystemInfo.graphicsDeviceName + "]" +
            "\n   graphicsDeviceVendor[" + SystemInfo.graphicsDeviceVendor + "]" +
            "\n   graphicsDeviceVendorID[" + SystemInfo.graphicsDeviceVendorID + "]" +
            "\n   graphicsMemorySize[" + SystemInfo.graphicsMemorySize + "]" +
            "\n   graphicsShaderLevel[" + SystemInfo.graphicsShaderLevel + "]" +
            "\n   npotSupport[" + SystemInfo.npotSupport + "]" +
            "\n   operatingSystem[" + SystemInfo.operatingSystem + "]" +
            "\n   processorCount[" + SystemInfo.processorCount + "]" +
            "\n   processorType[" + SystemInfo.processorType + "]" +
            "\n   supportedRenderTargetCount[" + SystemInfo.supportedRenderTargetCount + "]" +
            "\n   supports3DTextures[" + SystemInfo.supports3DTextures + "]" +
            "\n   supportsAccelerometer[" + SystemInfo.supportsAccelerometer + "]" +
            "\n   supportsComputeShaders[" + SystemInfo.supportsComputeShaders + "]" +
            "\n   supportsGyroscope[" + SystemInfo.supportsGyroscope + "]" +
            "\n   supportsImageEffects[" + SystemInfo.supportsImageEffects + "]" +
            "\n   supportsInstancing[" + SystemInfo.supportsInstancing + "]" +
            "\n   supportsLocationService[" + SystemInfo.supportsLocationService + "]" +
            "\n   supportsRenderTextures[" + SystemInfo.supportsRenderTextures + "]" +
            "\n   supportsShadows[" + SystemInfo.supportsShadows + "]" +
            "\n   supportsStencil[" + SystemInfo.supportsStencil + "]" +
            "\n   supportsVibration[" + SystemInfo.supportsVibration + "]" +
            "\n   systemMemorySize[" + SystemInfo.systemMemorySize + "]");
	}

	public static float GetOSVersion()
	{
		if(osVersion != -1)
		{
			return osVersion;
		}


		// The native string is split on dots and only the first two parts are used; for "iOS
		// 9.3.5" the parts are "iOS 9", "3" and "5".
		string[] serversVersions = NativeBridgeManager.OSVersion().Split(new Char [] {'.'});				
		// Characters other than digits and dots are stripped, so "iOS 9" becomes 9; the second
		// part adds a tenth per unit, giving 9 + 3 / 10 = 9.3.
		osVersion = float.Parse(Regex.Replace(serversVersions[0], "[^.0-9]", string.Empty));
		if(serversVersions.Length > 1)
		{
			osVersion += float.Parse(Regex.Replace(serversVersions[1], "[^.0-9]", string.Empty)) / 10.0f;
		}

		return osVersion;
	}

	public static int GetOSMajorVersion()
	{
		// Truncates the cached value, so 9.3 gives 9.
		return (int)GetOSVersion ();
	}

	public static Boolean IsRunningOnMobileDevice()
	{
        if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
        {
			return true;
		}

		return false;
	}

    public static Boolean IsRunningOnIPad()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Any iPhone-player model name containing "ipad", in any case, counts.
            return SystemInfo.deviceModel.ToLower().Contains("ipad");
        }

        return false;
    }

	// This returns true for both KF and KFHD devices because they don't differentiate
	// by device model and we don't really need to differentiate here
	public static Boolean IsRunningOnKindleFire()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// Exact, case-sensitive model strings; any other model returns false.
			if(SystemInfo.deviceModel == "Amazon Kindle Fire" 
			|| SystemInfo.deviceModel == "Amazon KFOT"
			|| SystemInfo.deviceModel == "Amazon KFTT"
			|| SystemInfo.deviceModel == "Amazon KFJWI"
			|| SystemInfo.deviceModel == "Amazon KFJWA"
			|| SystemInfo.deviceModel == "Amazon KFAPWI"
			|| SystemInfo.deviceModel == "Amazon KFAPWA"
			|| SystemInfo.deviceModel == "Amazon KFTHWI"
			|| SystemInfo.deviceModel == "Amazon KFTHWA"
			|| SystemInfo.deviceModel == "Amazon KFSOWI")
			{
				return true;
			}
		}

		return false;
	}

	public static Boolean ShouldReverseOrientation()
	{
		return false;
	}

    public static Boolean IsHiPerformanceDevice()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }

        return true;
    }

	public static Boolean IsAndroidTablet()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// Only the one listed model counts here.
			switch(SystemInfo.deviceModel)
			{
			case "asus Nexus 7":
				return true;
			}
		}

		return false;
	}

	public static Boolean IsRunningOnTablet()
	{
		// Non-mobile platforms return false without reaching the native orientation or width
		// queries.
		if(IsRunningOnMobileDevice())
		{
			if(IsRunningOnIPad())
			{
				return true;
			}

			if(IsAndroidTablet())
			{
				return true;
			}

			if(IsRunningOnKindleFire())
			{
				return true;
			}

			// Once the model checks fail, a naturally landscape device counts as a tablet, and
			// failing that a screen wider than 7 inches does.
			int _deviceOrientation = NaturalOrientation.GetDeviceDefaultOrientation();

			if (_deviceOrientation == NaturalOrientation.LANDSCAPE)
			{
				return true;
			}

			if(DisplayMetricsAndroid.widthInInches() > 7.0f)
			{
				return true;
			}
		}

		return false;
	}

	public static Boolean IsAndroidVersion4_1_orLower()
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return false;
		}
		
		string uaString = SystemInfo.operatingSystem;

		PSLog.Log("Checking Android version: " + uaString);

		// For "Android OS 4.1.2 / API-16" the dot split gives minor "1" and head "Android OS 4",
		// whose last space-separated token "4" is the major; 4.1 returns true, 4.2 false.
		string[] dotParts = uaString.Split('.');
		// With no dot the minor defaults to 0, so "Android 4" counts as 4.0.
		string wildCardString = dotParts.Length > 1 ? dotParts[1] : "0";
		uaString = dotParts[0];

		string[] androidVersion = uaString.Split(' ');
		uaString = androidVersion[androidVersion.Length -1];

		try {

			int major_version = int.Parse(uaString);
			int minor_version = int.Parse(wildCardString);

			if(major_version < 4 || (major_version == 4 && minor_version < 2))
			{
				return true;
			}
		}
		catch(Exception e)
		{
			// A non-numeric token makes int.Parse throw; the exception is logged and the check
			// answers false.
			PSLog.Log("Trying to Parse Android version number, received Exception " + e.ToString ());
			return false;
		}

		return false;
	}
}
