/*
 * Describes one stage: its background sprite, a node path name and its node positions. The
 * defaults give unit scale and the path "switchback", and the copy constructor shares the source's
 * background and node config objects.
 */
using System;
using UnityEngine;

[Serializable]
public class AdventureQuestUIStageConfig
{
    public ColorlessSprite StageBackground;
    public String NodePath;

    [HideInInspector]
    public AdventureQuestUINodeConfig NodeConfigs;

    public AdventureQuestUIStageConfig()
    {
        StageBackground = new ColorlessSprite();
        StageBackground.Scale.Scale = Vector3.one;
        NodePath = "switchback";
        NodeConfigs = new AdventureQuestUINodeConfig();
    }

    public AdventureQuestUIStageConfig(AdventureQuestUIStageConfig stageConfig)
    {
        StageBackground = stageConfig.StageBackground;
        NodePath = stageConfig.NodePath;
        NodeConfigs = stageConfig.NodeConfigs;
    }
}
