/*
 * Hides the parent object's mesh renderer on Awake, when it has one.
 */
using UnityEngine;

public class MeshOffline : MonoBehaviour
{
    void Awake()
    {
        MeshRenderer parentRender = transform.parent.gameObject.GetComponent<MeshRenderer>();
        if (parentRender != null)
        {
            parentRender.enabled = false;
        }
    }
}
