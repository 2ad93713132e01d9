/*
 * A HUD item that adds nothing to HUDItem.
 */
using UnityEngine;

public class FreeSpinHUDItem : HUDItem
{
}
