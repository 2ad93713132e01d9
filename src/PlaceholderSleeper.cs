/*
 * Holds a GameObject's other MonoBehaviours disabled until Apply enables them. Init collects every
 * MonoBehaviour on the object except this one and disables them, and Awake disables a stored list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlaceholderSleeper : MonoBehaviour 
{
    public List<MonoBehaviour> CustomComponents;


    void Awake()
    {
        if (CustomComponents != null)
        {
            foreach (MonoBehaviour mb in CustomComponents)
            {
                mb.enabled = false;
            }
        }
    }

    public void Init()
    {
        CustomComponents = gameObject.GetComponents<MonoBehaviour>().Where(x => !x.Equals(this)).ToList();
        foreach (MonoBehaviour mb in CustomComponents)
        {
            mb.enabled = false;
        }
    }

    public void Apply()
    {
        // Needs CustomComponents to be set, by Init or in the inspector; otherwise this throws.
        foreach (MonoBehaviour mb in CustomComponents)
        {
            mb.enabled = true;
        }
    }
}
