/*
 * Reads a space-separated string from the writable model and shows each token as two digits. Each
 * token drives a pair of objects in GameObjects, and the child whose name equals its digit is
 * switched on. Token i uses GameObjects[2i] for its first digit and GameObjects[2i+1] for its
 * second. The list therefore needs two objects per token.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GameEngine2.Strategies
{
    public class ModelValueToObjectToggleStrategy : AViewStrategy
    {

        protected List<GameObject> gameObjects;

        protected string modelDataName;

        public List<GameObject> GameObjects { get{ return gameObjects;} set{ gameObjects = value;} }

        public string ModelDataName { get{ return modelDataName;} set{ modelDataName = value;} }

        public ModelValueToObjectToggleStrategy() { }

        public IEnumerator Init()
        {
            // A null or empty list exits before the model is read.
            if(GameObjects == null || GameObjects.Count == 0)
                yield break;

            string retStrVal = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<string>(ModelDataName,null);

            // If the model has no value under ModelDataName, nothing is toggled.
            if(retStrVal != null)
            {
                List<string> retStr = retStrVal.Split(' ').ToList<string>();

                for(var i=0; i<retStr.Count; i++)
                {
                    // Empty tokens, such as those produced by two spaces in a row, give null and
                    // are skipped without using up an object pair.
                    string[] digits = GetDigitsToString(retStr[i]);
                    if (digits != null)
                        SetDigitsToGameObject(((i*2)+2), digits);
                }
            }

            yield return null;
        }

        protected string[] GetDigitsToString(string number)
        {
            string[] ret = null;
            if(number.CompareTo(string.Empty) != 0)
            {
                ret = new string[2];
                ret[0] = "0";
                ret[1] = "0";

                // A single character is padded with a leading "0", so "7" becomes {"0","7"}.
                // Longer tokens keep only their first two characters, so "123" becomes {"1","2"}.
                if(number.Length == 1)
                    ret[1] = number;
                else
                {
                    ret[0] = number.ToCharArray()[0].ToString();
                    ret[1] = number.ToCharArray()[1].ToString();
                }
            }
            return ret;
        }

        protected void SetDigitsToGameObject(int index, string[] digits)
        {

            GameObject bonusLevel100s = GameObjects[index-2];
            GameObject bonusLevelDecs = GameObjects[index-1];

            // Every child of the first object is set active or inactive, so exactly the children
            // named after the digit stay visible. If no child has that name, all of them are
            // hidden.
            foreach(Transform child in bonusLevel100s.transform)
            {

                if(child.name.CompareTo(digits[0])==0)
                    child.gameObject.SetActive(true);
                else
                    child.gameObject.SetActive(false);

            }

            foreach(Transform child in bonusLevelDecs.transform)
            {

                if (child.name.CompareTo(digits[1]) == 0)
                    child.gameObject.SetActive(true);
                else
                    child.gameObject.SetActive(false);

            }


        }
    }
}
