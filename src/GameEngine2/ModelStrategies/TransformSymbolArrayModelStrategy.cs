/*
 * Chooses one target array, or one target value, for symbol transforms. TransformSymbolTargetIndex
 * takes priority, and TransformSymbolTargetSymbolIndex is the fallback. When both inputs are null,
 * the processed value keeps whatever it held before. The per-reel variant only holds its data.
 */
namespace GameEngine2.ModelStrategies
{
	public class TransformSymbolArrayModelStrategy:AModelStrategy
	{
		public TransformSymbolArrayModelStrategy() {}

        public int[] TransformSymbolTargetIndex { get; set; }

		public int[] TransformSymbolTargetSymbolIndex { get; set; }

        public int[] processedTransformTargetSymoblIndex { get; set; }

		public override void processData ()
		{
			if(TransformSymbolTargetIndex != null){
                // The array is assigned by reference, so later changes to the source array show up
                // in the processed value.
                processedTransformTargetSymoblIndex = TransformSymbolTargetIndex;
			}
			else if (TransformSymbolTargetSymbolIndex != null){
                processedTransformTargetSymoblIndex = TransformSymbolTargetSymbolIndex;
			}
		}
	}

	public class TransformSymbolModelStrategy:AModelStrategy
	{
		public TransformSymbolModelStrategy() {}

        public int? TransformSymbolTargetIndex { get; set; }

        public int? TransformSymbolTargetSymbolIndex { get; set; }

        public int? processedTransformTargetSymoblIndex { get; set; }

		public override void processData ()
		{
            // Comparing int? with null checks HasValue, so a target of 0 still counts as present
            // and wins.
            if (TransformSymbolTargetIndex != null) {
        		processedTransformTargetSymoblIndex = TransformSymbolTargetIndex;
        	}
        	else if (TransformSymbolTargetSymbolIndex != null) {
        		processedTransformTargetSymoblIndex = TransformSymbolTargetSymbolIndex;
        	}
		}
	}

	public class TransformSymbolPerReelModelStrategy:AModelStrategy
	{
		public TransformSymbolPerReelModelStrategy() {
		}
		
		/// <summary>
		/// One int array per column, held as is with no processing.
		/// </summary>
		public int[][] PerColumnTransform { get; set; }
	}
}
