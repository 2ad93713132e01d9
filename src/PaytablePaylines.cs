/*
 * Lays out one page of payline displays. Build starts a coroutine that reads the payline config
 * and the payline list from the game metadata and loads the display prefab from the main bundle.
 * It then instantiates up to paylinesPerPage displays starting at startingPayline, so
 * startingPayline must be set before Build is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PaytablePaylines : MonoBehaviour 
{
    public float PAYLINE_SPACING_X = 300;
    public float PAYLINE_SPACING_Y = 150;
    public int startingPayline = 0;
    
	PaytablePaylineDisplay[] paylines;

    public void Build () {

        StartCoroutine(BuildPaylines());
    }

    private IEnumerator BuildPaylines() {
        IPaylineDisplayConfig config = GameManager.GetInstance().GetMetaData().GetPaylineDisplayConfig();

        int paylineCount;
		List<List<int>> paylinesForDisplay = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
		paylines = new PaytablePaylineDisplay[paylinesForDisplay.Count];
		
        // Load payline displays from the bundle
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Paytable/PaylineDisplay", delegate(GameObject prefab) {
            // Clamps the page to the paylines left; e.g. 25 in total, starting at 20 with 10 per
            // page, gives 5 displays.
            paylineCount = config.totalPaylines - startingPayline;
            if (paylineCount > config.paylinesPerPage) paylineCount = config.paylinesPerPage;
    
            for (int currentPayline = 0; currentPayline < paylineCount; currentPayline++)
            {
                // Fills columns of six from top to bottom, with column index/6 shifted by -3 and
                // row index%6 shifted by -1.5; e.g. index 7 at default spacing lands at x -600, y
                // 75, z -1.
                Vector3 newPos = Vector3.right * ((currentPayline / 6) - 3) * PAYLINE_SPACING_X - Vector3.up * ((currentPayline % 6) - 1.5f) * PAYLINE_SPACING_Y + Vector3.forward * -1;				
				
                paylines[currentPayline] = GameObject.Instantiate(prefab).GetComponent<PaytablePaylineDisplay>();
                paylines[currentPayline].rowsInPaylines = config.rows;
                paylines[currentPayline].columnsInPaylines = config.columns;
                paylines[currentPayline].transform.parent = transform;
                paylines[currentPayline].transform.localPosition = newPos;
                paylines[currentPayline].transform.localScale = Vector3.one * 0.3f;
                // Payline labels are one-based, while the list index is zero-based.
                paylines[currentPayline].SetPayline(startingPayline + 1 + currentPayline, paylinesForDisplay[startingPayline + currentPayline]);
            }
        });
    }
}
