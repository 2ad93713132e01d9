using DorveRo.DI.Utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class DialogManager : Manager, IDialogManager
{

	private static DialogManager instance;

	protected LinkedList<Dialog> dialogList = new LinkedList<Dialog>();
	protected Dictionary<DialogTagEnum, LinkedList<Dialog>> dialogsByTag = new Dictionary<DialogTagEnum, LinkedList<Dialog>>();

	public enum DialogTagEnum
	{
		None,
		FacebookLogin,
		UserConfirm,
	};

	public DialogManager()
	{	}

	public bool shouldAutoDismissDialogs { get; set; }
	public Dialog activeDialog { get; private set; }

	public static new DialogManager GetInstance(){
		return GetInstance<DialogManager>(ref instance);
	}

	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}
		
	//Attempts to create a new modal dialog using the provided prefab.
	//   dialogPrefab - the prefab to use when instantiating a new dialog
	//   dialogTag - the desired tag to mark this new dialog instance
	//   beforeAwake - a delegate to allow modification of the dialog component on the gameobject prior to calling Awake
	//	 returns - the new Dialog component if successful, else null
	private Dialog CreateDialog(GameObject dialogPrefab, DialogTagEnum dialogTag, System.Action<GameObject> beforeAwake = null){

		// Starts an asynchronous Resources.UnloadUnusedAssets; the dialog is created without
		// waiting for it to finish.
		StartCoroutine(CleanUpMemory());

		Dialog d = null;
		GameObject dialogGO = null;
		// beforeAwake lets the caller change the instance before its Awake runs, which needs the
		// special instantiate helper rather than plain Instantiate.
		if(beforeAwake == null) dialogGO = Instantiate(dialogPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		else dialogGO = GameObjectUtils.BeforeAwakeInstantiate<GameObject>(dialogPrefab, beforeAwake);

		if( dialogGO == null ) {
			PSLog.LogError(this, "Dialog instance could not be instantiated from prefab["+dialogPrefab.name+"]");
		}
		else {
			d = dialogGO.GetComponent<Dialog>();

			if( d == null ) {
				PSLog.LogError(this, "Dialog prefab["+dialogPrefab.name+"] did not contain a 'Dialog' script on the root object");
			}
			else {
				d.DialogTag = dialogTag;
				ActivateDialog(d);
			}
		}

		return d;
	}


	//Adds an existing game object to the DialogList and performs all the necessary steps to activate a dialog.
	//   dialogGO - the gameobject to activate as a dialog
	//   dialogTag - the desired tag to mark this new dialog instance
	//	 returns - the Dialog component on the GameObject if successful, else null
	public Dialog AddDialog(GameObject dialogGO, DialogTagEnum dialogTag = DialogTagEnum.None){

		StartCoroutine(CleanUpMemory());

		Dialog d = null;
		if( dialogGO == null ) {
			PSLog.LogError(this, "Dialog GameObject is null from gameobject["+dialogGO+"]");
		}
		else {
			d = dialogGO.GetComponent<Dialog>();
			if( d == null ) {
				PSLog.LogError(this, "Dialog prefab["+dialogGO.name+"] did not contain a 'Dialog' script on the root object");
			}
			else {
				d.DialogTag = dialogTag;
				ActivateDialog(d);
			}
		}
		return d;
	}

    //Initiates an AssetBundle download/retrieval, and upon Asset retrieval the the method responds with loadedCallback with the matching dialog prefab instance.
    //  bundleName - name of the bundle containing the desired dialog prefab
    //  dialogPrefabPath - path within the bundle to the desired dialog prefab
    //	loadedCallback - delegate to be called when the dialog prefab has been retrieved from the bundle
    IEnumerator coLoadDialogFromAssetBundle(string bundleName, string dialogPrefabPath, System.Action<GameObject> loadedCallback)
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, dialogPrefabPath, dialogPrefab => 
        {
            loadedCallback(dialogPrefab);
        });
    }

	/// <summary>
	/// Dialogs not on the stack or in the active slot are ignored, so calling this twice for the
	/// same dialog deactivates it once.
	/// </summary>
	void DeactivateDialogInList(Dialog dialog) {
		if( dialog != null && IsDialogInList(dialog)) {
			// The active dialog goes through the pop path so the next hidden dialog is shown; a
			// hidden one is destroyed and removed from the stack directly.
			if(dialog == activeDialog) {
				DeactivateActiveDialog();
			}
			else {
				OnDialogDeactivated(dialog);
				Destroy(dialog.gameObject);
				dialogList.Remove(dialog);
				dialog = null;
			}
		}
	}

	// Queuing Logic

	//moves the current dialog (if there is one) to the back of the dialogList and deactivates it, leaving the activeDialog slot empty
	protected virtual void PushActiveDialog() {
		// The hidden dialog keeps its place in dialogsByTag, so tag dismissal can still find and
		// destroy it while it is not visible.
		if(activeDialog != null) {
			dialogList.AddLast(activeDialog);
			activeDialog.gameObject.SetActive(false);
			activeDialog = null;
		}
	}

	protected virtual void PopActiveDialog() {
		if(dialogList.Count > 0) {
			// The stack is last-in first-out: the most recently hidden dialog becomes visible
			// again when the one above it closes.
			activeDialog = dialogList.Last.Value;
			dialogList.RemoveLast();
			activeDialog.gameObject.SetActive(true);
			// Restored dialogs get OnAnimateInComplete rather than OnDialogActivated, so no new
			// ray limit is pushed for them; their original push is still outstanding.
			activeDialog.OnAnimateInComplete();
		}
	}


	protected virtual void ActivateDialog(Dialog d) {

		if(!dialogsByTag.ContainsKey(d.DialogTag)){
			dialogsByTag[d.DialogTag] = new LinkedList<Dialog>();
		}

		dialogsByTag[d.DialogTag].AddLast(d);
		// Pushing must come after the tag bookkeeping and before activeDialog is reassigned,
		// otherwise the previous top dialog would be overwritten and never hidden or restored.
		PushActiveDialog();
		AttachToAnchor(d);
		activeDialog = d;
		OnDialogActivated(d);
	}

	//Used if a dialog was closed when a app/window lost focus.  This simulates activating the dialog w/o any of the dialog queuing logic.
	public virtual void ReActivateDialog(Dialog d) {

		// Unlike ActivateDialog, this neither pushes the current dialog nor raises the ray limit,
		// so any dialog already in the active slot is replaced without being hidden.
		if(!dialogsByTag.ContainsKey(d.DialogTag)){
			dialogsByTag[d.DialogTag] = new LinkedList<Dialog>();
		}

		dialogsByTag[d.DialogTag].AddLast(d);
		AttachToAnchor(d);
		activeDialog = d;
		d.OnActivated(true);
	}

	protected virtual void DeactivateActiveDialog() {

		// Clears the slot before popping so PopActiveDialog can fill it with the next hidden
		// dialog; with an empty stack activeDialog stays null.
		if(activeDialog != null) {
			OnDialogDeactivated(activeDialog);
			activeDialog = null;
		}
		PopActiveDialog();
	}

	protected virtual void OnDialogActivated(Dialog d) {
		RaycastManager.GetInstance().PushRayLimit(10f);
		// dialogList holds only the hidden dialogs beneath this one, so the flag is true only when
		// nothing else is stacked; the new dialog is not in dialogList.
		d.OnActivated(dialogList.Count==0);
	}

	protected virtual void OnDialogDeactivated(Dialog d) {
		// Every activation pushes one ray limit and every deactivation pops one, so each shown
		// dialog must be deactivated exactly once or the limit stack drifts.
		RaycastManager.GetInstance().PopRayLimit();
		d.OnDeactivated(dialogList.Count==0);
	}

	protected virtual void AttachToAnchor(Dialog d) {
		// parent to the dialog anchor in the current view
		GameObject anchor = ViewManager.GetInstance().GetDialogAnchor();
		d.transform.parent = anchor.transform;
		d.transform.localPosition = Vector3.zero;
	}

	protected IEnumerator coLoadCharacter(GameObject parent, string bundleName, string prefabPath, Vector3 characterOffset)
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, prefabPath, prefab => 
		{
			GameObject characterGO = (GameObject)Instantiate(prefab);
			if(parent != null)
			{
				// The scale is copied before reparenting, since assigning transform.parent keeps
				// the world scale rather than the local one.
				characterGO.transform.localScale = parent.transform.localScale;
				characterGO.transform.parent = parent.transform;
			}

			characterGO.transform.localPosition = characterOffset;
		}, false, false, false);
	}

	IEnumerator CleanUpMemory() {
		AsyncOperation unload = Resources.UnloadUnusedAssets();

		while(!unload.isDone) {
			yield return null;
		}
	}

	//
	// IDialogManager members.
	//

	public bool IsDialogVisible() {
		return activeDialog != null;
	}

    public void ShowDialogInAssetBundle(string bundleName, string dialogPrefabPath, Action<Dialog> loadedCallback = null, DialogTagEnum dialogTag = DialogTagEnum.None, Action<Dialog> loadFailedCallback = null, bool queued = false)
    {
        StartCoroutine(coLoadDialogFromAssetBundle(bundleName, dialogPrefabPath, dialogPrefab =>
        {
            Dialog d = null;
            bool loadError = false;
            if (dialogPrefab == null)
            {
                loadError = true;
                PSLog.LogError(this, "Prefab for dialog at path[" + dialogPrefabPath + "] not found");

                if(loadFailedCallback != null)
                {
                    // d is still null here, so the failure callback always receives null.
                    loadFailedCallback(d);
                }
            }
            else
            {
                if (queued) 
                {
                    //create dialog AFTER current dialog closes if requested
                    StartCoroutine(coCreateDialog(loadedCallback, dialogPrefab, dialogTag));
                }
                else
                {
                    d = CreateDialog(dialogPrefab, dialogTag);
                }
            }

            // Queued loads report through coCreateDialog instead, and a failed load has already
            // gone to loadFailedCallback, so the loaded callback runs once at most.
            if (!queued && loadedCallback != null && !loadError)
            {
                loadedCallback(d);
            }

        }));
    }

	protected IEnumerator coCreateDialog(Action<Dialog> loadedCallback, GameObject dialogPrefab, DialogTagEnum dialogTag)
	{        
		Dialog d = null;
		// Waits a fixed 0.1 seconds only when a dialog is showing, then creates the new one on top
		// of whatever is active at that point.
		if (activeDialog != null) //has current dailog
		{
			//wait for current dialog to finish animating out
			yield return new WaitForSeconds(0.1f);
		}//end if

		//create the dialog
		d = CreateDialog(dialogPrefab, dialogTag);

        if (loadedCallback != null)
        {
            loadedCallback(d);
        }
	}//end coCreateDialog

	public Dialog ShowDialog(GameObject dialogPrefab, DialogTagEnum dialogTag = DialogTagEnum.None) {
		return CreateDialog(dialogPrefab, dialogTag);
	}

    public Dialog ShowDialog(GameObject dialogPrefab, DialogTagEnum dialogTag, System.Action<GameObject> beforeAwake) {
        return CreateDialog(dialogPrefab, dialogTag, beforeAwake);
    }

	public Dialog ShowDialog( GameObject dialogPrefab,
							  bool useKeys, string titleOrKey, string messageOrKey, Dictionary<string, string> messageLocalizationParams,
							  float messageMaxLineWidth, bool messageWrapText, float messageScale,
							  string okTextOrKey, string cancelTextOrKey, System.Action<Dialog> okCallback,
							  System.Action<Dialog> cancelCallback,  bool hideCloseButton = false, bool isOkButtonDismissing = true, DialogTagEnum dialogTag = DialogTagEnum.None) {

		Dialog d = this.CreateDialog(dialogPrefab, dialogTag);

      	if(d) {
	        d.BuildDialog(useKeys, titleOrKey, messageOrKey, messageLocalizationParams, messageMaxLineWidth,
						  messageWrapText, messageScale, okTextOrKey, cancelTextOrKey,
						  okCallback, cancelCallback, hideCloseButton, isOkButtonDismissing);
      	}

      	return d;
	}

	public Dialog ShowDialog( bool useKeys, string titleOrKey, string messageOrKey, Dictionary<string, string> messageLocalizationParams,
							  float messageMaxLineWidth, bool messageWrapText, float messageScale,
							  string okTextOrKey, string cancelTextOrKey, System.Action<Dialog> okCallback,
							  System.Action<Dialog> cancelCallback,  bool hideCloseButton = false, bool isOkButtonDismissing = true, DialogTagEnum dialogTag = DialogTagEnum.None) {

      	Dialog d = null;

		// Loaded from Resources, so the GenericDialog prefab must exist under a Resources folder
		// at this path.
		GameObject dialogPrefab = Resources.Load("Prefabs/Dialogs/GenericDialog") as GameObject;

		if(dialogPrefab == null) {
			PSLog.LogError(this, "Prefab for dialog at path[Prefabs/Dialogs/GenericDialog] not found");
		}
		else {
			d = ShowDialog(dialogPrefab, useKeys, titleOrKey, messageOrKey, messageLocalizationParams,
							  messageMaxLineWidth, messageWrapText, messageScale,
							  okTextOrKey, cancelTextOrKey, okCallback,
							  cancelCallback, hideCloseButton, isOkButtonDismissing, dialogTag);

		}

      	return d;
	}

	public Dialog ShowDialog( bool useKeys, string titleOrKey, string messageOrKey, Dictionary<string, string> messageLocalizationParams,
							  float messageMaxLineWidth, bool messageWrapText, float messageScale,
							  string okTextOrKey, string cancelTextOrKey, System.Action<Dialog> okCallback,
							  System.Action<Dialog> cancelCallback, string characterImagePath, string characterImageName, Vector3 characterImageOffset,  bool hideCloseButton = false, bool isOkButtonDismissing = true, DialogTagEnum dialogTag = DialogTagEnum.None) {

		Dialog d = ShowDialog(useKeys, titleOrKey, messageOrKey, messageLocalizationParams,
							  messageMaxLineWidth, messageWrapText, messageScale,
							  okTextOrKey, cancelTextOrKey, okCallback,
							  cancelCallback, hideCloseButton, isOkButtonDismissing, dialogTag);

		if(d != null)
		{
			StartCoroutine(coLoadCharacter(d.BodyObject, characterImagePath, characterImageName, characterImageOffset));
		}
		
      	return d;
	}

	public void DismissDialog() {
		
		TimeManager.GetInstance().PauseGameTime(false);

		// UserConfirm prompts can't be closed this way; game time is still unpaused before this
		// early return.
		if(activeDialog != null && activeDialog.DialogTag == DialogTagEnum.UserConfirm)
		{
			return;
		}

		//make sure to clean up that active dialog's tag system before deactivating it
		if(activeDialog != null)
		{
			// The tag list must be updated here because DeactivateActiveDialog does not touch
			// dialogsByTag.
			dialogsByTag[activeDialog.DialogTag].Remove(activeDialog);
		}

		DeactivateActiveDialog();
	}

	public void DismissAllDialogs() {

		// Tag lists are dropped first; the loop below deactivates hidden dialogs without going
		// through the tag map.
		dialogsByTag.Clear();

		//reset the game time in case we were still paused
		TimeManager.GetInstance().PauseGameTime(false);

		// Hidden dialogs are emptied from the stack before the active one is deactivated, so
		// PopActiveDialog finds nothing to restore and the slot ends empty.
		while(dialogList.Count > 0) {
			OnDialogDeactivated(dialogList.Last.Value);
			dialogList.RemoveLast();
		}
		if(activeDialog != null) {
			DeactivateActiveDialog();
		}

		StartCoroutine(CleanUpMemory());
	}

	public void DismissDialogsWithTag(DialogTagEnum dialogTag) {

		if(dialogsByTag.ContainsKey(dialogTag)){

			// DeactivateDialogInList changes dialogList and activeDialog but not this tag list, so
			// enumerating it here stays valid; the list is cleared afterwards.
			foreach(Dialog d in dialogsByTag[dialogTag]) {

				DeactivateDialogInList(d);
			}

			dialogsByTag[dialogTag].Clear();
			dialogsByTag.Remove(dialogTag);
		}

		StartCoroutine(CleanUpMemory());
	}

	public bool IsDialogInList(Dialog dialog){
		if(dialog != null) {
			return (dialog == activeDialog) || dialogList.Contains(dialog);
		}

		return false;
	}

	public void RemoveDialogFromList(Dialog dialog){
		DeactivateDialogInList(dialog);
		// Assumes the dialog's tag still has an entry; after DismissAllDialogs or a tag dismissal
		// the key is gone and the indexer throws.
		dialogsByTag[dialog.DialogTag].Remove(dialog);
	}

	public bool OnAndroidBackButtonPressed(){
		// Back presses are consumed only when a dialog is showing and that dialog handles them
		// itself.
		return IsDialogVisible() && activeDialog.OnAndroidBackButtonPressed();
	}

	public bool IsDialogEffectActive { get; set; }

	#region dialog placeholder logic

	/// <summary>
	/// Loads all the local placeholders and adds these to the specified GameObject
	/// </summary>
	/// <param name="go">GameObject to which placeholders are to be added.</param>
	public IEnumerator coLoadPlaceholdersForDialog(GameObject go)
	{
		//fetch sprite data referneces for local placeholders
		Coroutine<SpriteDataReferences> getSprDataRefs =
			this.StartCoroutine<SpriteDataReferences>(SpriteCollectionRefUtil.LoadLocalPlaceholders());

		yield return getSprDataRefs.coroutine;
		SpriteDataReferences sprDataRefs = getSprDataRefs.Value;

		//initialize placeholders and add to GameObject
		SpriteCollectionRefUtil.InitializePlaceholders(sprDataRefs, go);

	}//end coLoadPlaceholdersForDialog

	#endregion dialog placeholder logic
}
