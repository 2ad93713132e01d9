/*
 * Shows a running total in NumberText that counts up toward totalWinning. The coTryAddToTotal
 * coroutines set or add to the target, wait 2 s and call ShowTotal, which sizes the step and lets
 * Update count up. Flying wedges fill its Wedges array in order through NumOfWedgesHaveBeenShown.
 */
using UnityEngine;
using System;
using System.Collections;

public class WheelCalculationWindowScript : MonoBehaviour 
{
	public float XOffset;
	public tk2dTextMesh NumberText;
	public tk2dTextMesh TotalText;
	public GameObject[] Wedges;
    public GameObject MovingRoot;

    protected int rollUpStep = 1;
    protected float rollUpSpeed = 40.0f;

    protected int totalWinning = 0;
    protected int currentValue = 0;

    protected bool isRollingUp = false;
    public int NumOfWedgesHaveBeenShown = 0;

    protected void Start()
    {
        Vector3 pos = transform.position;
        // Aligns x with the dialog anchor plus XOffset, keeping y and z.
        transform.position = new Vector3(ViewManager.GetInstance().dialogAnchor.transform.position.x + XOffset, pos.y, pos.z);
    }
            
    protected void Update()
    {
        if (isRollingUp)
        {
            //setup
            int addValue = (int)(rollUpStep * Time.deltaTime * rollUpSpeed);
            if (addValue < 1)
            {
                addValue = 1;
            }

            //process
            currentValue += addValue;
			
            //process
            if(currentValue > totalWinning)
            {
                currentValue = totalWinning;
            }
            if(currentValue > 0)
            {
                tk2dTextMeshUtils.SetText(NumberText, Util.formatNumber(currentValue));
            }

            //stop it
            if(currentValue == totalWinning)
            {
                isRollingUp = false;
            }
        }
    }
    
    public IEnumerator coTryAddToTotal(int textVal)
    {
        if(totalWinning != textVal)
        {
            // Replaces the target rather than adding to it.
            totalWinning = textVal;
        }
        yield return new WaitForSeconds(2.0f);

        ShowTotal();
    }

    public IEnumerator coTryAddToTotal(GameObject root)
    {
        tk2dTextMesh textMesh = root.GetComponentInChildren<tk2dTextMesh>();
        try
        {
            // Non-numeric text such as COLLECT throws and is ignored, leaving the total unchanged.
            int textVal = Convert.ToInt32(textMesh.text);
            totalWinning += textVal;
        }
        catch
        {

        }
        yield return new WaitForSeconds(2.0f);
        
        ShowTotal();
    }

    public void CutOffRollUp()
    {
        // Only moves the counter; the text changes on the next rolling Update, which clamps, shows
        // it and stops.
        currentValue = totalWinning;
    }

    public void ShowTotal()
    {
        // Splits the remaining gap into about 30 steps: 3000 left gives a step of 100.
        rollUpStep = (totalWinning - currentValue) / 30;
        
        if (rollUpStep < 1)
            rollUpStep = 1;
            
        isRollingUp = true;
    }

    public void ReAttachTotalText()
    {
        TotalText.transform.parent = MovingRoot.transform;
    }
}
