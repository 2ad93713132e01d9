/*
 * In Awake, instantiates the assigned prefab, parents it under this object or under this object's
 * parent, then sets its local position, name and active state from the public fields.
 */
using UnityEngine;

public class NestedPrefabLoader : MonoBehaviour 
{
	#region Properties
	public GameObject
		PrefabToLoad,
		InstantiatedObject;
	public Vector3
		StartPosition = Vector3.zero;
    public string
        ClonedGameObjectName = "(Clone)";
    public bool
        StartActive = true,
        ParentToThisObjectInsteadOfParentOfThisObject = true;
	#endregion

	#region Unity Methods

	void Awake()
	{
		InstantiatedObject = Instantiate(PrefabToLoad) as GameObject;
        if (ParentToThisObjectInsteadOfParentOfThisObject)
        {
            InstantiatedObject.transform.parent = this.transform;
        }
        else
        {
            InstantiatedObject.transform.parent = this.transform.parent;
        }
		// Set after parenting, so StartPosition is relative to the chosen parent.
		InstantiatedObject.transform.localPosition = StartPosition;
        InstantiatedObject.gameObject.name = ClonedGameObjectName;
        InstantiatedObject.SetActive(StartActive);

    }

	void Update () 
	{

	}
	#endregion
}
