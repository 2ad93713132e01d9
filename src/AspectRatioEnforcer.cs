/*
 * Keeps the screen's width-to-height ratio between minAspect and maxAspect. Each frame it checks
 * the Screen size, and when the ratio falls outside that range it puts a stretch-to-fit resolution
 * override on every listed tk2d camera, scales their projection and shows two masks as bars. Start
 * must run first, because it creates the masks and the two override objects that the mode setter
 * and RemoveCurrentOverride compare against. Overrides and mask visibility change only on a mode
 * switch, but projection and mask placement are recomputed on every ratio change.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class AspectRatioEnforcer : MonoBehaviour
{
	public float minAspect;
	public float maxAspect;

	public GameObject maskPrefab;

	public UnityEvent OnAspectChange;
	public UnityEvent OnOverrideChange;

	public tk2dCamera[] cameras;

	public tk2dCamera uiCamera;

	/// <summary>
	/// Unset is the field's default value, so the first EnforceAspect call always differs from
	/// overrideMode and runs the switch.
	/// </summary>
	enum OverrideMode {
		Unset = 0,
		None,
		ForceMin,
		ForceMax
	}
	GameObject mask1;
	GameObject mask2;
	float currentAspect;
	tk2dCameraResolutionOverride minAspectOverride;
	tk2dCameraResolutionOverride maxAspectOverride;
	OverrideMode overrideMode;

	void Start()
	{
		mask1 = Instantiate<GameObject>(maskPrefab);
		mask2 = Instantiate<GameObject>(maskPrefab);
		minAspectOverride = new tk2dCameraResolutionOverride
		{
			name = "MinAspect",
			matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard,
			autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.StretchToFit
		};
		maxAspectOverride = new tk2dCameraResolutionOverride
		{
			name = "MaxAspect",
			matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard,
			autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.StretchToFit
		};
		// Seeding the cached ratio here means Update reacts only to later changes.
		currentAspect = AspectRatio;
		EnforceAspect();
	}

	float AspectRatio {
		get {
			return (float)Screen.width / (float)Screen.height;
		}
	}

	void Update()
	{
		float newAspect = AspectRatio;
		// This is an exact float comparison, so any resize that alters the ratio re-enforces, and
		// an unchanged ratio costs nothing.
		if (newAspect != currentAspect)
		{
			currentAspect = newAspect;
			EnforceAspect();
		}
	}

	void EnforceAspect()
	{
		if (currentAspect > maxAspect)
		{
			// The mode is set first, so the override is already on the cameras before
			// UpdateCameraMatrix runs and ScreenExtents is read.
			CurrentOverrideMode = OverrideMode.ForceMax;
			uiCamera.UpdateCameraMatrix();
			Rect uiRect = uiCamera.ScreenExtents;
			float maskWidth = 2000;
			float maskHeight = uiRect.height / 2;
			UpdateMask(mask1, 0, 0, maskWidth, maskHeight);
			UpdateMask(mask2, uiRect.width + maskWidth * 2, 0, maskWidth, maskHeight);
			// For example, maxAspect 1.5 and a ratio of 2.0 give 0.75 * 1.5 / 2 = 0.5625 as the
			// horizontal scale.
			float projScale = 0.75f*maxAspect / currentAspect;
			ProjectionOverride = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(projScale, 1, 1));
		}
		else if ( currentAspect < minAspect )
		{
			CurrentOverrideMode = OverrideMode.ForceMin;
			uiCamera.UpdateCameraMatrix();
			Rect uiRect = uiCamera.ScreenExtents;
			float maskWidth = uiRect.width / 2;
			float maskHeight = 2000;
			UpdateMask(mask1, maskWidth * 2, -2 * maskHeight, maskWidth, maskHeight);
			UpdateMask(mask2, maskWidth * 2, -2 * maskHeight + uiRect.height + maskHeight * 2, maskWidth, maskHeight);
			float projScale = 0.75f*currentAspect / minAspect;
			ProjectionOverride = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, projScale, 1));
		}
		else
		{
			CurrentOverrideMode = OverrideMode.None;
		}
		OnAspectChange.Invoke();
	}

	void UpdateMask(GameObject mask, float x, float y, float width, float height)
	{
		Vector3 size = new Vector3(width, height, 1);
		// The position is shifted left by width and up by height from the x, y passed in, so a
		// mask given x 0 and width 2000 sits at -2000.
		Vector3 pos = new Vector3(x - width, y + height, 0);
		mask.transform.localScale = size;
		mask.transform.localPosition = pos;
	}

	Matrix4x4 ProjectionOverride
	{
		set
		{
			foreach (var cam in cameras)
				cam.ProjectionOverride = value;
		}
	}

	OverrideMode CurrentOverrideMode
	{
		set
		{
			if (value != overrideMode)
			{
				switch (value)
				{
					case OverrideMode.None:
						// Only None resets the projection; the force modes leave it to
						// EnforceAspect, which sets it right after this.
						ProjectionOverride = Matrix4x4.identity;
						mask1.SetActive(false);
						mask2.SetActive(false);
						CurrentOverride = null;
						break;
					case OverrideMode.ForceMin:
						mask1.SetActive(true);
						mask2.SetActive(true);
						CurrentOverride = minAspectOverride;
						break;
					case OverrideMode.ForceMax:
						mask1.SetActive(true);
						mask2.SetActive(true);
						CurrentOverride = maxAspectOverride;
						break;
				}
				overrideMode = value;
				OnOverrideChange.Invoke();
			}
		}
	}

	tk2dCameraResolutionOverride CurrentOverride
	{
		set
		{
			RemoveCurrentOverride();
			if (value != null)
			{
				foreach (var cam in cameras)
				{
					// The new override is prepended at index 0, the only slot
					// RemoveCurrentOverride inspects, so each camera's existing overrides keep
					// their order behind it.
					tk2dCameraResolutionOverride[] array = new tk2dCameraResolutionOverride[cam.resolutionOverride.Length+1];
					array[0] = value;
					Array.Copy(cam.resolutionOverride, 0, array, 1, cam.resolutionOverride.Length);
					cam.resolutionOverride = array;
				}
			}
		}
	}

	void RemoveCurrentOverride()
	{
		foreach (var cam in cameras)
		{
			if (cam.resolutionOverride.Length > 0)
			{
				// Only the first entry is checked, and it is matched by reference, so the camera's
				// own overrides are never removed.
				if (cam.resolutionOverride[0] == minAspectOverride || cam.resolutionOverride[0] == maxAspectOverride)
				{
					tk2dCameraResolutionOverride[] array = new tk2dCameraResolutionOverride[cam.resolutionOverride.Length-1];
					Array.Copy(cam.resolutionOverride, 1, array, 0, cam.resolutionOverride.Length-1);
					cam.resolutionOverride = array;
				}
			}
		}
	}

}
