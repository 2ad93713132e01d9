/*
 * Joins the given strings with single spaces and writes the result to each tk2dTextMesh on the
 * TextAssets objects. For example, ["Hello", "World"] becomes "Hello World". Objects without that
 * component are skipped, and an empty array sets empty text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	class SetTextAssetStrategy : ASetTextAssetStrategy
	{
		protected List<GameObject> textAssets;
		
		public SetTextAssetStrategy()
		{
		}
		
		#region ISetTextAssetStrategy implimentation
		public override List<GameObject> TextAssets
		{
			get
			{
				return(textAssets);
			}
			
			set
			{
				textAssets = value;
			}
		}
		
		public override IEnumerator Set(string[] stringParams)
		{
			string textTo = string.Empty;
			
			if (stringParams.Length > 0)
			{
				int index = 0;
				foreach (string str in stringParams)
				{
					if (index != 0)
					{
						textTo += " ";
					}
					textTo += str;
					index++;
				}
			}
			
			foreach (GameObject obj in TextAssets)
			{
				tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
				if (text != null)
				{
					text.maxChars = textTo.Length;
					text.text = textTo;
					text.Commit();
				}
			}
			
			yield return null;
		}
		#endregion
	}
}
