/*
 * Keeps a vibration on/off setting in PlayerPrefs, defaulting to on, and vibrates the handheld
 * only while it is on. Initialize loads or creates the setting, ToggleVibration flips it, and
 * Vibrate checks the cached flag.
 */
using UnityEngine;


/// <summary>
/// Vibration manager.
/// </summary>
public class VibrationManager : Manager 
{
	protected static VibrationManager instance = null;
	
	protected bool vibrationEnabled;

	public static VibrationManager GetInstance()
	{
		return Manager.GetInstance<VibrationManager>(ref instance);
	}

	protected override void Initialize()
	{
		// See if vibration has been set in a previous session
		if(PlayerPrefs.HasKey("PlayerPrefs_VibrationOn"))
		{
			// Apply on/off
        	vibrationEnabled = System.Convert.ToBoolean(PlayerPrefs.GetInt("PlayerPrefs_VibrationOn"));
        	
		}
		else
		{
			// A first run stores 1 (on) so that later sessions find the key.
			PlayerPrefs.SetInt("PlayerPrefs_VibrationOn", 1);
        	vibrationEnabled = true;
        	
		}
		
		PlayerPrefs.Save();
	}
	
	public bool IsVibrationEnabled()
	{
		return vibrationEnabled;
	}
	
	public void ToggleVibration()
	{
		// The stored value, not the cached flag, decides the new state. Turning vibration on
		// vibrates once.
		if(System.Convert.ToBoolean(PlayerPrefs.GetInt("PlayerPrefs_VibrationOn")))
		{
			PlayerPrefs.SetInt("PlayerPrefs_VibrationOn", 0);
        	vibrationEnabled = false;
		}
		else
		{
			PlayerPrefs.SetInt("PlayerPrefs_VibrationOn", 1);
        	vibrationEnabled = true;
			Vibrate();
		}
		
		PlayerPrefs.Save();
	}
	
	public void Vibrate()
	{
		if(vibrationEnabled) 
		{
			Handheld.Vibrate();
		}
		
	}
}
