/*
 * Shows a writable-model value in a tk2dTextMesh. UpdateDisplay treats its first string parameter
 * as the element key and writes that element's text. It then shrinks the mesh uniformly when a
 * positive MaxTextMeshWidth is exceeded.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AGarvetraWritableModelValueDisplayStrategy : AViewStrategy
	{
		public abstract void UpdateDisplay(string[] stringParams);
	}

	public class GarvetraWritableModelValueDisplayStrategy : AGarvetraWritableModelValueDisplayStrategy
	{
		protected GameObject textObject;

		protected float maxTextMeshWidth;

		public GameObject TextObject
		{
			get
			{
				return this.textObject;
			}
			set
			{
				this.textObject = value;
			}
		}

		public float MaxTextMeshWidth
		{
			get
			{
				return this.maxTextMeshWidth;
			}
			set
			{
				this.maxTextMeshWidth = value;
			}
		}

		public override void UpdateDisplay(string[] stringParams)
		{
			if (stringParams.Length == 0)
			{
				return;
			}

			tk2dTextMesh textMesh = this.TextObject.GetComponent<tk2dTextMesh>();
			if (textMesh == null)
			{
				return;
			}

			string elementKey = stringParams.FirstOrDefault();
			string text = string.Empty;
			object element = GE2GameManager.GetInstance().GameModel.writableModel.GetElement(elementKey);
			// A missing element shows as empty text rather than leaving the old value.
			if (element != null)
			{
				text = element.ToString();
			}
			tk2dTextMeshUtils.SetText(textMesh, text);

			// Scale is reset to one before measuring, so the width is the unscaled size; for
			// example, a max of 200 and a text width of 400 give scale 0.5. A max of zero or less
			// turns fitting off.
			if (this.MaxTextMeshWidth > 0f)
			{
				textMesh.scale = Vector3.one;
				float textWidth = textMesh.GetEstimatedMeshBoundsForString(text).size.x;
				if (textWidth > this.MaxTextMeshWidth)
				{
					float scale = this.MaxTextMeshWidth / textWidth;
					textMesh.scale = new Vector3(scale, scale, 1f);
				}
			}
		}
	}
}
