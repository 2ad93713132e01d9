/*
 * Edits entries of the game's writable model by key, using string parameters. ClearValue removes a
 * key, and AddToValue adds a parsed number to an existing int or float entry.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AWritableModelUtilityStrategy : AViewStrategy
    {
        #region PUBLIC ABSTRACT METHODS
        abstract public void ClearValue(string[] parameters);
        #endregion PUBLIC ABSTRACT METHODS
    }

    public class WritableModelUtilityStrategy : AWritableModelUtilityStrategy
    {
        #region PUBLIC  METHODS
        public override void ClearValue(string[] parameters)
        {
            string relativePath = string.Empty;
            // A missing first parameter leaves the key as an empty string, which is removed only
            // if that key exists.
            if (parameters.Length > 0)
            {
                relativePath = parameters[0];
            }
            if (GE2GameManager.GetInstance().GameModel.writableModel.Data.ContainsKey(relativePath))
            {
                GE2GameManager.GetInstance().GameModel.writableModel.Data.Remove(relativePath);
            }
        }

        /// <summary>
        /// Parameter 0 is the key and parameter 1 the amount as text. For example, an int entry
        /// holding 5 with "3" becomes 8.
        /// </summary>
        public void AddToValue(string[] parameters)
        {
            string relativePath = string.Empty;
            if (parameters.Length > 0)
            {
                relativePath = parameters[0];
            }
            string valueToAdd = string.Empty;
            if (parameters.Length > 1)
            {
                valueToAdd = parameters[1];
            }

            object value = GE2GameManager.GetInstance().GameModel.writableModel.GetElement(relativePath);
            // Does nothing when the entry is missing or null or no amount is given. Entries of any
            // type other than int and float are also left unchanged.
            if (value != null && !string.IsNullOrEmpty(valueToAdd))
            {
                if (value is int)
                {
                    // The amount text must parse as an integer here; int.Parse throws on text such
                    // as "1.5".
                    GE2GameManager.GetInstance().GameModel.writableModel.SetElement(relativePath, (int)value + int.Parse(valueToAdd));
                }
                else if (value is float)
                {
                    // float.Parse uses the invariant culture, so the decimal separator is a dot.
                    GE2GameManager.GetInstance().GameModel.writableModel.SetElement(relativePath, (float)value + float.Parse(valueToAdd, CultureInfo.InvariantCulture));
                }
            }
        }
        #endregion PUBLIC  METHODS
    }
}
