using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Created to run a simple celebration effect.
/// </summary>
public class ModuleCelebration : MonoBehaviour
{
    ////////////////////////////
    // ENUMS
    ////////////////////////////
    /// <summary>
    /// Enum list of celebrations to select from. Edit as needed when creating new celebrations.
    /// </summary>
    public enum ChosenCelebration{Celebration1, Celebration2 ,Celebration3, Celebration4, Celebration5, Celebration6}

    ////////////////////////////
    // INSPECTOR VARS
    ////////////////////////////
    /// <summary>
    /// Color of the box that indicates the spawn area(only visible in editor)
    /// </summary>
    [Tooltip("Color of the box that indicates the spawn area(only visible in editor)")]
    public Color areaShapelineColor = Color.cyan;

    /// <summary>
    /// Sets the area shape(3D box: x-axis, y-axis, z-axis)
    /// </summary>
    [Space(10)]
    [Tooltip("Sets the area shape(3D box: x-axis, y-axis, z-axis)")]
    public Vector3 areaShape = Vector3.one;

    /// <summary>
    /// Sets the emission rate of the bursts
    /// </summary>
    [Space(10)]
    [Tooltip("Sets the emission rate of the bursts")]
    public float rate = 3.0f;

    /// <summary>
    /// Sets the color of the burst
    /// </summary>
    [Space(10)]
    [Tooltip("Sets the color of the burst")]
    public Color burstColor = Color.white;

    /// <summary>
    /// Sets the color of the glow
    /// </summary>
    [Space(10)]
    [Tooltip("Sets the color of the glow")]
    public Color glowColor = Color.white;

    /// <summary>
    /// Offsets the local position of this object
    /// </summary>
    [Space(10)]
    [Tooltip("Offsets the local position of this object")]
    public Vector3 positionOffset;

    /// <summary>
    /// Spawn custom selected Gameobject
    /// </summary>
    [Space(10)]
    public ChosenCelebration selectCelebration;

    ////////////////////////////
    // VARIABLES
    ////////////////////////////
    GameObject effect;
    GameObject spawner;
    ParticleSystem glow;
    ParticleSystem burst;
    int selectionNum;

    // For OnEnable/OnDisable changes
    private bool disabled = true;

    ////////////////////////////
    // MAIN FUNCTIONS
    ////////////////////////////
    /// <summary>
    /// When enabled, runs the init method.
    /// </summary>
    void OnEnable()
    {
        // Starts true and OnDisable sets it back, so every enable loads a fresh effect.
        if(disabled)
        {
            StartCoroutine(init());
        }
        disabled = false;
    }

    /// <summary>
    /// When disabled, destory the effect
    /// </summary>
    private void OnDisable()
    {
        // Removes the instance from the latest init so re-enabling doesn't stack copies.
        Destroy(effect);
        disabled = true;
    }

    /// <summary>
    /// Maps the selected celebration to its number, then loads, configures and shows the celebration effect.
    /// </summary>
    IEnumerator init()
    {
        // The number becomes the asset name suffix; Celebration3 loads "GenericCelebration3".
        switch (selectCelebration)
        {
            case ChosenCelebration.Celebration1:
                selectionNum = 1;
                break;
            case ChosenCelebration.Celebration2:
                selectionNum = 2;
                break;
            case ChosenCelebration.Celebration3:
                selectionNum = 3;
                break;
            case ChosenCelebration.Celebration4:
                selectionNum = 4;
                break;
            case ChosenCelebration.Celebration5:
                selectionNum = 5;
                break;
            case ChosenCelebration.Celebration6:
                selectionNum = 6;
                break;

        }
        Coroutine<GameObject> celebrationInstance = AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
            "FX/GenericEffects/CelebrationEffects/GenericCelebration" + selectionNum);
        yield return celebrationInstance.coroutine;        
        effect = (GameObject)Instantiate(celebrationInstance.Value);
        // Kept inactive while configured so nothing plays with the prefab's defaults.
        effect.SetActive(false);
        // The prefab must have children named Spawner, Burst and Glow.
        spawner = effect.transform.FindChild("Spawner").gameObject;
        // A Spawner with neither component ignores areaShape and rate.
        if (spawner.GetComponent<ObjectSpawner>() != null)
        {
            spawner.gameObject.GetComponent<ObjectSpawner>().shape = areaShape;
            spawner.gameObject.GetComponent<ObjectSpawner>().rate = rate;
        }
        else if (spawner.GetComponent<ParticleSystem>() != null)
        {
            // A particle spawner gets areaShape as its scale instead of a box shape.
            spawner.transform.localScale = areaShape;
            // MinMaxCurve is a struct, so the edited copy must go back through the emission
            // module. Equal min and max pin a constant rate.
            ParticleSystem.MinMaxCurve particleRate = spawner.gameObject.GetComponent<ParticleSystem>().emission.rate;
            particleRate.constantMin = rate;
            particleRate.constantMax = rate;
            ParticleSystem.EmissionModule emission = spawner.gameObject.GetComponent<ParticleSystem>().emission;
            emission.rate = particleRate;
        }

        burst = effect.transform.FindChild("Burst").gameObject.GetComponent<ParticleSystem>();
        glow = effect.transform.FindChild("Glow").gameObject.GetComponent<ParticleSystem>();
		// Parented after instantiation so positionOffset is measured from this object.
		effect.transform.parent = this.transform;
		effect.transform.localPosition = positionOffset;

        // A Burst or Glow child without a ParticleSystem keeps its prefab colour.
        if (burst != null)
            burst.startColor = burstColor;
        if (glow != null)
            glow.startColor = glowColor;

        // Shown only after every setting above is applied.
        effect.SetActive(true);
        yield return null;
    }
}
