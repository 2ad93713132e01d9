/*
 * Defines one mode of the spin button as a view strategy. The owning ASpinButtonStrategy is handed
 * in through Init, and Enter, Exit and Execute bracket and run the mode. The mode decides how the
 * shown amount is set and lowered, what a press does and what Spin sends. Its properties hold the
 * mode's label texts, button color, the object, bundle and path names and positions of its
 * effects, and the event data that Spin can send.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class ASpinButtonState : AViewStrategy
    {
		public abstract IEnumerator AddEffect();
		public abstract void Init(ASpinButtonStrategy spinButtonStrategy);
		public abstract void Enter();
		public abstract void Exit();
		public abstract void Execute();
		public abstract void SetAmount();
		public abstract void DecrementAmount();
		public abstract void HandleButtonPress();
		public abstract void Spin();
		public abstract void SetChangeGameStateEventData(string[] parameters);

		/// <summary>
		/// Back reference that concrete states use to reach the button component and to disable the
		/// button.
		/// </summary>
		public virtual ASpinButtonStrategy SpinButtonStrategy { get; set; }
		public virtual string StateName { get; set; }
		public virtual string SpinText { get; set; }
		public virtual string TypeText { get; set; }
		public virtual Color ButtonColor { get; set; }
		public virtual string EffectObjectName { get; set; }
		public virtual string EffectBundleName { get; set; }
		public virtual string EffectPathName { get; set; }
		public virtual string PersistentEffectObjectName { get; set; }
		public virtual string PersistentEffectBundleName { get; set; }
		public virtual string PersistentEffectPathName { get; set; }
		public virtual Vector3 PersistentEffectLocalPosition { get; set; }
		public virtual string SecondaryPersistentEffectObjectName { get; set; }
		public virtual string SecondaryPersistentEffectBundleName { get; set; }
		public virtual string SecondaryPersistentEffectPathName { get; set; }
		public virtual Vector3 SecondaryPersistentEffectLocalPosition { get; set; }
		public virtual bool ExplicitSetAmount { get; set; }
		public virtual string ChangeGameStateEventData { get; set; }
	}
}
