/*
 * A menu card with a text title found under the "Title" child in Awake. SetTitle and GetTitle read
 * and write that text mesh. HideAllButBackface deactivates Top, Bottom, the title and the locks,
 * each only if present.
 */
using UnityEngine;

public class HomeCardV2 : MenuCardV2
{
	protected tk2dTextMesh title;
	
   	protected override void Awake()
    {
		base.Awake();
        // The Title child is required: if FindChild returns null, GetComponent throws here.
        title = gameObject.transform.FindChild("Title").GetComponent<tk2dTextMesh>();
    }
    
    public void SetTitle(string titleText)
    {
    	title.SetText(titleText);
    }
    
    public string GetTitle()
    {
    	return title.text;
    }
    
    public virtual void HideAllButBackface()
    {
		GameObject go = GameObjectUtils.GetChildGameObjectByName(gameObject, "Top");
		if (go != null)
		{
			go.SetActive(false);
		}
		
		go = GameObjectUtils.GetChildGameObjectByName(gameObject, "Bottom");
		if (go != null)
		{
			go.SetActive(false);
		}
		
		if (title != null)
		{
			title.gameObject.SetActive(false);
		}
		
		if (locks != null)
		{
			locks.gameObject.SetActive(false);
		}
	}
}
