using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.Tests
{
    /// <summary>
    /// What the game's handlers throw (each exception the engine logs, with its stack; a coroutine that throws ends its
    /// part of the sequence), from this list's making to its Dispose.
    /// </summary>
    internal sealed class Thrown : List<string>, IDisposable
    {
        readonly Application.LogCallback log;

        public Thrown()
        {
            log = (message, stack, type) => { if (type == LogType.Exception) Add(message + "\n" + stack); };
            Application.logMessageReceived += log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= log;
        }
    }
}
