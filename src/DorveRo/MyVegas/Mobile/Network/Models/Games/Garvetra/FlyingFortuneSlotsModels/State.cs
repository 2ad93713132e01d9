/*
 * Game-specific slots state that adds nothing to SlotsModels.State; both constructors defer to the
 * base, and FromDictionary only forwards to it.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels
{
	public class State : SlotsModels.State {
		
		public State() : base() {
			Init();
		}
		public State(IDictionary<string, object> dictionary) : base (dictionary) {
			Init();
			FromDictionary(dictionary);
		}
		
		public void Init(){
			
		}
		
		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			base.FromDictionary(dictionary);
		}
	}
}
