/*
 * Abstract contract for an on-screen message: a GameObject, its text and its tk2dTextMesh, with
 * coroutines to initialise, show and hide it.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AMessageStrategy : AViewStrategy
    {
        public virtual GameObject MessageObject { get; set; }
        public virtual string MessageText { get; set; }
        public virtual tk2dTextMesh TextMesh { get; set; }

        public abstract IEnumerator Init();
        public abstract IEnumerator ShowMessage();
        public abstract IEnumerator HideMessage();
        public abstract void SetTextMesh();
    }
}
