/*
 * Base behaviour for menu cards. Awake looks up optional Top/Foreground, Top/Background, Bottom,
 * Reflection and Locks children, then puts the card in the unlocked state. SetLocked shows or
 * hides the locks object and tints whichever of those sprites exist grey or white.
 * LoadCardDataFromAssetBundle runs a coroutine that fetches a typed asset from a bundle, then
 * calls the caller's callback and raises MenuCardLoaded. OnDestroy marks the card destroyed, frees
 * its dynamic sprites and then calls the OnDestroyed hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuCardV2 : MonoBehaviour, IDestroyable
{
	public delegate void MenuCardLoadedHandler();

	/// <summary>
	/// The event starts with an empty handler, so it can be raised without a null check.
	/// </summary>
	public event MenuCardLoadedHandler MenuCardLoaded = delegate() { };
	
	//	Colors
	protected static Color COLOR_LOCKED = new Color(0.6f, 0.6f, 0.6f, 1.0f);
	protected static Color COLOR_UNLOCKED = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	//	Dynamic sprites
	protected List<tk2dSprite> spritesFromTextures = new List<tk2dSprite>();
	
	//	Images
	protected tk2dSprite foreground;
	protected tk2dSprite background;
	protected tk2dSlicedSprite bottomSprite;
	protected tk2dSlicedSprite reflection;
	protected Transform locks;
	
    //  Locked
 	protected bool locked = false;
 	
 	//	Destroyed
	private bool isDestroyed = false;
    /// <summary>
    /// Bundle and asset callbacks check this flag so they do no work on a card that has already
    /// been destroyed.
    /// </summary>
    public bool IsDestroyed()
    {
        return isDestroyed;
    }

	//	Monobehaviour LifeCycle

   	protected virtual void Awake()
    {
        Transform temp = gameObject.transform.FindChild("Top/Foreground");
        if(temp != null)
        {
        	foreground = temp.GetComponent<tk2dSprite>();
        }
        temp = gameObject.transform.FindChild("Top/Background");
        if(temp != null)
        {
        	background = temp.GetComponent<tk2dSprite>();
        }
        temp = gameObject.transform.FindChild("Bottom");
        if(temp != null)
        {
        	bottomSprite = temp.GetComponent<tk2dSlicedSprite>();
       	}
        temp = gameObject.transform.FindChild("Reflection");
        if(temp != null)
        {
        	reflection = temp.GetComponent<tk2dSlicedSprite>();
        }
        locks = gameObject.transform.FindChild("Locks");
        // This runs after the lookups so the tint reaches every sprite that was found, and each
        // card starts with locks hidden.
        SetLocked(false);
    }
    
    void OnDestroy()
    {
        // The flag is set before teardown, so any asset callback arriving later is skipped.
        isDestroyed = true;
        
        //	Destroy dynamic sprites
        DestroyDynamicSprites();
        
        OnDestroyed();
   }

	/// <summary>
	/// This is a subclass hook called after the dynamic sprites are destroyed.
	/// </summary>
	public virtual void OnDestroyed(){}

    protected virtual void DestroyDynamicSprites()
    {
    	// Subclasses may replace this list with the one returned by the sprite manager, hence the
    	// null check.
    	if (spritesFromTextures != null)
    	{
		    foreach (tk2dSprite s in spritesFromTextures)
		    {
		    	if (s != null)
		    	{
		    		DynamicSpriteManager.DestroySprite(s);
		    	}
		    }
		    // The list is cleared but kept, so a second call does nothing.
		    spritesFromTextures.Clear();
		}
    }

	//	LoadCardDataFromAssetBundle

    private IEnumerator coLoadCardDataFromAssetBundle<T>(string bundleName, string cardDataAssetPath, System.Action<T> loadedCallback) where T : UnityEngine.Object
    {
		// The callback passed to the asset fetch receives the loaded asset, which may be null if
		// the asset is missing.
		yield return AssetBundleManager.GetAssetFromBundle<T>(bundleName, cardDataAssetPath, delegate(T cardData) {
			// The callback runs only if its Target is a live IDestroyable. A delegate to a static
			// method has a null Target and is always skipped. MenuCardLoaded is raised only after
			// the callback has run.
			if(loadedCallback.Target is IDestroyable && !((IDestroyable)loadedCallback.Target).IsDestroyed())
			{
				loadedCallback(cardData);
				MenuCardLoaded();
			}
		});
    }
    
    //	Images
    
    public void SetImages(string foregroundSpriteName, string backgroundSpriteName)
    {
        SetImages(null, foregroundSpriteName, backgroundSpriteName);
    }

    public void SetImages(string spriteCollectionName, string foregroundSpriteName, string backgroundSpriteName)
    {
		// With no collection name, SetSprite looks the name up in each sprite's current
		// collection.
		if (spriteCollectionName != null)
		{
	        tk2dSpriteCollectionData spriteCollection = tk2dUtil.GetCollection(spriteCollectionName);
	        if (foreground != null)
	        {
				foreground.SetSprite(spriteCollection, foregroundSpriteName);
	        }
	        if(background != null)
	        {
				background.SetSprite(spriteCollection, backgroundSpriteName);
			}
		}
		else
		{
	        if (foreground != null)
	        {
				foreground.SetSprite(foregroundSpriteName);
	        }
	        if(background != null)
	        {
				background.SetSprite(backgroundSpriteName);
			}
		}
	}

	//	Load data from bundle.

    public void LoadCardDataFromAssetBundle<T>(string bundleName, string cardDataAssetPath, System.Action<T> loadedCallback) where T : UnityEngine.Object
    {
        // A destroyed card starts no coroutine, so the callback is never called.
        if(!IsDestroyed())
        {
        	StartCoroutine(coLoadCardDataFromAssetBundle<T>(bundleName, cardDataAssetPath, loadedCallback));
        }
    }
    
    //	Locked
   	public void SetLocked(bool locked)
    {
        // The flag is stored even when none of the visuals exist; IsLocked reports it.
        this.locked = locked;

        //  First attempt to turn on/off the locks game object.
        if (locks != null)
            locks.gameObject.SetActive(locked);

        //  Recolor the foreground and background sprites if they exist.
        //  A missing sprite isn't an error.
        if (locked)
        {
            // Each sprite is tinted only if it was found in Awake.
            if (foreground != null)
                foreground.color = COLOR_LOCKED;

            if (background != null)
                background.color = COLOR_LOCKED;
                
            if (bottomSprite != null)
                bottomSprite.color = COLOR_LOCKED;
                
            if (reflection != null)
                reflection.color = COLOR_LOCKED;
        }
        else
        {
            if (foreground != null)
                foreground.color = COLOR_UNLOCKED;

            if (background != null)
                background.color = COLOR_UNLOCKED;
                
            if (bottomSprite != null)
                bottomSprite.color = COLOR_UNLOCKED;
                
            if (reflection != null)
                reflection.color = COLOR_UNLOCKED;
        }
    }
    
    public bool IsLocked()
    {
        return locked;
    }
}
