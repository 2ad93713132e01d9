/*
 * Draws one payline as a grid of squares. SetPayline clones the Row0 child under Rows to get
 * rowsInPaylines rows spaced 105 units apart and labels the display with the payline number. It
 * colors each square active where the payline passes through that column's row and inactive
 * elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaytablePaylineDisplay : MonoBehaviour {

    public int rowsInPaylines;
    public int columnsInPaylines = 5;
    public tk2dTextMesh PaylineNumber;

    public Color activeColor;
    public Color inactiveColor;

    private GameObject Rows;

    public void SetPayline(int paylineNumber, List<int> paylineControl) {

        Rows = transform.Find("Rows").gameObject;
        // Centers the rows vertically; e.g. with 3 rows they span y 0 to 210, so Rows moves down
        // by 105.
        Rows.transform.localPosition = new Vector3(0, -(105 * (rowsInPaylines - 1))/2f, 0f);

        // Starts at 1 because Row0 already exists in the prefab and is the template for the rest.
        for (int currentRow = 1; (currentRow < rowsInPaylines); currentRow++)
        {
            GameObject newRow = (GameObject)Object.Instantiate(Rows.transform.Find("Row0").gameObject);
            newRow.gameObject.name = "Row" + currentRow;
            newRow.transform.parent = Rows.transform;
            newRow.transform.localScale = Vector3.one;
            newRow.transform.localPosition = new Vector3(0, 105 * currentRow, 0);
        }

        // Set the payline number
        tk2dTextMeshUtils.SetText(PaylineNumber, paylineNumber.ToString());

        for (int rowIndex = 0; rowIndex < rowsInPaylines; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < columnsInPaylines; columnIndex++)
            {
                // paylineControl holds one row index per column, so it needs at least
                // columnsInPaylines entries.
                if (paylineControl[columnIndex] == rowIndex)
                {
                    // Row names are flipped because rows stack upward; e.g. with 3 rows, row index
                    // 0 maps to Row2 at y 210, the top row.
                    Rows.transform.Find("Row" + (rowsInPaylines - rowIndex - 1)).Find("Square" + columnIndex).gameObject.GetComponent<tk2dSprite>().color = activeColor;
                }
                else
                {
                    Rows.transform.Find("Row" + (rowsInPaylines - rowIndex - 1)).Find("Square" + columnIndex).gameObject.GetComponent<tk2dSprite>().color = inactiveColor;
                }
            }
        }
    }
}
