/*
 * Holds a background sprite and a start height on a symbol object; SlotReel.GetSym looks this
 * component up by controller position.
 */
using UnityEngine;

public class SlotSymbol : MonoBehaviour
{

    public tk2dSprite backgroundImage;
    public float primeStartY;
}
