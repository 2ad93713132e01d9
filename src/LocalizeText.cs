using UnityEngine;

public class LocalizeText : MonoBehaviour {
	/// <summary>
	/// For localized text, use this variable to access the Language class.
	/// Key assumes that all top-level categories on the spreadsheet were removed,
	/// and that the parent category has a variable pulled off somewhere in the code.
	/// </summary>
	public string LocalizationKey;

	/// <summary>
	/// Does nothing without a tk2dTextMesh on the same object.
	/// </summary>
	void Start () {
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if(textMesh != null)
		{
			// The text is set once at Start; a later language change does not update it.
			textMesh.SetText(Language.Get(LocalizationKey));
		}
	}
}
