/*
 * Wraps one bonus trigger: the dictionary constructor hands parsing to a caller-supplied function,
 * always passing "Triggered" as its first argument, and the parameterless constructor leaves
 * BonusTrigger null.
 */
using System;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class BonusEvent
    {
        public BonusEvent()
        {
        }

        public BonusEvent(IDictionary<string, object> dictionary, Func<string, IDictionary<string, object>, State> checkBonusTriggersFunc)
        {
            BonusTrigger = checkBonusTriggersFunc("Triggered", dictionary);
        }

        public State BonusTrigger { get; private set; }
    }
}
