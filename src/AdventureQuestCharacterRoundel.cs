using UnityEngine;

/// <summary>
/// Badge showing a character portrait and a speech line; child objects are looked up by path, so
/// renaming them in the prefab breaks setup.
/// </summary>
public class AdventureQuestCharacterRoundel : MonoBehaviour {
	
	private const string PATH_TO_TEXT = "Dialog/dialogText";
	private const string PATH_TO_CHARACTER = "Dialog/Symbol-CustomUISprite/character";

	/// <summary>
	/// The quest roundel ui config object.
	/// </summary>
	private StageRoundelUIConfig _uiConfig;
	private tk2dTextMesh _dialog;
	private CustomUIObjectController _character;

	void Awake ()
	{
		CacheItems();
	}
	
	private void CacheItems()
	{
		_dialog = GameObjectUtils.GetChildGameObjectByName(this.gameObject, PATH_TO_TEXT).GetComponent<tk2dTextMesh>();
		_character = GameObjectUtils.GetChildGameObjectByName(this.gameObject, PATH_TO_CHARACTER).GetComponent<CustomUIObjectController>();
	}

	public void SetUpRoundel (StageRoundelUIConfig config)
	{
		_uiConfig = config;
		
		//CacheItems in case we don't hit Awake yet when trying to call SetUpRoundel
		if(_character == null)
		{
			CacheItems();
		}
		
		// SetUpRoundel can run before Awake, so the check above ensures the child references exist
		// before use.
		_character.SetupController(_uiConfig.RoundelCharacter, "main", string.Empty);
	}
	
	public void SetText (string text)
	{
		// Calling this before Awake or SetUpRoundel leaves the text mesh reference unset.
		tk2dTextMeshUtils.SetText(_dialog, text);
	}
}
