/*
 * Holds the Dragon Phoenix metadata: the Common model plus this game's slot State, exposed under
 * the key "SlotsState". Parsing a dictionary, or building from a launch name, sets GameToLaunch
 * from config and registers the instance with GameManager. Spin handling later reads the state
 * back through GetState. Payline data is static and shared by every instance.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels
{
	public class MetaData : GameModels.MetaData 
	{		
		public MetaData(DorveRo.Network.Models.Common common, DragonPhoenixSlotsModels.State slotsState)
		{
			this.Common = common;
			this.SlotsState = slotsState;
		}
		
		public MetaData(IDictionary<string, object> dictionary, DorveRo.Network.Models.Common common, DragonPhoenixSlotsModels.State slotsState) : base( dictionary )
		{
			this.Common = common;
			this.SlotsState = slotsState;
		}
		
		public MetaData(string gameToLaunch, DorveRo.Network.Models.Common common, DragonPhoenixSlotsModels.State slotsState) : base( gameToLaunch )
		{
			this.Common = common;
			this.SlotsState = slotsState;
			// Replaces the name passed to base with the configured Dragon Phoenix slots name.
			GameToLaunch = ConfigManager.Config.GetGameName("DragonPhoenix", CommonConfig.CommonGameTypes.Slots);
			GameManager.GetInstance().SetMetaData(this);
		}
		public MetaData()
		{
			
		}
		
		public MetaData(IDictionary<string, object> dictionary) : base( dictionary )
		{

		}
		
		public DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.State SlotsState { get; private set; }
		
		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			GameToLaunch = ConfigManager.Config.GetGameName("DragonPhoenix", CommonConfig.CommonGameTypes.Slots);
			
			this.Common = global::DorveRo.Network.Models.Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
			// The slot State parses the same top-level dictionary, not a nested entry.
			this.SlotsState = new DragonPhoenixSlotsModels.State( dictionary );
			GameManager.GetInstance().SetMetaData( this );
		}
		
		public override void SetState( global::IGameModelsState newState )
		{
			// Only this game's State is kept; any other state is ignored.
			switch(newState)
			{

				case DragonPhoenixSlotsModels.State newSlotsState:
					this.SlotsState = (DragonPhoenixSlotsModels.State)newSlotsState;

				break;
				default:
					
				break;
			}
		}
		
		public override global::IGameModelsState GetState( string stateName )
		{
			switch(stateName)
			{

				case "SlotsState":
					return SlotsState;

				default:
					// Any other name, null included, gives null, so callers must check.
					return null;
			}
		}
		
		private static GameModels.PaylineDisplayConfig paylinesConfig = null;
		/// <summary>
		/// Static, so all instances share one list, and this class never adds to it.
		/// </summary>
		private static List< List<int> > PAYLINES = new List<List<int>>();
		
		public override IPaylineDisplayConfig GetPaylineDisplayConfig()
		{
			return paylinesConfig;
		}
		
		public override List<List<int>> GetSlotPaylines()
		{
			return PAYLINES;
		}
		
	}
}
