// Shared helper of the SDK stand-ins (not an SDK itself): runs callbacks on the engine's frame loop, the way
// the real SDKs answer on Unity's main thread a frame or more after the call. A hidden, never-destroyed
// GameObject holds it; it is made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VendorStandIns
{
    internal sealed class VendorDispatcher : MonoBehaviour
    {
        private struct Pending
        {
            public float due;
            public Action action;
        }

        private static VendorDispatcher instance;
        private readonly List<Pending> pending = new List<Pending>();
        private readonly object gate = new object();

        private static VendorDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("VendorStandIns");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<VendorDispatcher>();
                }
                return instance;
            }
        }

        /// <summary>Runs action on a later frame, not before delaySeconds of real time have passed.</summary>
        public static void Post(Action action, float delaySeconds = 0f)
        {
            if (action == null)
                return;
            VendorDispatcher d = Instance;
            lock (d.gate)
            {
                d.pending.Add(new Pending { due = Time.realtimeSinceStartup + delaySeconds, action = action });
            }
        }

        public void Update()
        {
            List<Action> due = null;
            float now = Time.realtimeSinceStartup;
            lock (gate)
            {
                for (int i = 0; i < pending.Count; i++)
                {
                    if (pending[i].due <= now)
                    {
                        (due ?? (due = new List<Action>())).Add(pending[i].action);
                        pending.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (due == null)
                return;
            foreach (Action a in due)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
