/*
 * Quest milestone that adds goal progress and a stage index to the base id, prize and index.
 * ResetProgress zeroes the accrued count but keeps the target and the stage. Only this class can
 * set GoalAccrued and GoalTarget, while StageIndex can also be set by subclasses.
 */
using DorveRo.Network.Models;

public class AdventureMilestone : QuestMilestone
{
    public AdventureMilestone() {}

    public AdventureMilestone(	string milestoneId, 
                                int goalAccrued, 
                                int goalTarget,
                                string prizeType,
                                int prizeAmount,
                                int stageIndex,
                                int index) : base(milestoneId, prizeType, prizeAmount, index)
    {
        GoalAccrued = goalAccrued;
        GoalTarget = goalTarget;
        StageIndex = stageIndex;
    }

    public int GoalAccrued { get; private set; }
    public int GoalTarget { get; private set; }
    public int StageIndex { get; protected set; }

    public void ResetProgress()
    {
        GoalAccrued = 0;
    }
}
