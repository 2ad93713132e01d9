/*
 * Remaps symbol names that the current stage lists as transform symbols. A name is first mapped to
 * the symbol chosen by the transform-symbol model, then through an optional "from,to" remap table.
 * Init must run first, because it caches the slot symbol strategy, the stage's transform symbol
 * names and the parsed remap table. InvalidateCurrentTransformModel records the model's
 * deserializeTime, and RemapSymbolName uses the model's target only while the model's
 * deserializeTime differs from that recorded value.
 */
using GameEngine2.ModelStrategies;
using System;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class GarvetraSymbolRemaps : ASlotSymbolSubStrategy
	{
		protected List<string> transformSymbolNames;
		protected Dictionary<String, String> processedSymbolRemaps;
		/// <summary>
		/// The model's deserializeTime at the last invalidation; it stays 0 until
		/// InvalidateCurrentTransformModel finds a model.
		/// </summary>
		protected int transformModelDeserializeTime;

		public ASlotSymbolStrategy SlotSymbol
		{
			get;
			set;
		}
		protected List<String> symbolRemaps;
		public List<String> SymbolRemaps
		{
			get { return symbolRemaps; }
			set { symbolRemaps = value; }
		}

		public GarvetraSymbolRemaps()
			: base()
		{

		}

		public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
		{
			SlotSymbol = slotSymbolStrategy;

			transformSymbolNames = new List<String>(GE2GameManager.GetInstance().getCurrentStage().MetaData.TransformSymbolName);
			processedSymbolRemaps = new Dictionary<string, string>();

			if (SymbolRemaps != null)
			{
				foreach (String _remap in SymbolRemaps)
				{
					// Splits on the first comma only, so "A,B" maps A to B; an entry without a
					// comma produces one part and is skipped.
					String[] _splitRemap = _remap.Split(new string[] { "," }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (_splitRemap.Length > 1)
						processedSymbolRemaps[_splitRemap[0]] = _splitRemap[1];
				}
			}
		}

		/// <summary>
		/// Clear the cache and generate a new TransformSymbol model if necessary.
		/// </summary>
		public void InvalidateCurrentTransformModel()
		{
			TransformSymbolModelStrategy _jokerModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolModelStrategy>(String.Empty, String.Empty, true);
			if (_jokerModel != null)
				transformModelDeserializeTime = _jokerModel.deserializeTime;
		}

		public override String RemapSymbolName(String symbolName)
		{
			String _newSymbolName = symbolName;

			// Names that are not transform symbols pass through unchanged.
			if (!transformSymbolNames.Contains(_newSymbolName))
				return _newSymbolName;

			// ------- Remap Transform Symbol Names
			TransformSymbolModelStrategy _jokerModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolModelStrategy>(String.Empty, String.Empty, true);
			if (_jokerModel != null && _jokerModel.processedTransformTargetSymoblIndex != null && _jokerModel.deserializeTime != transformModelDeserializeTime)
			{
				int _transformTargetSymbolIndex = (int)_jokerModel.processedTransformTargetSymoblIndex;
				foreach (String transformSymbolName in transformSymbolNames)
				{
					// A target index of -1 leaves the name as it is, but the remap table below
					// still applies.
					if (_transformTargetSymbolIndex != -1 && _newSymbolName == transformSymbolName)
					{
						_newSymbolName = SlotSymbol.SymbolNames[_transformTargetSymbolIndex];
						break;
					}
				}

				if (processedSymbolRemaps != null && processedSymbolRemaps.ContainsKey(_newSymbolName))
				{
					_newSymbolName = processedSymbolRemaps[_newSymbolName];
				}
			}
			else
			{
				// When there is no model, no target, or the model was already seen at
				// invalidation, the first name in SymbolNames is returned.
				_newSymbolName = SlotSymbol.SymbolNames[0];
			}

			return _newSymbolName;
		}
	}
}
