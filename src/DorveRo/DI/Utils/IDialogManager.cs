/*
 * Declares what a dialog manager offers: building a dialog from a prefab or from an existing
 * GameObject, loading one from an asset bundle with success and failure callbacks, and reading,
 * checking or dismissing the active dialog. Each creation method takes an optional tag that
 * defaults to None.
 */
namespace DorveRo.DI.Utils
{
	using UnityEngine;
	using System.Collections;
	using System;
	
	public interface IDialogManager
	{
		Dialog ShowDialog(GameObject dialogPrefab, DialogManager.DialogTagEnum dialogTag = DialogManager.DialogTagEnum.None);
		
		/// <summary>
		/// Returns nothing. The loaded Dialog is handed to loadedCallback, and loadFailedCallback
		/// also takes a Dialog argument.
		/// </summary>
		void ShowDialogInAssetBundle(string bundleName, 
									 string dialogPrefabPath, 
									 Action<Dialog> loadedCallback = null, 
									 DialogManager.DialogTagEnum dialogTag = DialogManager.DialogTagEnum.None, 
									 Action<Dialog> loadFailedCallback = null,
									 bool queued = false);
								
		Dialog AddDialog(GameObject dialogGO, DialogManager.DialogTagEnum dialogTag = DialogManager.DialogTagEnum.None);
		
		/// <summary>
		/// Returns an IEnumerator, so it can be run with StartCoroutine.
		/// </summary>
		IEnumerator coLoadPlaceholdersForDialog(GameObject go);
		
		bool IsDialogVisible();
		
		Dialog activeDialog { get; }

		void DismissDialog();

		bool shouldAutoDismissDialogs { get; }
	}
}
