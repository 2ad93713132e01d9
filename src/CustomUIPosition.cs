/*
 * Serializable local-position offset, zero by default, which CustomUIPositionController applies as
 * localPosition; both other constructors copy the given vector into Offset.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomUIPosition : CustomUIBase
{
    public Vector3 Offset = Vector3.zero;

    public CustomUIPosition()
    {
        Offset = Vector3.zero;
    }

    public CustomUIPosition(Vector3 position)
    {
        Offset = new Vector3(position.x, position.y, position.z);
    }

    public CustomUIPosition(CustomUIPosition position)
    {
        Offset = new Vector3(position.Offset.x, position.Offset.y, position.Offset.z);
    }
}
