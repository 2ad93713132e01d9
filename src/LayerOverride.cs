/*
 * Puts a chosen layer on each listed object and all its children whenever this component is
 * enabled; Awake, which Unity runs before the first OnEnable, turns the enum into the layer
 * number.
 */
using UnityEngine;

public class LayerOverride : MonoBehaviour
{
	private int layerNum;

	/// <summary>
	/// Each value is the layer index itself, so members may appear out of numeric order, as Strip
	/// does after World3d.
	/// </summary>
	public enum ObjectLayer
	{
		Default           = 0,
		Transparent       = 1,
		Main              = 8,
		Subview           = 9,
		Menu              = 10,
		Menu_Tables       = 11,
		Slider            = 12,
		Dialog            = 13,
		Dialog_Mask       = 14,
		Effects           = 15,
		TopUI             = 16,
		Reels_BG          = 17,
		World3d           = 20,
		Strip             = 18,
		UIDialog          = 21,
	};

	public GameObject[] overrideLayerOnTheseObjects;

	public   ObjectLayer layer;

	void Awake()
	{
		// Every case sets layerNum to the enum's own value; a value without a case leaves layerNum
		// at 0, the Default layer.
		switch (layer)
		{
		case ObjectLayer.Default:
			layerNum = 0;
			break;
		case ObjectLayer.Transparent:
			layerNum = 1;
			break;
		case ObjectLayer.Main:
			layerNum = 8;
			break;
		case ObjectLayer.Subview:
			layerNum = 9;
			break;
		case ObjectLayer.Menu:
			layerNum = 10;
			break;
		case ObjectLayer.Menu_Tables:
			layerNum = 11;
			break;
		case ObjectLayer.Slider:
			layerNum = 12;
			break;
		case ObjectLayer.Dialog:
			layerNum = 13;
			break;
		case ObjectLayer.Dialog_Mask:
			layerNum = 14;
			break;
		case ObjectLayer.Effects:
			layerNum = 15;
			break;
		case ObjectLayer.TopUI:
			layerNum = 16;
			break;
		case ObjectLayer.Reels_BG:
			layerNum = 17;
			break;
		case ObjectLayer.Strip:
			layerNum = 18;
			break;
		case ObjectLayer.World3d:
			layerNum = 20;
			break;
		case ObjectLayer.UIDialog:
			layerNum = 21;
			break;
		}
	}

	void OnEnable()
	{
		foreach (GameObject obj in overrideLayerOnTheseObjects)
		{
			CameraUtils.SetLayerRecursively(obj, layerNum);
		}
	}
}
