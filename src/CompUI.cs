/*
 * Configurable UI tweaks, each a serializable settings object whose Apply(GameObject) writes one
 * property (colour, position, rotation, scale, visibility, sprite, text or a spawned child) onto a
 * target. Controller components group several of these settings. Awake calls Create, which adds
 * the component the settings need, and a later Apply call pushes every setting in Data onto the
 * controller's own GameObject. The effect controller also walks the spawned effect hierarchy to
 * swap icon sprites, start animations and mark particle systems.
 */
using UnityEngine;
using System;

/// <summary>
/// Each subclass holds one setting and writes it onto whatever GameObject it is given, keeping no
/// reference to the target between calls.
/// </summary>
public abstract class CompUIBase
{
  public abstract void Apply( GameObject go );
}

public class CompUIBaseController : MonoBehaviour
{
  /// <summary>
  /// Running Create here makes the components a subclass needs exist before any Apply; an override
  /// of Awake must call base to keep that.
  /// </summary>
  public virtual void Awake()
  {
    Create();
  }
    
  public virtual void Create() {}

  /// <summary>
  /// Nothing in this class calls Apply; the owner calls it once Data is filled in.
  /// </summary>
  public virtual void Apply()
  {
  }
}

[Serializable]
public class CompUIColor : CompUIBase
{
  public Color ObjectColor = Color.white;
  public Color ObjectColor2 = Color.white;

  public CompUIColor( Color color1, Color color2 )
  {
    ObjectColor = color1;
    ObjectColor2 = color2;
  }

  public CompUIColor( Color color )
  {
    ObjectColor = color;
    ObjectColor2 = color;
  }

  public CompUIColor()
  {
  }
  /// <summary>
  /// Choice order: a GradientController wins and gets a top-to-bottom gradient; otherwise the first
  /// text mesh, tk2d sprite or progress bar found is coloured, and of those only the text mesh and
  /// progress bar use ObjectColor2.
  /// </summary>
  public override void Apply( GameObject go )
  {
    GradientController goGradient = go.GetComponent<GradientController>();
    if(goGradient == null)
    {
      if(go.GetComponent<tk2dTextMesh>() != null)
      { 
        tk2dTextMesh textMesh = go.GetComponent<tk2dTextMesh>();
        textMesh.useGradient = true;
        textMesh.color = ObjectColor;
        textMesh.color2 = ObjectColor2;
        // Commit rebuilds the text mesh so the new colours show.
        textMesh.Commit();
      }
      else if(go.GetComponent<tk2dBaseSprite>() != null)
      {
        tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
        sprite.color = ObjectColor;
      }
      else if(go.GetComponent<ProgressBarController>() != null)
      {
        ProgressBarController progress = go.GetComponent<ProgressBarController>();
        progress.SetMeterColorGradient(ObjectColor, ObjectColor2);       
      }
      else  // can't apply gradient. No GradientController, TextMesh, Base Sprite or ProgressBarController
      {
        // Any other object must carry a Renderer; reading material gives it its own material
        // instance, so only this object changes colour.
        go.GetComponent<Renderer>().material.color = ObjectColor;
      }
    }
    else
    {
      goGradient.SetGradient(GradientController.Direction.TopToBottom, ObjectColor, ObjectColor2);
    }
  }
}

[Serializable]
public class CompUIGameObject : CompUIBase
{
  public GameObject Gameobject;
  [HideInInspector]
  public string DefaultResourcePath;
  [HideInInspector]
  public GameObject ReturnGameObject;

  /// <summary>
  /// Each call with a prefab set spawns a fresh instance and overwrites ReturnGameObject; with no
  /// prefab, an instance held from an earlier call is parented under go again.
  /// </summary>
  public override void Apply( GameObject go )
  {
    if( Gameobject != null )
    {
      ReturnGameObject = UnityEngine.Object.Instantiate(Gameobject, Vector3.zero, Quaternion.identity) as GameObject;
    }
    if( ReturnGameObject != null)
    {
      // Parenting first and then resetting local scale and position puts the instance at the
      // target's origin at unit scale.
      ReturnGameObject.transform.parent = go.transform;
      ReturnGameObject.transform.localScale = Vector3.one;
      ReturnGameObject.transform.localPosition = new Vector3(0, 0, 0);
      ReturnGameObject.AddComponent<UnpausableEffect>();
      // Matching go.layer makes cameras that draw the target draw the spawned hierarchy as well.
      CameraUtils.SetLayerRecursively(ReturnGameObject, go.layer);
    }
  }
}

[Serializable]
public class CompUIPosition : CompUIBase
{
  public Vector3 Position = Vector3.zero;

  public override void Apply( GameObject go )
  {
    go.transform.localPosition = Position;
  }
}

public class CompUIRotate : CompUIBase
{
	public Vector3 Rotation = Vector3.one;
	
	public override void Apply(GameObject go)
	{
		go.transform.localEulerAngles = Rotation;
	}
}

[Serializable]
public class CompUIScale : CompUIBase
{
  public Vector3 Scale = Vector3.one;

  public override void Apply( GameObject go )
  {
    go.transform.localScale = Scale;
  }
}

[Serializable]
public class CompUIShow : CompUIBase
{
  public bool Show = true;
  public override void Apply( GameObject go )
  {
    // Only hides: Show true leaves the active state as it is, so this never re-activates an
    // object.
    if (Show == false)
      go.SetActive( false );
  }
}

[Serializable]
public class CompUISprite : CompUIBase
{
  public Sprite Image;
  [HideInInspector]
  public string DefaultResourcePath;

  public override void Apply( GameObject go )
  {
    SpriteRenderer sRend = go.GetComponent<SpriteRenderer>();
    // The sprite is replaced only when Image is set; the target needs a SpriteRenderer, which the
    // background and effect code add beforehand.
    if ( Image != null )
    {
      sRend.sprite = Image;
    }
  }
}

[Serializable]
public class CompUIText : CompUIBase
{
  public string Text = string.Empty;

  public override void Apply( GameObject go )
  {
    tk2dTextMesh textMesh = go.GetComponent<tk2dTextMesh>();
    // Unity's object-to-bool check skips objects that have no tk2dTextMesh.
    if (textMesh)
      tk2dTextMeshUtils.SetText(textMesh, Text);
  }
}

[Serializable]
public class CompUIBackgroundData
{
  public CompUIShow BackgroundShow;
  public CompUIPosition BackgroundOffset;
  public CompUIScale BackgroundScale;
  public CompUISprite BackgroundSprite;
}

class CompUIBackgroundController : CompUIBaseController
{
  public CompUIBackgroundData Data;
    
  /// <summary>
  /// Adds the SpriteRenderer that BackgroundSprite.Apply writes to.
  /// </summary>
  public override void Create()
  {
    if(gameObject.GetComponent<SpriteRenderer>() == null)
    {
      gameObject.AddComponent<SpriteRenderer>();
    }
  }
    
  /// <summary>
  /// Visibility, offset and scale are applied before the sprite; all four Data entries must be set.
  /// </summary>
  public override void Apply()
  {
    Data.BackgroundShow.Apply(gameObject);
    Data.BackgroundOffset.Apply(gameObject);
    Data.BackgroundScale.Apply(gameObject);
    Data.BackgroundSprite.Apply(gameObject);
  }
}

[Serializable]
public class CompUIColorData
{
  public CompUIColor color;
}

class CompUIColorController : CompUIBaseController
{
  public CompUIColorData Data;
    
  public override void Create()
  {
  }
    
  public override void Apply()
  {
    Data.color.Apply(gameObject);
  }
}

[Serializable]
public class CompUIEffectData
{
  public CompUIGameObject effectRoot;
  public AudioClip effectSound;
  public float waitTime;
  [HideInInspector]
  public CompUISprite ReplaceSprite;

  public CompUIEffectData()
  {
  }

  /// <summary>
  /// Copies references, so the copy shares the same effectRoot and ReplaceSprite objects with the
  /// source, including any ReturnGameObject set by later Apply calls.
  /// </summary>
  public CompUIEffectData(CompUIEffectData data)
  {
    this.effectRoot = data.effectRoot;
    this.effectSound = data.effectSound;
    this.waitTime = data.waitTime;
    this.ReplaceSprite = data.ReplaceSprite;
  }
}

public class CompUIEffectController : CompUIBaseController
{
  public CompUIEffectData Data;
    
  public override void Create()
  {
  }
    
  /// <summary>
  /// Spawns the effect under this object, then walks the spawned hierarchy; when no instance exists
  /// nothing is walked.
  /// </summary>
  public override void Apply()
  {
    Data.effectRoot.Apply(gameObject);
    if(Data.effectRoot.ReturnGameObject != null)
    {
      iterateIconsRecursive( Data.effectRoot.ReturnGameObject );
    }
  }
    
  /// <summary>
  /// Adds a new AudioSource on every call and plays the clip once on it; does nothing without a
  /// clip.
  /// </summary>
  public void playSoundEffect()
  {
    if (Data.effectSound != null)
    {
      AudioSource audio = gameObject.AddComponent<AudioSource>();
      audio.playOnAwake = false;
      audio.PlayOneShot(Data.effectSound);
    }
  }
    
  /// <summary>
  /// Depth-first walk over go and all its descendants. At each node a direct child named Icon gets
  /// a SpriteRenderer if it lacks one and then receives ReplaceSprite; since every node is visited,
  /// Icon objects at any depth are reached. Nodes with an Animation start playing, and nodes with a
  /// ParticleSystem get one UnpausableEffect.
  /// </summary>
  public void iterateIconsRecursive(GameObject go)
  {
    GameObject iconGameobject = null;
    Transform iconTransform = go.transform.FindChild("Icon");
    if (iconTransform != null)
    {
      iconGameobject = iconTransform.gameObject;
    }
    if(iconGameobject != null)
    {
      if(iconGameobject.GetComponent<SpriteRenderer>() == null)
      {
        iconGameobject.AddComponent<SpriteRenderer>();
      }
      Data.ReplaceSprite.Apply(iconGameobject);
    }
    if(go.GetComponent<Animation>() != null)
    {
      Animation anim = go.GetComponent<Animation>();
      anim.Play();
    }
    if (go.GetComponent<ParticleSystem>() != null)
    {
      if (go.GetComponent<UnpausableEffect>() == null)
      {
        go.AddComponent<UnpausableEffect>();
      }
    }
    for (int i = 0; i < go.transform.childCount; i++)
    {
      iterateIconsRecursive(go.transform.GetChild(i).gameObject);
    }
  }
}

[Serializable]
public class CompUITextData
{
  public CompUIPosition Offset;
  public CompUIText Text;
}

class CompUITextController : CompUIBaseController
{
  public CompUITextData Data;
    
  /// <summary>
  /// Adds the text mesh that Text.Apply looks for, so the text is not silently skipped.
  /// </summary>
  public override void Create()
  {
    if(gameObject.GetComponent<tk2dTextMesh>() == null)
    {
      gameObject.AddComponent<tk2dTextMesh>();
    }
  }
    
  /// <summary>
  /// The offset is set before the text is written.
  /// </summary>
  public override void Apply()
  {
    Data.Offset.Apply(gameObject);
    Data.Text.Apply(gameObject);
  }
}
