/*
 * Abstract contract for one selectable pick symbol. It has reveal coroutines for the selected and
 * not-selected states, each with a recovery form, and a synchronous anticipation call. Overridable
 * properties hold its scene objects and its display position.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


namespace GameEngine2.Strategies
{
    public abstract class AGE2PickSymbol : AViewStrategy
    {
        public abstract IEnumerator RevealSelected();

        public abstract IEnumerator RevealNotSelected();

        public abstract IEnumerator RecoveryRevealSelected();

        public abstract IEnumerator RecoveryRevealNotSelected();

        public abstract void RevealSymbolAnticipation();


        #region Property members

        public virtual GameObject PickSymbolObject { get; set; }

        public virtual GameObject PickSymbolButtonObject { get; set; }

        public virtual GameObject WinTextObject { get; set; }

        public virtual int DisplayPosition { get; set; }

        #endregion

    }
}
