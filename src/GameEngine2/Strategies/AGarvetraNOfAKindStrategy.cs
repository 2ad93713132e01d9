/*
 * Adds settable properties to the ANOfAKindStrategy contract: wild symbol names, a required win
 * type, a minimum count of ways reels, and the names of the payline, ways and win-multiple models.
 */
namespace GameEngine2.Strategies {
	using System.Collections.Generic;
	
	public abstract class AGarvetraNOfAKindStrategy : ANOfAKindStrategy {        
        public virtual List<string> WildSymbolNames {
            get;
            set;
        }
        
        public abstract string RequiredWinType {
            get;
            set;
        }
        
        public abstract int MinimumWaysReelsRequired {
            get;
            set;
        }
		
		public abstract string PaylineModelName {
			get;
			set;
		}
		
        public abstract string WaysModelName {
            get;
            set;
        }
        
        public abstract string WinMultipleModelName {
        	get;
			set;
        }
	}
}
