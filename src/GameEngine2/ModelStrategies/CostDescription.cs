/*
 * Copies a cost description into the shared writable game model under keys prefixed with
 * "CostDescription_", along with a flag saying one exists. The strategy holds the CostDescription
 * object, and processData pushes its four integer values through the game manager singleton.
 */
using System;
using GameEngine2;

namespace GameEngine2.ModelStrategies
{
	public class CostDescriptionModelStrategy : AModelStrategy
	{		
		#region AModelStrategy Overrides

		public CostDescription CostDescription { get; set; }

		#endregion

		#region AModelStrategy implementation
		
		/// <summary>
		/// CostDescription must be non-null when this runs, since each of its properties is read
		/// without a check. The Exists flag is stored as a nullable bool, while the four costs are
		/// plain ints.
		/// </summary>
		public override void processData()
		{
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<Boolean?>("CostDescription_Exists", true);
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("CostDescription_CostToPlay", CostDescription.CostToPlay);
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("CostDescription_PaylineCount", CostDescription.PaylineCount);
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("CostDescription_CostPerPayline", CostDescription.CostPerPayline);
			GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("CostDescription_SideWager", CostDescription.SideWager);
		}

		#endregion
	}
	
	public class CostDescription
	{
		#region Common overrides
		
		public int CostToPlay { get; set; }
		public int PaylineCount { get; set; }
		public int CostPerPayline { get; set; }
		public int SideWager { get; set; }
		
		#endregion
	}
}
