/*
 * Adds every third value of PLW, starting at index 1, onto the model's running TotalPayout.
 */
namespace GameEngine2.ModelStrategies
{
    public class PaylineModelStrategy : AModelStrategy
    {
        public PaylineModelStrategy() { }

        public long[] PLW { get; set; }

        public override void processData()
        {
            long tp = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);

            // For example, PLW {3, 50, 2, 7, 20, 1} adds PLW[1] + PLW[4] = 50 + 20 = 70. PLW must
            // be set before processData runs.
            for (var i=1; i<PLW.Length; i+=3)
            {
                tp += PLW[i];
            }

            // TotalPayout is read, increased and written back rather than reset, so each call adds
            // on top of earlier contributions.
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", tp);
        }
    }
}
