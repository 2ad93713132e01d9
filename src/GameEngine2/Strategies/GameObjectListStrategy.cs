/*
 * Applies one visual change (activation, alpha, fade, scale or local position) to a contiguous
 * range of the GameObjects list, driven by positional string parameters. Each command parses its
 * optional parameters over defaults, then assigns StartingIndex before EndingIndex so the clamping
 * setters keep the range inside the list, then loops over that range skipping null entries.
 * Instant commands yield one frame, while Fade and the two tweens start one coroutine per object
 * and then wait the given duration. Every command returns at once when the list is empty, and the
 * index properties keep the last range used between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class GameObjectListStrategy : AGameObjectListStrategy
	{
		/// <summary>
		/// Backing fields for the clamped index properties, written only through those setters.
		/// </summary>
		protected int startingIndex;
		protected int endingIndex;
		/// <summary>
		/// Starts empty rather than null so the Count checks work before anything is assigned.
		/// </summary>
		protected List<GameObject> gameObjects = new List<GameObject>();

		#region Helpers

		/// <summary>
		/// Parses "x[,y[,z]]" with invariant culture, so a dot is always the decimal separator. A
		/// single value sets both x and y while z keeps its default: over (1,1,1), "2" gives
		/// (2,2,1) and "2,3" gives (2,3,1). Split always returns at least one element, so an empty
		/// string reaches float.Parse and throws FormatException, and components past the third are
		/// ignored.
		/// </summary>
		protected Vector3 parseVector3Scale(string valueToParse, Vector3 defaultValues)
		{
			Vector3 scale = defaultValues;
			string[] valueToParseSplit = valueToParse.Split(new char[] {','});
			
			if (valueToParseSplit.Length > 0)
			{
				scale.x = float.Parse(valueToParseSplit[0], System.Globalization.CultureInfo.InvariantCulture);
				scale.y = float.Parse(valueToParseSplit[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if (valueToParseSplit.Length > 1)
			{
				scale.y = float.Parse(valueToParseSplit[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			if (valueToParseSplit.Length > 2)
			{
				scale.z = float.Parse(valueToParseSplit[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			return scale;
		}
		
		/// <summary>
		/// Same parsing as parseVector3Scale, except each component maps one to one: "5" over
		/// (0,0,0) gives (5,0,0), and missing components keep their defaults.
		/// </summary>
		protected Vector3 parseVector3(string valueToParse, Vector3 defaultValues)
		{
			Vector3 posiiton = defaultValues;
			string[] valueToParseSplit = valueToParse.Split(new char[] {','});
			
			if (valueToParseSplit.Length > 0)
			{
				posiiton.x = float.Parse(valueToParseSplit[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			if (valueToParseSplit.Length > 1)
			{
				posiiton.y = float.Parse(valueToParseSplit[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			if (valueToParseSplit.Length > 2)
			{
				posiiton.z = float.Parse(valueToParseSplit[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			return posiiton;
		}

		#endregion
		
		#region AGameObjectListStrategy implementation
		
		public override List<GameObject> GameObjects 
		{ 
			get 
			{ 
				return gameObjects;
			} 

			set 
			{ 
				gameObjects = value;
			} 
		}

		public override int StartingIndex 
		{ 
			get 
			{ 
				return startingIndex; 
			}
			set 
			{ 
				// Clamps to [0, Count - 1] against the list as it is now. The upper clamp runs
				// last, so an empty list would give -1, which is why every command returns before
				// reaching this when the list is empty.
				startingIndex = value;
				startingIndex = startingIndex < 0 ? 0 : startingIndex;
				startingIndex = startingIndex > GameObjects.Count - 1 ? GameObjects.Count - 1 : startingIndex;
			} 
		}

		public override int EndingIndex 
		{ 
			get 
			{ 
				return endingIndex; 
			}
			set 
			{ 
				// Clamps to [StartingIndex, Count - 1], so StartingIndex must be set first. With 5
				// objects and StartingIndex 2, a value of 1 becomes 2 and a value of 9 becomes 4.
				endingIndex = value;
				endingIndex = endingIndex < StartingIndex ? StartingIndex : endingIndex;
				endingIndex = endingIndex > GameObjects.Count - 1 ? GameObjects.Count - 1 : endingIndex;
			} 
		}

		/// <summary>
		/// Parameters: [0] active flag, true only for the exact lowercase "true"; [1] start index,
		/// default 0; [2] end index, default last; [3] optional child path looked up under each
		/// object. Index strings go through int.Parse, which throws on non-numeric text.
		/// </summary>
		public override IEnumerator SetActive( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}

			bool active = false;
			if (parameters.Length > 0)
			{
				active = (parameters[0] == "true");
			}
			
			StartingIndex = 0;
			if (parameters.Length > 1)
			{
				StartingIndex = int.Parse(parameters[1]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 2)
			{
				EndingIndex = int.Parse(parameters[2]);
			}

			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];

				if (gameObject != null)
				{
					// With a non-empty child path, only the found child is toggled and objects
					// lacking it are left alone. The object itself is not toggled in this branch.
					if (parameters.Length > 3 && parameters[3] != string.Empty)
					{
						Transform childTransform = gameObject.transform.Find(parameters[3]);
						if (childTransform != null)
						{
							childTransform.gameObject.SetActive(active);
						}
					}
					else
					{
						gameObject.SetActive(active);
					}
				}
			}

			yield return null;
		}

		/// <summary>
		/// Parameters: [0] alpha parsed with invariant culture, default 0; [1] start and [2] end
		/// index; [3] whether children get the alpha too, default true, and false for anything but
		/// "true".
		/// </summary>
		public override IEnumerator SetAlpha( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}

			float alpha = 0f;
			if (parameters.Length > 0)
			{
				alpha = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			StartingIndex = 0;
			if (parameters.Length > 1)
			{
				StartingIndex = int.Parse(parameters[1]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 2)
			{
				EndingIndex = int.Parse(parameters[2]);
			}
			
			bool setChildrenAlpha = true;
			if (parameters.Length > 3)
			{
				setChildrenAlpha = (parameters[3] == "true");
			}
			
			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					GameObjectUtilities.SetAlpha(gameObject, alpha, setChildrenAlpha);
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Parameters: [0] duration in seconds; [1] starting alpha, default 0; [2] ending alpha,
		/// default 1; [3] start and [4] end index; [5] include children, default true. So {"0.5"}
		/// fades every object from 0 to 1 over half a second.
		/// </summary>
		public override IEnumerator Fade(string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}

			float duration = 0f;
			if (parameters.Length > 0)
			{
				duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			float startingAlpha = 0f;
			if (parameters.Length > 1)
			{
				startingAlpha = float.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}

			float endingAlpha = 1f;
			if (parameters.Length > 2)
			{
				endingAlpha = float.Parse(parameters[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			StartingIndex = 0;
			if (parameters.Length > 3)
			{
				StartingIndex = int.Parse(parameters[3]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 4)
			{
				EndingIndex = int.Parse(parameters[4]);
			}
			
			bool fadeChildren = true;
			if (parameters.Length > 5)
			{
				fadeChildren = (parameters[5] == "true");
			}
			
			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					// One fade coroutine per object is started on this component; they run in
					// parallel and none is awaited individually.
					StartCoroutine(GameObjectUtilities.Fade(gameObject, duration, startingAlpha, endingAlpha, fadeChildren));
				}
			}

			// Waiting the duration once lets a caller that yields on Fade resume when the parallel
			// fades should be done. A zero duration means a zero-second wait.
			yield return new WaitForSeconds(duration);
		}

		/// <summary>
		/// Parameters: [0] scale as "x[,y[,z]]" over (1,1,1), so "0.5" gives (0.5,0.5,1); [1] start
		/// and [2] end index.
		/// </summary>
		public override IEnumerator SetLocalScale( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}
			
			Vector3 localScale = new Vector3(1f, 1f, 1f);
			if (parameters.Length > 0)
			{
				localScale = parseVector3Scale(parameters[0], localScale);
			}
			
			StartingIndex = 0;
			if (parameters.Length > 1)
			{
				StartingIndex = int.Parse(parameters[1]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 2)
			{
				EndingIndex = int.Parse(parameters[2]);
			}
			
			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					gameObject.transform.localScale = localScale;
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Parameters: [0] duration; [1] from scale, default (0,0,1); [2] to scale, default
		/// (1,1,1); [3] GoEaseType name, default BackOut; [4] start and [5] end index.
		/// </summary>
		public override IEnumerator TweenLocalScale( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}

			float duration = 0f;
			if (parameters.Length > 0)
			{
				duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			Vector3 fromScale = new Vector3(0f, 0f, 1f);
			if (parameters.Length > 1)
			{
				fromScale = parseVector3Scale(parameters[1], fromScale);
			}
			

			Vector3 toScale = new Vector3(1f, 1f, 1f);
			if (parameters.Length > 2)
			{
				toScale = parseVector3Scale(parameters[2], toScale);
			}

			string easeName = "BackOut";
			GoEaseType easeType = GoEaseType.BackOut;
			if (parameters.Length > 3)
			{
				easeName = parameters[3];
				try
				{
					// Enum.Parse matches names case-sensitively. An unknown name is logged and the
					// BackOut default is kept rather than failing the command.
					easeType = (GoEaseType)Enum.Parse(typeof(GoEaseType), easeName);
				}
				catch (ArgumentException)
				{
					PSLog.Log("TweenLocalScale - easeType: [" + easeName + "] Not Defined in GoEaseType");
				}
			}

			StartingIndex = 0;
			if (parameters.Length > 4)
			{
				StartingIndex = int.Parse(parameters[4]);
			}

			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 5)
			{
				EndingIndex = int.Parse(parameters[5]);
			}

			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					// As in Fade, tweens run in parallel, one per object, and the method waits the
					// duration once afterwards.
					StartCoroutine(GameObjectUtilities.TweenLocalScale(gameObject, duration, fromScale, toScale, easeType));
				}
			}
			
			yield return new WaitForSeconds(duration);
		}

		/// <summary>
		/// Parameters: [0] position "x[,y[,z]]" over (0,0,0), each component taken separately; [1]
		/// start and [2] end index.
		/// </summary>
		public override IEnumerator SetLocalPosition( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}
			
			Vector3 position = new Vector3(0f, 0f, 0f);
			if (parameters.Length > 0)
			{
				position = parseVector3(parameters[0], position);
			}
			
			StartingIndex = 0;
			if (parameters.Length > 1)
			{
				StartingIndex = int.Parse(parameters[1]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 2)
			{
				EndingIndex = int.Parse(parameters[2]);
			}
			
			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					gameObject.transform.localPosition = position;
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Parameters mirror TweenLocalScale, with positions parsed component by component: [0]
		/// duration; [1] from and [2] to, both default (0,0,0); [3] ease name, default Linear; [4]
		/// start and [5] end index.
		/// </summary>
		public override IEnumerator TweenLocalPosition( string[] parameters)
		{
			if (GameObjects.Count == 0)
			{
				yield break;
			}
			
			float duration = 0f;
			if (parameters.Length > 0)
			{
				duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			Vector3 fromPosition = new Vector3(0f, 0f, 0f);
			if (parameters.Length > 1)
			{
				fromPosition = parseVector3(parameters[1], fromPosition);
			}
			
			Vector3 toPosition = new Vector3(0f, 0f, 0f);
			if (parameters.Length > 2)
			{
				toPosition = parseVector3(parameters[2], toPosition);
			}
			
			string easeName = "Linear";
			GoEaseType easeType = GoEaseType.Linear;
			if (parameters.Length > 3)
			{
				easeName = parameters[3];
				try
				{
					// An ease name not in GoEaseType is logged and Linear is kept.
					easeType = (GoEaseType)Enum.Parse(typeof(GoEaseType), easeName);
				}
				catch (ArgumentException)
				{
					PSLog.Log("TweenLocalPosition - easeType: [" + easeName + "] Not Defined in GoEaseType");
				}
			}
			
			StartingIndex = 0;
			if (parameters.Length > 4)
			{
				StartingIndex = int.Parse(parameters[4]);
			}
			
			EndingIndex = GameObjects.Count - 1;
			if (parameters.Length > 5)
			{
				EndingIndex = int.Parse(parameters[5]);
			}
			
			for (int i = StartingIndex; i <= EndingIndex; i++)
			{
				GameObject gameObject = GameObjects[i];
				
				if (gameObject != null)
				{
					StartCoroutine(GameObjectUtilities.TweenLocalPosition(gameObject, duration, fromPosition, toPosition, easeType));
				}
			}
			
			yield return new WaitForSeconds(duration);
		}

		#endregion
	}
}
