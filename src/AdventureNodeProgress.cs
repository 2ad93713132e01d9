/*
 * Read-only snapshot of one adventure node's goal progress, built from DTOs. The first constructor
 * copies a full node state. The second makes an updated copy of an existing node: it keeps the id,
 * index, goal type and minimum wager, and takes completion and the two counts from a progress
 * update. A missing index becomes 0.
 */
using DorveRo.Network.Models;

public class AdventureNodeProgress
{
    public AdventureNodeProgress(AdventureNodeStateDTO state, int? index = null)
    {
        NodeId = state.Id;
        NodeIndex = index.HasValue ? index.Value : 0;
        Complete = state.NodeProgress.Complete;
        GoalType = state.GoalType;
        MinimumWager = state.MinimumPaylineWager;
        GoalTarget = state.NodeProgress.GoalTarget;
        GoalAccrued = state.NodeProgress.GoalAccrued;
    }

    public AdventureNodeProgress(AdventureNodeProgress node, AdventureNodeProgressDTO progress)
    {
        NodeId = node.NodeId;
        NodeIndex = node.NodeIndex;
        GoalType = node.GoalType;
        MinimumWager = node.MinimumWager;
        Complete = progress.Complete;
        GoalAccrued = progress.GoalAccrued;
        GoalTarget = progress.GoalTarget;
    }

    public string NodeId { get; protected set; }
    public int NodeIndex { get; protected set; }
    public bool Complete { get; protected set; }
    public string GoalType { get; protected set; }
    public int MinimumWager { get; protected set; }
    public long GoalTarget { get; protected set; }
    public long GoalAccrued { get; protected set; }
}
