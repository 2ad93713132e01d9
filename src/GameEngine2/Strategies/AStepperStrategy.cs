using System;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Abstract StepperStrategy class.
	/// </summary>
	// Strategy to provide stepper behavior which will be attached to a game object.
	// This strategy will take care of managing the current state of this object
	// and relegate the appearance/animation/behavior to the various
	// strategies in the completeStrategy.  (Ref: GoF p.315)
	
	public abstract class AStepperStrategy : AViewStrategy
	{
		/// <summary>
		/// Contract for a stepper that walks an index through ValidValues between MinimumValueIndex
		/// and MaximumValueIndex.
		/// </summary>
		public virtual UIElementButtonStrategy UpButton {get; set;}
		public virtual UIElementButtonStrategy DownButton {get; set;}
		public virtual GameObject TitleObject {get; set;}
		public virtual GameObject ValueObject {get; set;}
		public virtual bool UpButtonEnabled {get; set;}
		public virtual bool UpButtonLocked {get; set;}
		public virtual bool DownButtonEnabled {get; set;}
		public virtual long[] ValidValues {get; set;}
		/// <summary>
		/// Implementations may clamp the assigned value, so a read after a write can differ.
		/// </summary>
		public virtual int CurrentValueIndex {get; set;}
		public virtual int MinimumValueIndex {get; set;}
		public virtual int MaximumValueIndex {get; set;}
		public virtual String TitleValue {get; set;}

		public abstract void Init();
		public abstract void UpButtonPressed();
		/// <summary>
		/// Called when the up button is pressed while locked, e.g. to tell the player why.
		/// </summary>
		public abstract void LockedUpButtonPressed();
		public abstract void DownButtonPressed();
		public abstract void LockedDownButtonPressed();
	}
}
