/*
 * Help dialog whose first page states the ticket cost per play. Awake finds the text mesh, so it
 * must run before SetTicketCost.
 */
using UnityEngine;

public class MegaLuckyHelpDialog : SliderDialog
{
	tk2dTextMesh ticketTextMesh;
	string ticketText = "The Mega Lucky\n Machine requires\n {0} TICKET{1} per play.";
	protected override void Awake()
	{
		base.Awake();
		if (shouldCreateLeftRightButtons && !DorveRo.Network.AuthenticationUtils.IsDesktopPlatform )
		{
			HideLeftRightButtons();
		}

		//Page content
		ticketTextMesh = GameObject.Find("Body/Cards/anchor/ui/Page1/TicketText").GetComponent<tk2dTextMesh>();
	}

	public void SetTicketCost(int ticketCost){
		// A cost of 1 gives "1 TICKET", and 3 gives "3 TICKETS".
		ticketTextMesh.text = string.Format(ticketText, ticketCost.ToString(), ticketCost > 1 ? "S" : string.Empty);
	}
}
