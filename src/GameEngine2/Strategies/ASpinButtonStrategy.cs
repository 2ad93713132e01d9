/*
 * Defines the owner of the spin button. It holds the button object and component, the available
 * states in a list and in a string-keyed dictionary, and the current state. Callers switch states
 * by name through SetSpinButtonState and can save the current one and restore it later. It also
 * exposes press, amount, enable, disable and spin calls. Its properties carry the idle effect's
 * object, position, delay and asset names, plus the click sound.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class ASpinButtonStrategy : AViewStrategy
    {
		public abstract void Init();
		public abstract IEnumerator AddIdleEffect();
		public abstract void SpinButtonPressed();
        public abstract void SetSpinButtonState(string[] stateName);
        public abstract void SaveSpinButtonState();
        public abstract void RestoreSpinButtonState();
		public abstract void SetAmount();
		public abstract void DecrementAmount();
		public abstract void Enable();
		public abstract void Disable();
		public abstract void Spin();

		public virtual GameObject SpinButtonObject { get; set; }
		public virtual List<ASpinButtonState> SpinButtonStates { get; set; }
		public virtual Dictionary<string,ASpinButtonState> SpinButtonStatesDictionary { get; set; }
		public virtual ASpinButtonState CurrentSpinButtonState { get; set; }
		public virtual string IdleObjectName { get; set; }
		public virtual GameObject IdleObject { get; set; }
		public virtual Vector3 IdleObjectLocalPosition { get; set; }
		public virtual float IdleInstantiationDelay { get; set; }
		public virtual string IdleBundleName { get; set; }
		public virtual string IdlePathName { get; set; }
		public virtual string EffectPathName { get; set; }
		public virtual string PersistentEffectPathName { get; set; }
		public virtual string SecondaryPersistentEffectPathName { get; set; }
		public virtual string ClickSoundName { get; set; }
		/// <summary>
		/// Component whose SetAmount the auto-spin state calls to show the remaining spins.
		/// </summary>
		public virtual SpinButton SpinButtonComponent { get; set; }
	}
}
