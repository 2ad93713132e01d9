/*
 * Holds the adventure quest UI's timings, scroll and accumulator settings, images, per-stage
 * configs, audio and dialog assets as a ScriptableObject. The parameterless constructor sets
 * default values, and the second constructor copies field values from another instance.
 */
using System;
using UnityEngine;

[Serializable]
public class AdventureQuestUIConfig : ScriptableObject
{
    public float SpeedScalar; // speed scalar for before/after
    public float NodeTrailEffectDuration;
    public float StageCompletionDuration;
    public float AdventureCompletionDuration;
    public float DialogAutoDismissDuration;
    public bool ClickableNode;
    public ScrollerConfig ScrollConfig;
    public AdventureAccumulatorConfig AdventureAccumulatorConfig;
    public ColorlessSprite AccumulatorImage;
    public ColorlessSprite HelpDialogImage;
    public AdventureQuestUIStageConfig[] StageConfigs;
    public float TriggerAccumulatorBarFrequency;
    public AudioClip StageAudio;
    public AudioClip AdventureCompleteAudio;
    public StageRoundelUIConfig DialogLogoAndText;
    public CustomUIGameObject DialogEffectPrefab;

    /// <summary>
    /// Defaults include a speed scalar of 0.25, a node trail duration of 2, stage completion 1 and
    /// adventure completion 4, with clickable nodes on.
    /// </summary>
    public AdventureQuestUIConfig()
    {
        this.SpeedScalar = 0.25f;
        this.NodeTrailEffectDuration = 2f;
        this.StageCompletionDuration = 1f;
        this.AdventureCompletionDuration = 4f;
        this.DialogAutoDismissDuration = 2f;
        this.ClickableNode = true;
        this.ScrollConfig = new ScrollerConfig();
        this.AccumulatorImage = new ColorlessSprite();
        this.HelpDialogImage = new ColorlessSprite();
        this.AdventureAccumulatorConfig = new AdventureAccumulatorConfig();
        // Creates three slots, not three stage configs: the elements stay null until they are
        // assigned.
        this.StageConfigs = new AdventureQuestUIStageConfig[3];
        this.TriggerAccumulatorBarFrequency = 0.2f;
        this.StageAudio = new AudioClip();
        this.AdventureCompleteAudio = new AudioClip();
        this.DialogEffectPrefab = new CustomUIGameObject();
    }

    /// <summary>
    /// Copies references, not contents. The new instance shares the source's StageConfigs array and
    /// its images, audio clips and nested config objects, so a change made through either instance
    /// shows in both.
    /// </summary>
    public AdventureQuestUIConfig(AdventureQuestUIConfig config)
    {
        this.SpeedScalar = config.SpeedScalar;
        this.NodeTrailEffectDuration = config.NodeTrailEffectDuration;
        this.StageCompletionDuration = config.StageCompletionDuration;
        this.AdventureCompletionDuration = config.AdventureCompletionDuration;
        this.ClickableNode = config.ClickableNode;
        this.DialogAutoDismissDuration = config.DialogAutoDismissDuration;
        this.ScrollConfig = config.ScrollConfig;
        this.AccumulatorImage = config.AccumulatorImage;
        this.HelpDialogImage = config.HelpDialogImage;
        this.AdventureAccumulatorConfig = config.AdventureAccumulatorConfig;
        this.StageConfigs = config.StageConfigs;
        this.TriggerAccumulatorBarFrequency = config.TriggerAccumulatorBarFrequency;
        this.StageAudio = config.StageAudio;
        this.AdventureCompleteAudio = config.AdventureCompleteAudio;
        this.DialogEffectPrefab = config.DialogEffectPrefab;
    }
}
