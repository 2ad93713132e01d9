/*
 * Draws a 5×5 bingo card from a controller's progress and animates it through a round. Marked
 * cells get daub tiles, cells about to be hit or that would complete a line get anticipation
 * effects, and winning cells get a win effect. Each cell is a BingoBoardSpace that owns its effect
 * objects and runs its coroutines on the controller. SpaceLayout and NumberLayout share one index,
 * column times ROWSIZE plus row, so NumberLayout must hold ROWSIZE squared text meshes in that
 * order. Between cards, the view fades and destroys every effect, then rebuilds the cells for the
 * new card and fades them in.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BingoCardView : MonoBehaviour
{
    protected BingoController controller;
    protected BingoProgressDialog dialog;

    public tk2dSprite CardBG;
    /// <summary>
    /// Anticipation count from the previous update; ShowAnticipationSpots compares against it so
    /// that sounds play only for spots that are new.
    /// </summary>
    protected int AnticipationSpotsFound = 0;

    public int ROWSIZE = 5;
    public List<tk2dTextMesh> NumberLayout = new List<tk2dTextMesh>();
    
    public List<BingoBoardSpace> SpaceLayout = new List<BingoBoardSpace>();
    protected IEnumerator coClearBingoBoard()
    {
        // Each cell fades its own effects. The wait adds half a second to the fade time so that
        // every cell finishes before the caller moves on.
        foreach(BingoBoardSpace space in SpaceLayout)
        {
            space.FadeAndDestroyEffects(controller.AssetConfig.WinLossUIAnimationSpeed);
        }
        yield return TimeManager.GetInstance().WaitForSecondsRealTime(controller.AssetConfig.WinLossUIAnimationSpeed + 0.5f);
    }

    /// <summary>
    /// Reuses the controller and dialog stored by the last SetupBingoCardView call, so that call
    /// must have happened first.
    /// </summary>
    protected IEnumerator coFadeInNewBingoBoard()
    {
        // take our new card configurations and layout the grid
        SetupBingoCardView(controller, dialog);

        // get each spot to start a tween fading itself back in from an alpha of 0
        foreach(BingoBoardSpace space in SpaceLayout)
        {
            space.FadeInNewSpace();
        }
        // wait until they're done
        yield return TimeManager.GetInstance().WaitForSecondsRealTime(controller.AssetConfig.WinLossUIAnimationSpeed);
    }

    /// <summary>
    /// One card cell: its number text, its board position and the effect objects spawned on it. The
    /// guards in the action methods test these fields, so a non-null reference marks the state the
    /// cell is in.
    /// </summary>
    public class BingoBoardSpace
    {
        private BingoController controller;
        public GameObject DaubTile;
        public GameObject DaubEffect;
        public GameObject AnticipationEffect;
        public GameObject BingoAnticipationDaubEffect;
        public GameObject BingoWinEffect;
        public tk2dTextMesh Number;
        /// <summary>
        /// Text color for a number that is not marked; marked and newly daubed numbers turn white.
        /// </summary>
        private Color defaultColor = new Color(115.0f / 255.0f, 62.0f / 255.0f, 72.0f / 255.0f, 255.0f / 255.0f);

        public BingoBoardPosition Space;

        /// <summary>
        /// Centre cell (2,2) is the free spot, so its number text is hidden.
        /// </summary>
        public BingoBoardSpace(BingoController ctrl, tk2dTextMesh textMesh, int column, int row)
        {
            controller = ctrl;
            Number = textMesh;
            Space = new BingoBoardPosition(column, row);

            // layout this tk2d text based off of the card display number
            tk2dTextMeshUtils.SetText(Number, ctrl.Progress.Card.GetNumberAt(column, row).ToString());
            // turn off the FREE SPOT text
            if (row == 2 && column == 2)
            {
                textMesh.gameObject.SetActive(false);
            }

            // Cells already marked in the progress get a daub tile parented under the number
            // itself, while effects spawned later are parented under the number's parent.
            bool daubSpot = ctrl.Progress.IsBingoSpotMarked(column, row);
            Color numColor = this.defaultColor;

            if (daubSpot)
            {
                numColor = Color.white;

                DaubTile = MonoBehaviour.Instantiate(controller.AssetConfig.BingoDaub);
                DaubTile.transform.SetParent(Number.transform);
                DaubTile.transform.localScale = Vector3.one;
                DaubTile.transform.localPosition = Vector3.zero;
            }

            Number.color = numColor;
        }

        public void DaubBingoSpot()
        {
            // A cell that got a daub tile at setup, or a special space, gets no daub effect.
            if (DaubTile != null || Space.IsSpecialSpace())
            {
                // this space is already daubed... no more actions to take
                return;
            }

            DaubEffect = MonoBehaviour.Instantiate(controller.AssetConfig.BingoDaubEffect);
            DaubEffect.transform.SetParent(Number.transform.parent);
            DaubEffect.transform.localPosition = Vector3.zero;
            DaubEffect.transform.localScale = Vector3.one;
            Number.color = Color.white;

            // clear up anything with anticipating happening
            if (AnticipationEffect != null)
            {
                // Destroyed at once and cleared, so AnticipateHit's guard and the later cleanup
                // see the cell as no longer anticipating.
                GameObject.DestroyImmediate(AnticipationEffect);
                AnticipationEffect = null;
            }
        }

        public void ApplyBingo()
        {
            // Once the coroutine has created the win effect, further calls return here.
            if (BingoWinEffect != null)
            {
                return;
            }
            controller.StartCoroutine(coApplyBingo());
        }

        public void AnticipateHit()
        {
            // Only a cell that is not marked, not special and not already anticipating gets the
            // hit effect.
            if (AnticipationEffect != null || DaubTile != null || DaubEffect != null || Space.IsSpecialSpace())
            {
                // this space is already daubed OR anticipating
                return;
            }
            controller.StartCoroutine(coAnticipateHit());
        }

        public void AnticipateBingo()
        {
            // Because && binds tighter than ||, this returns when the cell already shows either
            // anticipation effect, or when it has neither a daub tile nor a daub effect and is not
            // special. A daubed or special cell with no anticipation goes on.
            if (BingoAnticipationDaubEffect != null || AnticipationEffect != null || DaubTile == null && DaubEffect == null && !Space.IsSpecialSpace())
            {
                // this space is already anticipating bingo OR anticipating
                // OR has no daub action yet
                return;
            }
            controller.StartCoroutine(coAnticipateBingo());
        }

        public Coroutine FadeInNewSpace()
        {
            // set the number to an invis color so it can tween back in
            return controller.StartCoroutine(coFadeInNumber());
        }

        IEnumerator coFadeInNumber()
        {
            // The number is reset to the unmarked color and made fully transparent, then tweened
            // to full alpha over 0.3 seconds.
            Number.color = this.defaultColor;

            tk2dSpriteUtils.AlphaTo(Number, 0.0f);
            yield return controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(Number, 1f, 0.3f, 0f));
        }
        public Coroutine FadeAndDestroyEffects(float time)
        {
            return controller.StartCoroutine(coFadeAndDestroyEffects(time));
        }

        IEnumerator coAnticipateHit()
        {
            // Because of the one-frame wait, the effect field is not set yet when AnticipateHit
            // returns; an effect already present is replaced.
            yield return null;
            if (AnticipationEffect != null)
            {
                GameObject.DestroyImmediate(AnticipationEffect);
            }
            AnticipationEffect = MonoBehaviour.Instantiate(controller.AssetConfig.CellAnticipationEffect);
            AnticipationEffect.transform.SetParent(Number.transform.parent);
            AnticipationEffect.transform.localPosition = Vector3.zero;
            AnticipationEffect.transform.localScale = Vector3.one;
        }

        IEnumerator coAnticipateBingo()
        {
            yield return null;
            if(BingoAnticipationDaubEffect != null)
            {
                GameObject.DestroyImmediate(BingoAnticipationDaubEffect);
            }
            BingoAnticipationDaubEffect = MonoBehaviour.Instantiate(controller.AssetConfig.RowAnticipationEffect);
            BingoAnticipationDaubEffect.transform.SetParent(Number.transform.parent);
            BingoAnticipationDaubEffect.transform.localPosition = Vector3.zero;
            BingoAnticipationDaubEffect.transform.localScale = Vector3.one;
        }

        IEnumerator coApplyBingo()
        {
            // After one frame, any anticipation effect on the cell is removed and replaced by the
            // win effect.
            yield return null;
            if (BingoAnticipationDaubEffect != null)
            {
                GameObject.DestroyImmediate(BingoAnticipationDaubEffect);
            }
            if (AnticipationEffect != null)
            {
                GameObject.DestroyImmediate(AnticipationEffect);
            }
            BingoWinEffect = MonoBehaviour.Instantiate(controller.AssetConfig.BingoWinSpotEffect);
            BingoWinEffect.transform.SetParent(Number.transform.parent);
            BingoWinEffect.transform.localPosition = Vector3.zero;
            BingoWinEffect.transform.localScale = Vector3.one;
        }

        IEnumerator coFadeAndDestroyEffects(float time)
        {
            if (DaubTile != null)
            {
                // The daub tile fade is started without waiting for it, so it runs alongside the
                // number fade, which has the same duration and is awaited.
                controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(DaubTile.GetComponentInChildren<tk2dSprite>(true), 0f, time));
            }

            yield return controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(Number, 0f, time));

            // Each effect is destroyed and its field set to null, so the guards in the action
            // methods start clear for the next card.
            if(AnticipationEffect != null)
            {
                GameObject.DestroyImmediate(AnticipationEffect);
                AnticipationEffect = null;
            }
            if (BingoAnticipationDaubEffect != null)
            {
                GameObject.DestroyImmediate(BingoAnticipationDaubEffect);
                BingoAnticipationDaubEffect = null;
            }
            if (DaubEffect != null)
            {
                GameObject.DestroyImmediate(DaubEffect);
                DaubEffect = null;
            }
            if (DaubTile != null)
            {
                GameObject.DestroyImmediate(DaubTile);
                DaubTile = null;
            }
            if(BingoWinEffect != null)
            {
                GameObject.DestroyImmediate(BingoWinEffect);
                BingoWinEffect = null;
            }
        }
    }

    public void SetupBingoCardView(BingoController ctrl, BingoProgressDialog d)
    {
        dialog = d;
        controller = ctrl;
        // rebuild the board
        SpaceLayout.Clear();

        // create all the BingoBoardSpace objects after looking up their text representations
        for (int x = 0; x < ROWSIZE; x++)
        {
            for (int y = 0; y < ROWSIZE; y++)
            {
                // With ROWSIZE 5, column 1 and row 3 read NumberLayout[8], the same index the
                // position lookups below compute.
                BingoBoardSpace newSpace = new BingoBoardSpace(controller, NumberLayout[(x * ROWSIZE) + y], x, y);
                SpaceLayout.Add(newSpace);
            }
        }
        // setup any anticipation effects
        List<BingoBoardPosition> anticipationSpots = controller.Progress.GetBingoAnticipationSpots();
        // The count is stored before ShowAnticipationSpots runs, so its sound check finds no
        // increase and a rebuilt card plays no anticipation sound.
        AnticipationSpotsFound = anticipationSpots.Count;
        ShowAnticipationSpots(anticipationSpots, controller.Progress.GetBingoAnticipationDaubSpots());
    }

    public void ShowAnticipationSpots(List<BingoBoardPosition> newAnticipationSpots, List<BingoBoardPosition> newBingoDaubedAnticipationSpots)
    {
        foreach (BingoBoardPosition space in newAnticipationSpots)
        {
            SpaceLayout[(space.Column * ROWSIZE) + space.Row].AnticipateHit();
        }

        // Sounds play only for an increase while no bingo has been found. Going from 1 to 3 spots
        // plays two sounds, with delays of 0 and 0.2 seconds; a decrease plays none but still
        // lowers the stored count.
        if (newAnticipationSpots.Count > AnticipationSpotsFound && !dialog.BingoFound)
        {
            int newSpots = newAnticipationSpots.Count - AnticipationSpotsFound;
            // loop through all the anticipations that popped up and play sounds for them all
            for (int i = 0; i < newSpots; i++)
            {
                SoundManager.GetInstance().PlaySoundEffect(this.controller.AssetConfig.SFX_Anticipation, 1, false, (i * 0.2f));
            }
        }

        AnticipationSpotsFound = newAnticipationSpots.Count;

        foreach (BingoBoardPosition space in newBingoDaubedAnticipationSpots)
        {
            SpaceLayout[(space.Column * ROWSIZE) + space.Row].AnticipateBingo();
        }
    }
    public void DaubBingoSpot(BingoBoardPosition position)
    {
        // The daub sound is skipped once a bingo is found, but the cell is still daubed. Integer
        // Random.Range excludes its upper bound, so any entry of SFX_Daub can play; the list must
        // not be empty.
        if (!dialog.BingoFound)
        {
            // play a random daub sound
            SoundManager.GetInstance().PlaySoundEffect(this.controller.AssetConfig.SFX_Daub[UnityEngine.Random.Range(0, this.controller.AssetConfig.SFX_Daub.Count)], 1, false, 0);
        }
        SpaceLayout[(position.Column * ROWSIZE) + position.Row].DaubBingoSpot();
    }
    public Vector3 GetBingoSpotPosition(BingoBoardPosition position)
    {
        // return the global position of the BingoBoardSpace so we can animate a ball to the spot
        return NumberLayout[(position.Column * ROWSIZE) + position.Row].transform.position;
    }
    public Vector3 GetRandomBingoBoardSpot()
    {
        int x = 2, y = 2;
        // Picks again while both values are 2, so the centre cell is never chosen; Random.Range(0,
        // 5) yields 0 to 4.
        while (x == 2 && y == 2)
        { // free space
            x = UnityEngine.Random.Range(0, 5);
            y = UnityEngine.Random.Range(0, 5);
        }
        // the ball will pop off a random spot on the board
        Vector3 pos = NumberLayout[(y * ROWSIZE) + x].transform.position;
        // The world position is shifted by up to 100 units on x and y, and z is kept.
        return new Vector3(pos.x + UnityEngine.Random.Range(-100f, 100f), pos.y + UnityEngine.Random.Range(-100f, 100f), pos.z);
    }
    /// <summary>
    /// Both methods return the Coroutine, so a caller can yield on the clear before calling
    /// FadeInNewBingoBoard.
    /// </summary>
    public Coroutine ClearBingoBoard()
    {
        return this.StartCoroutine(coClearBingoBoard());
    }

    public Coroutine FadeInNewBingoBoard()
    {
        return this.StartCoroutine(coFadeInNewBingoBoard());
    }
}
