using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using UnityEngine;

/// <summary>
/// All pay line behavior comes from GarvetraPayLine.
/// </summary>
public class ChinaShoresPayLine : GarvetraPayLine
{
}
