using UnityEngine;

public class MenuCardDynamicData : MenuCardData
{
	//	No state
}
