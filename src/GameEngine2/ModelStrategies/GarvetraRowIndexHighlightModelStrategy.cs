/*
 * Holds the row indices a highlight view reads and adds nothing beyond the RowIndices property.
 */
namespace GameEngine2.ModelStrategies
{
    public class GarvetraRowIndexHighlightModelStrategy : AModelStrategy
    {

        public GarvetraRowIndexHighlightModelStrategy()
        {
        }

        public int[] RowIndices { get; set; }
    }

}
