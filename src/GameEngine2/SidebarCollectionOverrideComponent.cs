using UnityEngine;

namespace GameEngine2
{
	/// <summary>
	/// for an sidebar element to be able to have a sepecial show hide function, attach this componant to it before the sidebar does its OnInit
	/// </summary>
	internal class SidebarCollectionOverrideComponent : MonoBehaviour
	{
		public delegate void showDelegate();
		public delegate void hideDelegate();
		
		showDelegate showMethod;
		hideDelegate hideMethod;
		
		public SidebarCollectionOverrideComponent ()
		{
		}
		
		public void initilize(showDelegate show, hideDelegate hide)
		{
			showMethod = show;
			hideMethod = hide;
		}
		
		/// <summary>
		/// Returns false when no callback is set, leaving the object untouched.
		/// </summary>
		public  bool Show()
        {
			if(showMethod != null)
			{
				showMethod();
				return true;
			}
			return false;
	    }
		
		public  bool Hide()
        {
			if(hideMethod != null)
			{
				hideMethod();
				return true;
			}
			return false;
        }
	}
}
