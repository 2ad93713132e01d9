using UnityEngine;

/// <summary>
/// Adds nothing to GarvetraPayLine; it exists so the theme has its own payline type.
/// </summary>
public class LionFestivalPayLine : GarvetraPayLine
{

}
