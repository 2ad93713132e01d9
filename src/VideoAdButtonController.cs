/*
 * On press, shows the video bonus dialog from the main asset bundle.
 */
using UnityEngine;

public class VideoAdButtonController : MonoBehaviour
{
	private void OnPress()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/VideoBonusDialog");
	}
}
