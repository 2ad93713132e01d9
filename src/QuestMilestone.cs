/// <summary>
/// Holds one quest milestone: its id, reward type, prize amount and index. The full constructor
/// turns the prize type string into a QuestRewardType: only an exact "LP" gives LP, and every other
/// string, including "chips" in lower case, gives CHIPS. GetRewardName maps the type to a display
/// label, taking the chips label from the configured currency name in upper case. The properties
/// have protected setters, and SetPrizeAmount is the public way to change the amount.
/// </summary>
public class QuestMilestone
{
    public enum QuestRewardType
    {
        CHIPS,
        LP
    }

    public QuestMilestone ()
    {
    }

    public QuestMilestone (string milestoneId, string prizeType, int prizeAmount, int index)
    {
        MilestoneId = milestoneId;
        PrizeType = GetRewardTypeFromString (prizeType);
        PrizeAmount = prizeAmount;
        MilestoneIndex = index;
    }

    public string MilestoneId { get; protected set; }
    public QuestRewardType PrizeType { get; protected set; }
    public int PrizeAmount { get; protected set; }
    public int MilestoneIndex { get; protected set; }

    public void SetPrizeAmount(int amount)
    {
        PrizeAmount = amount;
    }

    public string GetRewardName()
    {
        string rewardName = string.Empty;

        switch (PrizeType)
        {
        case QuestRewardType.CHIPS:
            rewardName = ConfigManager.Config.CURRENCY_NAME.ToUpper ();
            break;
        case QuestRewardType.LP:
            rewardName = "LOYALTY";
            break;
        }

        return rewardName;
    }

    protected QuestRewardType GetRewardTypeFromString (string type)
    {
        QuestRewardType rewardType = QuestRewardType.CHIPS;

        switch (type) 
        {
        case "Chips":
            rewardType = QuestRewardType.CHIPS;
            break;
        case "LP":
            rewardType = QuestRewardType.LP;
            break;
        default:
            rewardType = QuestRewardType.CHIPS;
            break;
        }

        return rewardType;
    }
}
