/*
 * Stores an enter sequence and a leave sequence, set together through Init or one at a time
 * through the properties. Enter and Leave do nothing in this class.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GameEngine2
{
	public class ViewState:MonoBehaviour, IViewState
	{
		protected SequenceProcessor sequenceProcessor;
		private SequenceViewModel enterSequence;
		private SequenceViewModel leaveSequence;
		
		public SequenceViewModel EnterSequence
		{
			get{ return enterSequence;}
			set{ enterSequence = value;}
		}
		
		public SequenceViewModel LeaveSequence
		{
			get{ return leaveSequence;}
			set{ leaveSequence = value;}
		}



		public void Init(SequenceViewModel enterSequence, SequenceViewModel leaveSequence)
		{
			EnterSequence = enterSequence;
			LeaveSequence = leaveSequence;
		}
		
		
		public void Enter()
		{
		}
		
		public void Leave()
		{
		}
	}
}
