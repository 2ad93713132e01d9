/*
 * Runtime customisation of UI objects from serializable settings: each CustomUI settings class has
 * a matching controller component whose SetupController applies it to that controller's
 * GameObject, for example visibility, a flat colour or gradient, or a spawned prefab.
 * CustomUIObjectController is the entry point. It dispatches on the settings object's type name,
 * adds the matching controller and calls its SetupController with the stored bundle name and
 * default path. A settings object of any other type is treated as a container, and each of its
 * public fields is dispatched the same way, colour fields first. The prefab controller may load
 * its prefab from an asset bundle and reports the spawned object through a callback.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class CustomUIBase
{
  /// <summary>
  /// Returns this when its own type name matches, otherwise the value of a public field whose type
  /// name matches, or null when none match. With several matching fields the last one in GetFields
  /// order wins. Matching uses the simple type name only, so same-named types from different
  /// namespaces are not told apart.
  /// </summary>
  public virtual System.Object GetValueFromFieldOfType(string typeName)
  {
    if(this.GetType().Name == typeName)
    {
      return this;
    }
    FieldInfo[] fieldInfo = this.GetType().GetFields();
    System.Object ret = null;
    
		
    foreach (FieldInfo info in fieldInfo)
    {
      if (info.FieldType.Name == typeName)
      {
        ret = info.GetValue(this);
      }
    }
      
    return ret;
  }
}

public class CustomUIBaseController : MonoBehaviour
{
  /// <summary>
  /// The base does nothing; subclasses cast obj to their own settings type and apply it at once.
  /// </summary>
  public virtual void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
  {
  }
}

[Serializable]
public class CustomUIColor : CustomUIBase
{
  /// <summary>
  /// Decides whether the controller uses SetObjectGradientColor or SetObjectColor; the one-colour
  /// constructors set both colours equal, so either path shows the same colour.
  /// </summary>
  public Boolean Use2ColorGradient;
  public Color ObjectColor = Color.white;
  public Color ObjectColor2 = Color.white;

  public CustomUIColor( Color color1, Color color2 )
  {
    Use2ColorGradient = true;
    ObjectColor = color1;
    ObjectColor2 = color2;
  }

  public CustomUIColor( Color color )
  {
    Use2ColorGradient = false;
    ObjectColor = color;
    ObjectColor2 = color;
  }

  public CustomUIColor()
  {
    ObjectColor = Color.white;
    Use2ColorGradient = false;
    ObjectColor2 = Color.white;

  }

  /// <summary>
  /// Copy constructor: colours are value types, so the copy can be changed without touching the
  /// source.
  /// </summary>
  public CustomUIColor( CustomUIColor color )
  {
    Use2ColorGradient = color.Use2ColorGradient;
    ObjectColor = color.ObjectColor;
    ObjectColor2 = color.ObjectColor2;
  }

  /// <summary>
  /// Compares both colour pairs on r, g and b with a strict 0.02 bound; alpha is not compared.
  /// Example: r 0.50 against 0.515 differs by 0.015 and passes, while 0.50 against 0.53 differs by
  /// 0.03 and fails the whole test.
  /// </summary>
  public bool ColorsApproximatelyEqual( CustomUIColor otherColor )
  {
    float epsilon = 0.02f;
    Color deltaColor = ObjectColor - otherColor.ObjectColor;
    deltaColor.r = Mathf.Abs(deltaColor.r);
    deltaColor.g = Mathf.Abs(deltaColor.g);
    deltaColor.b = Mathf.Abs(deltaColor.b);
    Color deltaColor2 = ObjectColor2 - otherColor.ObjectColor2;
    deltaColor2.r = Mathf.Abs(deltaColor2.r);
    deltaColor2.g = Mathf.Abs(deltaColor2.g);
    deltaColor2.b = Mathf.Abs(deltaColor2.b);
    
    return deltaColor.r < epsilon && deltaColor.g < epsilon && deltaColor.b < epsilon && deltaColor2.r < epsilon && deltaColor2.g < epsilon && deltaColor2.b < epsilon;
  }

  /// <summary>
  /// Same test against a loose colour pair instead of another CustomUIColor.
  /// </summary>
  public bool ColorsApproximatelyEqual( Color otherColor1, Color otherColor2 )
  {
    float epsilon = 0.02f;
    Color deltaColor = ObjectColor - otherColor1;
    deltaColor.r = Mathf.Abs(deltaColor.r);
    deltaColor.g = Mathf.Abs(deltaColor.g);
    deltaColor.b = Mathf.Abs(deltaColor.b);
    Color deltaColor2 = ObjectColor2 - otherColor2;
    deltaColor2.r = Mathf.Abs(deltaColor2.r);
    deltaColor2.g = Mathf.Abs(deltaColor2.g);
    deltaColor2.b = Mathf.Abs(deltaColor2.b);

    return deltaColor.r < epsilon && deltaColor.g < epsilon && deltaColor.b < epsilon && deltaColor2.r < epsilon && deltaColor2.g < epsilon && deltaColor2.b < epsilon;
  }
}

public class CustomUIColorController : CustomUIBaseController
{
  private CustomUIColor uiColor;

  /// <summary>
  /// Stores the settings in uiColor, which SetObjectColor reads later, so this must run before
  /// either setter is called from outside.
  /// </summary>
  public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
  {
    uiColor = obj as CustomUIColor;
    if (uiColor.Use2ColorGradient)
    {
      SetObjectGradientColor( uiColor.ObjectColor, uiColor.ObjectColor2);
    }
    else
    {
      SetObjectColor( uiColor.ObjectColor );
    }
  }

	public virtual void SetObjectColor(Color newColor)
	{
		GradientController goGradient = gameObject.GetComponent<GradientController>();
		// The single-colour path is taken when there is no GradientController or the settings are
		// in gradient mode. An object with a GradientController in single-colour mode instead gets
		// a flat gradient, with the same colour at both ends, through SetObjectGradientColor.
		if(goGradient == null || uiColor.Use2ColorGradient)
		{
			if(gameObject.GetComponent<tk2dTextMesh>() != null)
			{ 
				tk2dTextMesh textMesh = gameObject.GetComponent<tk2dTextMesh>();
				textMesh.color = newColor;
				textMesh.Commit();
			}
			else if(gameObject.GetComponent<tk2dBaseSprite>() != null)
			{
				tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
				sprite.color = newColor;
			}
			else if(gameObject.GetComponent<ProgressBarController>() != null)
			{
				ProgressBarController progress = gameObject.GetComponent<ProgressBarController>();
				progress.SetMeterColor(newColor);
			}
			else if (gameObject.GetComponent<SpriteRenderer>() != null)
			{
					gameObject.GetComponent<SpriteRenderer>().color = newColor;
			}
			else
			{
				// Fallback: the object must carry a Renderer, whose own material instance takes
				// the colour.
				gameObject.GetComponent<Renderer>().material.color = newColor;
			}
		}
		else
		{
			SetObjectGradientColor(newColor, newColor);
		}
	}

	/// <summary>
	/// With a GradientController both colours run top to bottom. Otherwise text meshes and progress
	/// bars take both colours, a tk2d sprite takes only newColor1, and a SpriteRenderer gets
	/// newColor1 as the material's _Tint property rather than its color.
	/// </summary>
	public virtual void SetObjectGradientColor(Color newColor1, Color newColor2)
	{
		GradientController goGradient = gameObject.GetComponent<GradientController>();
		if (goGradient == null)
		{
			if (gameObject.GetComponent<tk2dTextMesh>() != null) 
			{ 
				tk2dTextMesh textMesh = gameObject.GetComponent<tk2dTextMesh>();
				textMesh.useGradient = true;
				textMesh.color = newColor1;
				textMesh.color2 = newColor2;
				textMesh.Commit();
			}
			else if(gameObject.GetComponent<tk2dBaseSprite>() != null)
			{
				tk2dBaseSprite sprite = gameObject.GetComponent<tk2dBaseSprite>();
				sprite.color = newColor1;
			}
			else if(gameObject.GetComponent<ProgressBarController>() != null)
			{
				ProgressBarController progress = gameObject.GetComponent<ProgressBarController>();
				progress.SetMeterColorGradient(newColor1, newColor2);
			}
			else if(gameObject.GetComponent<SpriteRenderer>() != null)
			{
				gameObject.GetComponent<Renderer>().material.SetColor("_Tint", newColor1);
			}
				else
				{
					// No known component: falls back to a flat colour. This does not loop back
					// here, because SetObjectColor finds no GradientController and stays on its
					// single-colour path.
					SetObjectColor(newColor1);
				}
		}
		else
		{
			goGradient.SetGradient(GradientController.Direction.TopToBottom, newColor1, newColor2);
		}
	}
}

[Serializable]
public class CustomUI : CustomUIBase
{
  public Boolean Show = true;

  public CustomUI()
  {
    Show = true;
  }

  public CustomUI( CustomUI ui )
  {
    Show = ui.Show;
  }
}

public class CustomUIController : CustomUIBaseController
{
  public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
  {
    // obj is treated as a CustomUI; Show false deactivates the object and true activates it.
    gameObject.SetActive( (obj as CustomUI).Show );
  }
}

[Serializable]
public class CustomUIGameObject : CustomUIBase
{
  public GameObject go;

  // Unity cannot deserialize (keep local or public variables) properly without no parameter constructor!!!!!!
  // It will keep the first entry's values for all other entries which happens to be the intended default values 90% of the time
  public CustomUIGameObject()
  {}

  public CustomUIGameObject( CustomUIGameObject gameObject )
  {
    go = gameObject.go;
  }
}

public class CustomUIGameObjectController : CustomUIBaseController
{
  private GameObject instantiatedGO;

  public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
  {
    CustomUIGameObject prefabHolder = obj as CustomUIGameObject;

    // Instantiation and parenting live in one action so the same steps run whether the prefab
    // comes from the settings or from the asset bundle.
    Action<GameObject> postLoadAction = (GameObject prefab) =>
    {
      instantiatedGO = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
      if(instantiatedGO != null)
      {
        instantiatedGO.transform.parent = gameObject.transform;
        instantiatedGO.transform.localScale = Vector3.one;
        instantiatedGO.transform.localPosition = new Vector3(0, 0, 0);
        instantiatedGO.AddComponent<UnpausableEffect>();
        // The instance takes this object's layer recursively, so cameras that draw this object
        // also draw the spawned hierarchy.
        CameraUtils.SetLayerRecursively(instantiatedGO, gameObject.layer);
      }
      // The callback also runs when the instance is null, and then receives null.
      if (completionCallback != null)
      {
        completionCallback(instantiatedGO);
      }
    };

    // A prefab held in the settings takes priority over defaultResourcePath; on the bundle path,
    // postLoadAction runs from the lookup's callback.
    if( prefabHolder != null && prefabHolder.go != null )
    {
      postLoadAction(prefabHolder.go);
    }
    else if( !string.IsNullOrEmpty(defaultResourcePath) )
    {
      AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, defaultResourcePath, (GameObject prefab) =>
        {
          postLoadAction(prefab);
        });
    } 
    else
    {
      // When neither source is available, only an error is logged and completionCallback is never
      // called.
      PSLog.LogError(this, "defaultResourcePath parameter was null or empty string!");
    }
  }

  /// <summary>
  /// Null until postLoadAction has run, which on the bundle path happens only when the lookup calls
  /// back.
  /// </summary>
  public GameObject GetInstantiatedGameObject()
  {
    return instantiatedGO;
  }
}

public class CustomUIObjectController : MonoBehaviour
{
  protected string bundleName;
  protected string defaultPath = string.Empty;

  /// <summary>
  /// Stores the bundle name and path for every nested controller, then dispatches the root with
  /// firstLevel true, the only call that lets the default case look inside fields.
  /// </summary>
  public void SetupController(CustomUIBase obj, string bundleName = "main", string defaultPath = "")
  {
    this.bundleName = bundleName;
    this.defaultPath = defaultPath;

    String typeName = obj.GetType().Name;
    SetupSubController(typeName, obj, true);
  }

  /// <summary>
  /// Each known type name adds a new controller component and hands fieldValue to it; no completion
  /// callback is passed on. Dispatching the same type twice adds a second controller of that type.
  /// </summary>
  protected void SetupSubController(String typeName, System.Object fieldValue, bool firstLevel = false)
  {
    switch (typeName)
    {
    case "CustomUI":
      CustomUIController customController = gameObject.AddComponent<CustomUIController>();
      CustomUI customBaseClass = fieldValue as CustomUI;
      customController.SetupController(customBaseClass, bundleName, defaultPath);
      break;
    case "CustomUIColor":
      CustomUIColorController customColorController = gameObject.AddComponent<CustomUIColorController>();
      CustomUIColor customColor = fieldValue as CustomUIColor;
      customColorController.SetupController(customColor, bundleName, defaultPath);
      break;
    case "CustomUIGameObject":
      CustomUIGameObjectController customGameController = gameObject.AddComponent<CustomUIGameObjectController>();
      CustomUIGameObject customGameObject = fieldValue as CustomUIGameObject;
      customGameController.SetupController(customGameObject, bundleName, defaultPath);
      break;
    case "CustomUISprite":
      CustomUISpriteController customSpriteController = gameObject.AddComponent<CustomUISpriteController>();
      CustomUISprite customSprite = fieldValue as CustomUISprite;
      customSpriteController.SetupController(customSprite, bundleName, defaultPath);
      break;
    case "CustomUIText":
      CustomUITextController customTextController = gameObject.AddComponent<CustomUITextController>();
      CustomUIText customText = fieldValue as CustomUIText;
      customTextController.SetupController(customText, bundleName, defaultPath);
      break;
    case "CustomUIPosition":
      CustomUIPositionController customTransformController = gameObject.AddComponent<CustomUIPositionController>();
      CustomUIPosition customTransform = fieldValue as CustomUIPosition;
      customTransformController.SetupController(customTransform, bundleName, defaultPath);
      break;
    case "CustomUIScale":
      CustomUIScaleController customScaleController = gameObject.AddComponent<CustomUIScaleController>();
      CustomUIScale customScale = fieldValue as CustomUIScale;
      customScaleController.SetupController(customScale, bundleName, defaultPath);
      break;
    case "CustomUIRotation":
      CustomUIRotationController customRotationController = gameObject.AddComponent<CustomUIRotationController>();
      CustomUIRotation customRotation = fieldValue as CustomUIRotation;
      customRotationController.SetupController(customRotation, bundleName, defaultPath);
      break;
    default:
      // Unknown type: only at the first level are its public fields dispatched, each with
      // firstLevel false, so an unknown type found inside them is skipped and nesting goes one
      // level deep.
      if( firstLevel )
      {
        Type type = fieldValue.GetType();
        FieldInfo[] fieldInfo = type.GetFields();

        // We need to do special logic for CustomUIColor
        // Things don't seem to order themselves and look correct on undo properly if the colors gameobject aren't setup first
        // Switching between things then shows undone properly constructed elements
        List<FieldInfo> fieldInfoList = new List<FieldInfo>(fieldInfo);
        // Moves fields of type CustomUIColor ahead of the rest; List.Sort is not stable, so the
        // relative order of the other fields is not preserved.
        fieldInfoList.Sort
        (
          delegate(FieldInfo lhs, FieldInfo rhs)
          {
            if (lhs.FieldType.Name == "CustomUIColor")
            {
              return -1;
            }
            
            if (rhs.FieldType.Name == "CustomUIColor")
            {
              return 1;
            }
            
            return 0;
          }
        );

        foreach (FieldInfo info in fieldInfoList)
        {
          String localTypeName = info.FieldType.Name;
          System.Object localFieldValue = info.GetValue(fieldValue);
          SetupSubController(localTypeName, localFieldValue);
        }
      }
      break;
    }
  }
}
