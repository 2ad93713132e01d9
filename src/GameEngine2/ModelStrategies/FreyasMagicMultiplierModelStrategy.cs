/*
 * Turns a list of candidate multiplier lists into a single processed entry that holds only the
 * first list. Each processData call replaces the previous result.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameEngine2.ModelStrategies
{
	public class FreyasMagicMultiplierModelStrategy:AModelStrategy
	{
		/// <summary>
		/// After processData this holds zero or one entry.
		/// </summary>
		public List<SingleFreyasMagicMultiplierModelStrategy> processedMultipliers = new List<SingleFreyasMagicMultiplierModelStrategy>();

        public FreyasMagicMultiplierModelStrategy() {
        }

        public List<List<int>> PossibleMultipliers { get; set; }

		public override void processData ()
		{	
			// The list is emptied on every call before the new entry is added.
			processedMultipliers.Clear();
			SingleFreyasMagicMultiplierModelStrategy freyaData = new SingleFreyasMagicMultiplierModelStrategy();
			
			
			// With an empty PossibleMultipliers, the list stays empty. Otherwise the first inner
			// list is stored by reference and any further lists are ignored.
			if(PossibleMultipliers.Count >= 1){
				freyaData.PossibleMultipliers = PossibleMultipliers.First();
				processedMultipliers.Add(freyaData);
			}			
		}
	}

	public class SingleFreyasMagicMultiplierModelStrategy
	{
		public SingleFreyasMagicMultiplierModelStrategy() {
		}

		public List<int> PossibleMultipliers {get; set;}
	}
}
