/*
 * Shows and hides free-spin banners: a main banner and an optional initial-trigger banner. The
 * visible child under a counts container is chosen from a free-spin count read from game models.
 * The initial count comes from a named free-spin state model; when that has no value and the
 * "FacingChoice" trigger is set, it falls back to SuperSpins from a balance-of-fortune model,
 * otherwise -1. The retrigger count comes from a second named model. Displaying a count
 * deactivates every child of the counts container, activates the child named prefix plus count,
 * and switches between singular and plural "won" children. Init hides both banners.
 */
using UnityEngine;
using System.Collections;
using GameEngine2;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
    public class GarvetraFreeSpinBannerMessageStrategy : AMessageStrategy
    {
        #region attributes

        protected GameObject messageObject;
        protected GameObject initialMessageObject;
        /// <summary>
        /// Count children are expected to be named this prefix followed by the number; for example,
        /// a count of 10 looks up "Value10".
        /// </summary>
        protected string freeSpinValuePrefix = "Value";
        protected string freeSpinCountsName = "FreeSpinCounts";
        protected string freeSpinModelName = string.Empty;
        protected string retriggerFreeSpinModelName = string.Empty;

        #endregion

        #region methods

        public override IEnumerator Init()
        {
            yield return StartCoroutine(HideMessage());
        }

        /// <summary>
        /// Returns the free-spin model's returnedFreeSpins when it has a value. Otherwise, and only
        /// when "FacingChoice" is triggered, it returns the balance-of-fortune model's SuperSpins.
        /// Otherwise it returns -1, which leads the display code to look up a child such as
        /// "Value-1".
        /// </summary>
        protected int GetInitialTriggerFreeSpinCount()
        {
            FreeSpinStateModelStrategy freeSpinStateModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(FreeSpinModelName);
            if (freeSpinStateModel != null)
            {
                if (freeSpinStateModel.returnedFreeSpins.HasValue)
                {
                    return freeSpinStateModel.returnedFreeSpins.Value;
                }
            }

            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("FacingChoice"))
            {
                AboutBalanceOfFortuneModelStrategy aboutModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<AboutBalanceOfFortuneModelStrategy>(string.Empty);
                if (aboutModel != null && aboutModel.AboutBalanceOfFortune != null)
                {
                    return aboutModel.AboutBalanceOfFortune.SuperSpins;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Reads only the retrigger model and returns -1 when that model is missing or has no
        /// value.
        /// </summary>
        protected int GetRetriggerFreeSpinCount()
        {
            FreeSpinStateModelStrategy freeSpinStateModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(RetriggerFreeSpinModelName);
            if (freeSpinStateModel != null)
            {
                if (freeSpinStateModel.returnedFreeSpins.HasValue)
                {
                    return freeSpinStateModel.returnedFreeSpins.Value;
                }
            }

            return -1;
        }

        #endregion

        #region properties

        public override GameObject MessageObject
        {
            get { return messageObject; }
            set { messageObject = value; }
        }

        public GameObject InitialMessageObject
        {
            get { return initialMessageObject; }
            set { initialMessageObject = value; }
        }

        public string FreeSpinValuePrefix
        {
            get { return freeSpinValuePrefix; }
            set { freeSpinValuePrefix = value; }
        }

        public string FreeSpinCountsName
        {
            get { return freeSpinCountsName; }
            set { freeSpinCountsName = value; }
        }

        public string FreeSpinModelName
        {
            get { return freeSpinModelName; }
            set { freeSpinModelName = value; }
        }

        public string RetriggerFreeSpinModelName
        {
            get { return retriggerFreeSpinModelName; }
            set { retriggerFreeSpinModelName = value; }
        }

        #endregion

        /// <summary>
        /// Hides both banners so that neither stays on screen from an earlier trigger.
        /// </summary>
        public override IEnumerator HideMessage()
        {
            if (MessageObject != null)
            {
                MessageObject.SetActive(false);
            }
            if (InitialMessageObject != null)
            {
                InitialMessageObject.SetActive(false);
            }
            yield return null;
        }

        /// <summary>
        /// Only activates the main banner; its count children and won labels stay as they were last
        /// set.
        /// </summary>
        public override IEnumerator ShowMessage()
        {
            if (MessageObject != null)
            {
                MessageObject.SetActive(true);
            }
            yield return null;
        }

        /// <summary>
        /// Uses InitialMessageObject when it is set and otherwise falls back to MessageObject. If
        /// both are null it ends without showing anything.
        /// </summary>
        public IEnumerator ShowInitialTriggerMessage()
        {
            int freeSpinsCount = GetInitialTriggerFreeSpinCount();

            if (InitialMessageObject != null)
            {
                Transform countsTransform = InitialMessageObject.transform.FindChild(FreeSpinCountsName);
                if (countsTransform != null)
                {
                    // Every count child is turned off first so that only the one matching the
                    // current count stays visible, even if a different count was shown before.
                    foreach (Transform childTransform in countsTransform)
                    {
                        childTransform.gameObject.SetActive(false);
                    }
                    // If no child has the computed name, all count children stay hidden.
                    Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                    if (countValueTransform != null)
                    {
                        countValueTransform.gameObject.SetActive(true);
                    }
                }

                // The singular label is shown only when the count is exactly 1 and both label
                // children exist; any other count shows the plural label. If either child is
                // missing, neither label is changed.
                if (freeSpinsCount == 1 && InitialMessageObject.transform.Find("FreeGameWon") && InitialMessageObject.transform.Find("FreeGamesWon"))
                {
                    InitialMessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(false);
                    InitialMessageObject.transform.Find("FreeGameWon").gameObject.SetActive(true);
                }
                else if (InitialMessageObject.transform.Find("FreeGameWon") && InitialMessageObject.transform.Find("FreeGamesWon"))
                {
                    InitialMessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(true);
                    InitialMessageObject.transform.Find("FreeGameWon").gameObject.SetActive(false);
                }

                // The banner is activated only after its children are set, so it never appears
                // with the wrong count.
                InitialMessageObject.SetActive(true);
            }
            else
            {
                if (MessageObject == null)
                {
                    yield break;
                }

                // Same count selection as above, applied to the main banner.
                Transform countsTransform = MessageObject.transform.FindChild(FreeSpinCountsName);
                if (countsTransform != null)
                {
                    foreach (Transform childTransform in countsTransform)
                    {
                        childTransform.gameObject.SetActive(false);
                    }
                    Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                    if (countValueTransform != null)
                    {
                        countValueTransform.gameObject.SetActive(true);
                    }
                }

                if (freeSpinsCount == 1 && MessageObject.transform.Find("FreeGameWon") && MessageObject.transform.Find("FreeGamesWon"))
                {
                    MessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(false);
                    MessageObject.transform.Find("FreeGameWon").gameObject.SetActive(true);
                }
                else if (MessageObject.transform.Find("FreeGameWon") && MessageObject.transform.Find("FreeGamesWon"))
                {
                    MessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(true);
                    MessageObject.transform.Find("FreeGameWon").gameObject.SetActive(false);
                }

                MessageObject.SetActive(true);
            }

            yield return null;
        }

        /// <summary>
        /// Always uses the main banner and the retrigger count; the initial-trigger banner is never
        /// shown here.
        /// </summary>
        public IEnumerator ShowRetriggerMessage()
        {
            int freeSpinsCount = GetRetriggerFreeSpinCount();

            if (MessageObject == null)
            {
                yield break;
            }

            // Hides every count child and then shows only the one named prefix plus the retrigger
            // count.
            Transform countsTransform = MessageObject.transform.FindChild(FreeSpinCountsName);
            if (countsTransform != null)
            {
                foreach (Transform childTransform in countsTransform)
                {
                    childTransform.gameObject.SetActive(false);
                }
                Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                if (countValueTransform != null)
                {
                    countValueTransform.gameObject.SetActive(true);
                }
            }

            // The count 1 selects the singular label when both label children exist; otherwise the
            // plural label is used.
            if (freeSpinsCount == 1 && MessageObject.transform.Find("FreeGameWon") && MessageObject.transform.Find("FreeGamesWon"))
            {
                MessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(false);
                MessageObject.transform.Find("FreeGameWon").gameObject.SetActive(true);
            }
            else if (MessageObject.transform.Find("FreeGameWon") && MessageObject.transform.Find("FreeGamesWon"))
            {
                MessageObject.transform.Find("FreeGamesWon").gameObject.SetActive(true);
                MessageObject.transform.Find("FreeGameWon").gameObject.SetActive(false);
            }

            MessageObject.SetActive(true);

            yield return null;
        }

        #region SetTextMesh
        /// <summary>
        /// Does nothing; the count is displayed by activating child objects instead.
        /// </summary>
        public override void SetTextMesh()
        {            
        }
        #endregion
    }

}
