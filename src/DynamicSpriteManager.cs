/*
 * Loads textures through an injected download handler and turns them into tk2dSprite objects,
 * either one at a time or as parallel lists. The bundle paths start a coroutine that waits on the
 * handler. They then build sprites from the delivered textures, optionally naming, reparenting and
 * positioning each one, and hand the result to a caller callback. Each generated sprite collection
 * object is parented under the manager, and DestroySprite relies on that to remove it along with
 * the sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Singleton;

public class DynamicSpriteManager : Singleton<DynamicSpriteManager, DynamicSpriteManager>
{
	private Dorvero.IExternalDownloadHandler DownloadHandler;

	public static DynamicSpriteManager GetInstance()
	{
		return Instance;
	}

	/// <summary>
	/// Must run before any load call, since the coroutines call DownloadHandler directly.
	/// </summary>
	public void Init(Dorvero.IExternalDownloadHandler downloadHandler)
	{
		DownloadHandler = downloadHandler;
	}
	
	private IEnumerator coLoadTextureFromAssetBundle(string bundleName, string texturePath, System.Action<Texture2D> loadedCallback)
	{
		yield return DownloadHandler.downloadAsset<Texture2D>(texturePath, bundleName, (Texture2D texture) => { loadedCallback(texture); }, false);
	}

	private IEnumerator coLoadTexturesFromAssetBundle(string bundleName, List<string> texturePaths, System.Action<List<Texture2D>> loadedCallback)
	{
		yield return DownloadHandler.downloadAssets<Texture2D>(texturePaths, bundleName, (List<Texture2D> texture) => { loadedCallback(texture); }, false);
	}
	
	/// <summary>
	/// Returns at once; the callback runs later from the coroutine, once the handler delivers the
	/// textures.
	/// </summary>
	public void LoadTexturesFromAssetBundle(string bundleName, List<string> texturePaths, System.Action<List<Texture2D>> loadedCallback)
	{
		StartCoroutine(coLoadTexturesFromAssetBundle(bundleName, texturePaths, loadedCallback));
	}
	
	public void LoadTextureFromAssetBundle(string bundleName, string texturePath, System.Action<Texture2D> loadedCallback)
	{
		StartCoroutine(coLoadTextureFromAssetBundle(bundleName, texturePath, loadedCallback));
	}

	public tk2dSprite CreateSpriteFromTexture(Texture2D texture)
	{
		tk2dSprite sprite = null;

		if (texture != null)
		{
			// Uses the whole texture with the anchor at its middle: a 256x128 texture gives region
			// (0,0,256,128) and anchor (128,64).
			Rect sourceRect = new Rect(0, 0, texture.width, texture.height);
			Vector2 anchor = new Vector2(sourceRect.width * 0.5f, sourceRect.height * 0.5f);
			sprite = CreateSpriteFromTexture(texture, sourceRect, anchor);
		}

		return sprite;
	}

	public tk2dSprite CreateSpriteFromTexture(Texture2D texture, Rect region, Vector2 anchor)
	{
		tk2dSprite sprite = null;

		if (texture != null)
		{
			GameObject newGameObject = tk2dSprite.CreateFromTexture(texture, tk2dSpriteCollectionSize.ForTk2dCamera(), region, anchor);

			if (newGameObject != null)
			{
				sprite = newGameObject.GetComponent<tk2dSprite>();
                // Keeps the generated collection object under the manager rather than under the
                // sprite. It therefore does not move when the sprite is reparented, and
                // DestroySprite has to destroy it separately.
                sprite.Collection.transform.parent = transform;
			}
		}

		return sprite;
	}

	public tk2dSprite CreateSpriteFromTexture(string spriteName, Texture2D texture, Transform parent, Vector3 localPosition, System.Action<tk2dSprite> loadedCallback)
	{
		tk2dSprite sprite = null;

		if (texture != null)
		{
			sprite = CreateSpriteFromTexture(texture);

			if (sprite != null)
			{
				if (spriteName != null)
				{
					sprite.gameObject.name = spriteName;
				}

				// Without a parent, the name is still applied, but scale and localPosition stay as
				// created.
				if (parent != null)
				{
					sprite.transform.parent = parent;
					sprite.transform.localScale = Vector3.one;
					sprite.transform.localPosition = localPosition;
				}
			}
		}

		// Invoked even when the texture was null; in that case the callback receives null.
		if (loadedCallback != null)
		{
			loadedCallback(sprite);
		}

		return sprite;
	}

	public void CreateSpriteFromTextureInBundle(string bundleName, string spriteName, string texturePath, Transform parent, Vector3 localPosition, System.Action<tk2dSprite> loadedCallback)
	{
		LoadTextureFromAssetBundle(bundleName, texturePath, (Texture2D texture) =>
		{
			CreateSpriteFromTexture(spriteName, texture, parent, localPosition, loadedCallback);
		});
	}

	public void CreateSpritesFromTextures(List<string> spriteNames, List<Texture2D> textures, List<Transform> parents, List<Vector3> localPositions, System.Action<List<tk2dSprite>> loadedCallback)
	{
		List<tk2dSprite> sprites = null;

		if (textures != null)
		{
			sprites = new List<tk2dSprite>();

			// spriteNames, parents and localPositions are read at the same index, so each needs at
			// least textures.Count entries; localPositions is read only where parents[i] is set.
			for(int i = 0; i < textures.Count; i++)
			{
				if (textures[i] == null)
				{
					// The null placeholder keeps sprites[i] lined up with textures[i].
					sprites.Add(null);
					continue;
				}

				tk2dSprite sprite = CreateSpriteFromTexture(textures[i]);
				sprites.Add(sprite);

				if (sprite != null)
				{
					if (spriteNames[i] != null)
					{
						sprite.gameObject.name = spriteNames[i];
					}
					
					if (parents[i] != null)
					{
						sprite.transform.parent = parents[i];
						sprite.transform.localScale = Vector3.one;
						sprite.transform.localPosition = localPositions[i];
						// Unlike the single-sprite overload, this also resets rotation.
						sprite.transform.localEulerAngles = Vector3.zero;
					}
				}
			}
		}
		
		if (loadedCallback != null)
		{
			loadedCallback(sprites);
		}
	}
	
	public void CreateSpritesFromTexturesInBundle(string bundleName, List<string> spriteNames, List<string> texturePaths, List<Transform> parents, List<Vector3> localPositions, System.Action<List<tk2dSprite>> loadedCallback)
	{
		LoadTexturesFromAssetBundle(bundleName, texturePaths, (List<Texture2D> textures) =>
		{
			List<tk2dSprite> sprites = null;

			if (textures != null)
			{
				sprites = new List<tk2dSprite>();

				for(int i = 0; i < textures.Count; i++)
				{
					// A missing texture yields a null entry, either here or through
					// CreateSpriteFromTexture returning null, so sprites stays index-aligned with
					// texturePaths.
					if (texturePaths[i] != null && textures[i] == null)
					{
						sprites.Add(null);
						continue;
					}

					tk2dSprite sprite = CreateSpriteFromTexture(textures[i]);
					sprites.Add(sprite);

					if (sprite != null)
					{
						if (spriteNames[i] != null)
						{
							sprite.gameObject.name = spriteNames[i];
						}
						
						if (parents[i] != null)
						{
							sprite.transform.parent = parents[i];
							sprite.transform.localScale = Vector3.one;
							sprite.transform.localPosition = localPositions[i];
							sprite.transform.localEulerAngles = Vector3.zero;
						}
					}
				}
			}
			
			if (loadedCallback != null)
			{
				loadedCallback(sprites);
			}
		});
	}

	public static void DestroySprite(tk2dSprite sprite)
	{
		if (sprite != null)
		{
			if (sprite.Collection != null)
			{
                // The collection object was parented under the manager, not the sprite, so
                // destroying the sprite alone would leave it behind.
                Destroy(sprite.Collection.gameObject);
			}

            Destroy(sprite.gameObject);
		}
	}
}
