/*
 * Builds paytable pages that draw every payline as a small grid of squares. AddCards counts the
 * lines and builds one template grid, with one square per reel row, all in the inactive color. For
 * each card it then builds the card prefab and places one clone of the template per payline,
 * coloring that payline's squares active. Finally it lays all cards side by side in the dialog
 * panel and refreshes the slider. The template, the current CardObject, numberOfPaylines and the
 * placement cursor are shared fields, so CachePaylinePrefab and the card build must finish before
 * AddPaylineLayouts runs.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Contract for a sub-strategy that adds its own cards to a paytable dialog.
    /// </summary>
    public abstract class APaytableDialogSubStrategy : AViewStrategy
    {
        public abstract IEnumerator AddCards(APaytableDialogStrategy paytableDialogStrategy);
        virtual public GameObject CardObject { get; set; }
        virtual public string BundleName { get; set; }
        virtual public string PathName { get; set; }
    }

    public class PaytablePaylineCards : APaytableDialogSubStrategy
    {
        /// <summary>
        /// Template grid built once. While it is set, CachePaylinePrefab returns at once, so later
        /// AddCards calls reuse it.
        /// </summary>
        private GameObject cachedPaylinesLayout = null;
        /// <summary>
        /// Placement cursor, reset to the initial position at the start of each card.
        /// </summary>
        private Vector3 paylineLayoutPosition = new Vector3();
        /// <summary>
        /// Set in AddCards and read by AddPaylineLayouts to stop after the last payline.
        /// </summary>
        private int numberOfPaylines;

        protected GameObject cardObject;
        protected string bundleName = "main";
        protected string pathName = "prefabs/Paytable/PaylineCard";
        protected string paylineLayoutBundleName = "main";
        protected string paylineLayoutPathName = "prefabs/Paytable/GE2PaylineLayout";
        protected AReelSetStrategy reelSetStrategy;
        protected int paylineLayoutRowsPerPage = 6;
        protected int paylineLayoutColumnsPerPage = 5;
        /// <summary>
        /// Position of the first layout on each card. Each further row lowers y by the Y offset,
        /// and each further column raises x by the X offset.
        /// </summary>
        protected Vector3 paylineLayoutInitialPosition = new Vector3(50, 845, -1);
        protected float paylineLayoutXOffset = 300.0f;
        protected float paylineLayoutYOffset = 150.0f;
        protected float paylineLayoutSquareOffset = 35.0f;
        /// <summary>
        /// Every square starts in the inactive color, and the squares on a payline's path are
        /// recolored with the active color.
        /// </summary>
        protected Color inactiveColor = new Color(0.0f, 155.0f / 255.0f, 227.0f / 255.0f);
        protected Color activeColor = new Color(255.0f / 255.0f, 139.0f / 255.0f, 61.0f / 255.0f);

        override public GameObject CardObject
        {
            get { return cardObject; }
            set { cardObject = value; }
        }

        override public string BundleName
        {
            get { return bundleName; }
            set { bundleName = value; }
        }

        override public string PathName
        {
            get { return pathName; }
            set { pathName = value; }
        }

        public string PaylineLayoutBundleName
        {
            get { return paylineLayoutBundleName; }
            set { paylineLayoutBundleName = value; }
        }

        public string PaylineLayoutPathName
        {
            get { return paylineLayoutPathName; }
            set { paylineLayoutPathName = value; }
        }

        public int PaylineLayoutRowsPerPage
        {
            get { return paylineLayoutRowsPerPage; }
            set { paylineLayoutRowsPerPage = value; }
        }

        public int PaylineLayoutColumnsPerPage
        {
            get { return paylineLayoutColumnsPerPage; }
            set { paylineLayoutColumnsPerPage = value; }
        }

        public Vector3 PaylineLayoutInitialPosition
        {
            get { return paylineLayoutInitialPosition; }
            set { paylineLayoutInitialPosition = value; }
        }

        public float PaylineLayoutXOffset
        {
            get { return paylineLayoutXOffset; }
            set { paylineLayoutXOffset = value; }
        }

        public float PaylineLayoutYOffset
        {
            get { return paylineLayoutYOffset; }
            set { paylineLayoutYOffset = value; }
        }

        public float PaylineLayoutSquareOffset
        {
            get { return paylineLayoutSquareOffset; }
            set { paylineLayoutSquareOffset = value; }
        }

        public Color InactiveColor
        {
            get { return inactiveColor; }
            set { inactiveColor = value; }
        }

        public Color ActiveColor
        {
            get { return activeColor; }
            set { activeColor = value; }
        }

        public AReelSetStrategy ReelSetStrategy
        {
            get { return reelSetStrategy; }
            set { reelSetStrategy = value; }
        }

        public override IEnumerator AddCards(APaytableDialogStrategy paytableDialogStrategy)
        {
            // If the panel is missing or rows or columns are zero, nothing is added. The zero
            // check also keeps the card count from dividing by zero.
            Transform panel = paytableDialogStrategy.SliderDialog.transform.Find(paytableDialogStrategy.UIPath);

            if (panel != null && PaylineLayoutRowsPerPage != 0 && PaylineLayoutColumnsPerPage != 0)
            {
                numberOfPaylines = WagerController.GetTotalLines();
                // Float division before rounding up. With 50 lines and 6 × 5 = 30 per card, 50 /
                // 30 = 1.67 gives 2 cards.
                int numberOfCards = Mathf.CeilToInt((float)numberOfPaylines / (PaylineLayoutRowsPerPage * PaylineLayoutColumnsPerPage));


                // The template must exist before AddPaylineLayouts clones it. It is built with the
                // current CardObject passed as the parent argument.
                yield return StartCoroutine(CachePaylinePrefab());

                for (int cardIndex = 0; cardIndex < numberOfCards; ++cardIndex)
                {
                    // Waiting here ensures CardObject holds this card before its layouts are
                    // added. The card stays hidden until it is positioned below.
                    yield return GameObjectUtilities.BuildGameObject(BundleName, PathName, (returnValue) =>
                    {
                        CardObject = returnValue;

                        if (CardObject != null)
                        {
                            CardObject.SetActive(false);
                            paytableDialogStrategy.SliderDialog.cards.Add(CardObject);
                        }
                    });

                    // A failed build leaves CardObject null, so that card gets no layouts.
                    if (CardObject != null)
                    {
                        AddPaylineLayouts(cardIndex);
                    }
                }

                // Every card in the slider's list is reparented, set to unit scale and placed at x
                // = i * CardXOffset. With an offset of 1000, card 2 lands at x = 2000.
                for (int i = 0; i < paytableDialogStrategy.SliderDialog.cards.Count; ++i)
                {
                    paytableDialogStrategy.SliderDialog.cards[i].transform.parent = panel;
                    paytableDialogStrategy.SliderDialog.cards[i].transform.localScale = Vector3.one;
                    paytableDialogStrategy.SliderDialog.cards[i].transform.localPosition = new Vector3(i * paytableDialogStrategy.CardXOffset, 0, 0);
                    paytableDialogStrategy.SliderDialog.cards[i].SetActive(true);
                }

                // The panel returns to its origin before the slider recomputes from the new card
                // list.
                panel.localPosition = Vector3.zero;
                paytableDialogStrategy.SliderDialog.UpdateSlider();
            }
        }

        private IEnumerator CachePaylinePrefab()
        {
            if (cachedPaylinesLayout != null)
                yield break;

            yield return GameEngine2.GameObjectUtilities.BuildGameObject(PaylineLayoutBundleName, PaylineLayoutPathName, (returnValue) =>
            {
                cachedPaylinesLayout = returnValue;
            }, CardObject, Vector3.zero, GameObjectUtilities.LAYER.COMMON);

            // The template must contain a child named "Square". It serves only as the prototype
            // and is hidden, so only its clones show.
            GameObject squareObject = cachedPaylinesLayout.transform.Find("Square").gameObject;
            squareObject.SetActive(false);

            Vector3 position = squareObject.transform.localPosition;
            // One column per reel and one square per row of that reel. Each square is named
            // "C{reel}R{row}", the names AddPaylineLayout looks up.
            int reelsCount = ReelSetStrategy.SlotReelStrategies.Count;

            for (int reelIndex = 0; reelIndex < reelsCount; ++reelIndex)
            {
                ASlotReelStrategy slotReel = ReelSetStrategy.SlotReelStrategies[reelIndex];
                int rowsNumber = slotReel.ReelBySymbolIndex.Length;

                for (int rowsIndex = 0; rowsIndex < rowsNumber; ++rowsIndex)
                {
                    GameObject newSquareObject = (GameObject)GameObject.Instantiate(squareObject);
                    newSquareObject.name = "C" + reelIndex + "R" + rowsIndex;
                    newSquareObject.transform.parent = cachedPaylinesLayout.transform;
                    // Centers each column vertically on local y = 0. With an offset of 35 and 3
                    // rows, row 0 sits at 35, row 1 at 0 and row 2 at -35.
                    position.y = (paylineLayoutSquareOffset / 2) * (rowsNumber - 1) - (paylineLayoutSquareOffset) * rowsIndex;
                    newSquareObject.transform.localPosition = position;
                    newSquareObject.GetComponent<tk2dSprite>().color = InactiveColor;
                    newSquareObject.SetActive(true);
                }

                // The next reel's column starts one offset to the right, beginning from the
                // prototype's x.
                position.x += paylineLayoutSquareOffset;
            }

            // The template is hidden, and each clone is activated after placement.
            cachedPaylinesLayout.SetActive(false);
        }

        protected void AddPaylineLayouts(int cardIndex)
        {
            // First payline shown on this card. With 6 × 5, card 1 starts at index 30.
            int paylineStartIndex = cardIndex * PaylineLayoutColumnsPerPage * PaylineLayoutRowsPerPage;
            paylineLayoutPosition = PaylineLayoutInitialPosition;

            // Fills each column top to bottom before moving right, and stops after the last
            // payline. With 50 lines, card 1 holds 20 layouts: three full columns and 2 in the
            // fourth.
            for (int currentCol = 0; currentCol < PaylineLayoutColumnsPerPage; ++currentCol)
            {
                if (paylineStartIndex > (numberOfPaylines - 1))
                    break;

                for (int currentRow = 0; currentRow < PaylineLayoutRowsPerPage; ++currentRow)
                {
                    if (paylineStartIndex > (numberOfPaylines - 1))
                        break;

                    AddPaylineLayout(paylineStartIndex);
                    paylineLayoutPosition.y -= paylineLayoutYOffset;
                    ++paylineStartIndex;
                }

                // Moves to the next column and restores y to the top row.
                paylineLayoutPosition.x += paylineLayoutXOffset;
                paylineLayoutPosition.y = PaylineLayoutInitialPosition.y;
            }
        }

        protected void AddPaylineLayout(int paylineIndex)
        {
            if (cachedPaylinesLayout != null)
            {
                GameObject paylineObject = (GameObject)GameObject.Instantiate(cachedPaylinesLayout);
                // Parented to the current card, so this must run after that card is built.
                paylineObject.transform.parent = CardObject.transform;
                paylineObject.transform.localPosition = paylineLayoutPosition;

                GameObject paylineNumberObject = paylineObject.transform.Find("PaylineNumber").gameObject;
                tk2dTextMesh paylineNumberTextMesh = paylineNumberObject.GetComponent<tk2dTextMesh>();
                // Shown numbers are 1-based, so index 0 displays "1".
                tk2dTextMeshUtils.SetText(paylineNumberTextMesh, (paylineIndex + 1).ToString());
                ReelPaylines paylineAsset = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines;
                // Position i of the list is reel i, and its value is the row on that reel. Squares
                // "C{i}R{value}" are lit, so the template must cover every reel and row the
                // payline uses.
                List<int> paylineList = paylineAsset.PaylineList[paylineIndex];

                for (int signIndex = 0; signIndex < paylineList.Count; ++signIndex)
                {
                    GameObject symbolObject = paylineObject.transform.Find("C" + signIndex + "R" + paylineList[signIndex]).gameObject;
                    symbolObject.GetComponent<tk2dSprite>().color = ActiveColor;
                }

                // Clones of the inactive template start inactive, so each one is shown here.
                paylineObject.SetActive(true);
            }
        }
    }
}
