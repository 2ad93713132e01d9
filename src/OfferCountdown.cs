using UnityEngine;

/// <summary>
/// Each frame, deactivates itself when HasOffer reports no offer; otherwise writes the message and
/// time. As shown, HasOffer returns false, so the first Update hides it.
/// </summary>
public class OfferCountdown : MonoBehaviour {
    public tk2dTextMesh messageAndTimer;
    public string messageText = "OFFER ENDS";

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!HasOffer())
        {
            gameObject.SetActive(false);
            return;
        }
        // The time string is appended directly after the message, with no separator.
        messageAndTimer.text = messageText + OfferTimeString();
    }

    bool HasOffer()
    {
        return false;
    }

    string OfferTimeString()
    {
        return "00:00:00";
    }
}
