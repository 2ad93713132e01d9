/*
 * Pulses a blue-weighted tint on WedgeMesh's material on each controller update, then runs the
 * base update.
 */
using UnityEngine;
using System;

public class WedgeShiningEffectScript : EffectsControllerScriptBase
{
    public GameObject WedgeMesh;

    protected override void controllerUpdate()
    {
        if (WedgeMesh != null)
        {
            // Sin gives −1..1, so ratio swings from −0.25 to 0.75 very quickly.
            float ratio = ((float)Math.Sin(Time.time * 80f) + 0.5f) * 0.5f;
            WedgeMesh.GetComponent<Renderer>().GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.3f * ratio, 0.3f * ratio, ratio,1f));
        }
       
        base.controllerUpdate();
    }
}
