/*
 * Each frame moves the emitter along a looping path driven by real time: x and y follow sine waves
 * of amplitude 300 and 200, and z flips between -7 and +7 with the sign of the cosine.
 */
using System;
using UnityEngine;

public class ChipPurchaseEffectScript : MonoBehaviour
{
    void Update()
    {
        // Scaling by 4 gives one cycle every π/2 ≈ 1.57 s.
        float t = TimeManager.GetInstance().RealTime * RESPONSIVENESS;
        float xVal1 = (float)Math.Sin(t + 0.1f);
        float yVal1 = (float)Math.Sin(t - 0.1f);
        float offset;

        float xVal = XAMPLITUDE * xVal1;
        float yVal = YAMPLITUDE * yVal1;
        float arbitraryValue = (float)Math.Cos(t);
        if(arbitraryValue > 0f)
        {
            offset = -1 * ZAMPLITUDE;
        }
        else
        {
            offset = ZAMPLITUDE;
        }

        if(emitter != null)
        {
            emitter.transform.localPosition = new Vector3(xVal, yVal, offset);
        }
    }

    public GameObject emitter;

    const float RESPONSIVENESS = 4f;
    const float XAMPLITUDE = 300f;
    const float YAMPLITUDE = 200f;
    const float ZAMPLITUDE = 7f;
}
