/*
 * Wraps one stage's list of node positions and hides it from the Inspector; the copy and list
 * constructors store the given list itself, so the holders share it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AdventureQuestUINodeConfig
{
    [HideInInspector]
    public List<CustomUIPosition> NodePositions;

    public AdventureQuestUINodeConfig()
    {
        NodePositions = new List<CustomUIPosition>();
    }

    public AdventureQuestUINodeConfig(AdventureQuestUINodeConfig nodeConfig)
    {
        NodePositions = nodeConfig.NodePositions;
    }

    public AdventureQuestUINodeConfig(List<CustomUIPosition> positions)
    {
        NodePositions = positions;
    }
}
