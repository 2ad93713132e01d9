/*
 * Declares a BingoController subclass that adds no members and so behaves exactly like its base.
 */
using UnityEngine;

/// <summary>
/// CreateBingoController attaches this type when the "BingoController" child is missing or has no
/// BingoController component.
/// </summary>
public class BingoCheatController : BingoController {
}
