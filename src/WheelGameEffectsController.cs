/*
 * Runs the wheel bonus effects. coCreateWedgeEffect copies a landed wedge and loads the
 * calculation window on first use, reusing it afterwards. It attaches WedgeEffectScript to the
 * copy, slides the window in and out, and adds the wedge's number to the total. Other entry points
 * set the total, fly the final number to screen center, and show hint text and glints.
 * ClearWheelEffects puts the flying wedge and window on layer 1 and jumps the total to its end.
 */
using UnityEngine;
using System.Collections;

public class WheelGameEffectsController : EffectsControllerBase
{
	protected tk2dTextMesh hintScript;
  protected float originalHintPosY;
  protected WheelCalculationWindowScript window;
  protected GameObject windowObj; 
  protected GameObject flyingWedge;
  protected GameObject textObj;
  /// <summary>
  /// Distance MovingRoot is lowered on creation and then raised back by coWindowAnimation.
  /// </summary>
  protected float windowMovingOffset = 450f;
  protected float windowMovingTime = 1.0f;
  protected float windowWaitingTime = 3.5f;
  protected const float CELEBRATION_AMOUNT_Z_OFFSET           = -10.0f;
  /// <summary>
  /// Only PlayTextAnimation stores its tween here, so ClearEffects can stop it; the window tweens
  /// use locals.
  /// </summary>
  protected GoTween move;
  protected Vector3 windowDefaultPos = Vector3.zero;

  protected IEnumerator coGlint(Vector3 offset)
  {
    GameObject light = null;
    yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
        "main", 
        "prefabs/wheelbonus/AmbientWheelIdleEffect", 
        (GameObject go) => {
          light = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(go, NinePointAnchor.Location.MiddleCenter, offset);
        },
        false);
    yield return new WaitForSeconds(1.1f);
    // Unity's null check: skips the destroy if the controller was destroyed during the 1.1 s wait.
    if(this != null)
    {
      Destroy(light);
    }
  }
  
	protected IEnumerator coTryCreateWindow(string path)
	{
    if(windowObj == null)
    {
      yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
          "main", 
          path, 
          (GameObject prefab) => {
            windowObj = Instantiate(prefab) as GameObject;
            window = windowObj.GetComponent<WheelCalculationWindowScript>();

            if(window.MovingRoot != null)
            {
              // Starts lowered by windowMovingOffset so the relative move up in coWindowAnimation
              // brings it back.
              window.MovingRoot.transform.Translate(Vector3.down * windowMovingOffset);           
            }

            AddObjToClearList(windowObj);
            // Recorded once, from the already lowered position.
            if(window != null && window.MovingRoot != null && windowDefaultPos == Vector3.zero)
            {
              windowDefaultPos = window.MovingRoot.transform.position;
            }
          },
          false);
    }
  }

  protected IEnumerator coWindowAnimation()
  {
    if (window != null && window.MovingRoot != null)
    {
      CameraUtils.SetLayerRecursively(window.MovingRoot, 8);
      // Relative moves: up 450 over 1 s with a bounce, hold 3.5 s, then down 450 over 0.5 s.
      GoTween move = window.MovingRoot.transform.positionTo(windowMovingTime, Vector3.up * windowMovingOffset, true);
      move.easeType = GoEaseType.BounceOut;
      yield return new WaitForSeconds(windowWaitingTime);

      // Checked again after the wait because the controller or window may have been destroyed
      // meanwhile.
      if(this != null && gameObject != null)
      {
        if(window != null && window.MovingRoot != null)
        {
          try
          {
            GoTween move1 = window.MovingRoot.transform.positionTo(windowMovingTime * 0.5f, Vector3.down * windowMovingOffset, true);
            move1.easeType = GoEaseType.BackIn;
          }
          catch
          {
          }
        }
      }
    }
  }
  
  protected IEnumerator coHideTotal()
  {
    if(this != null && gameObject != null && window != null && window.MovingRoot != null)
    {
      // Waits 4.5 s, then lowers the whole window transform rather than MovingRoot.
      yield return new WaitForSeconds(windowWaitingTime + 1.0f);
      
      if(this != null && gameObject != null && window != null && window.MovingRoot != null)
      {
        try
        {
          GoTween move1 = window.transform.positionTo(windowMovingTime * 0.5f, Vector3.down * windowMovingOffset, true);
          move1.easeType = GoEaseType.BackIn;
        }
        catch
        {
        }
      }
    }
  }

  public override void ClearEffects()
  {
    if (move != null)
    {
      move.destroy();
    }
    base.ClearEffects();
  }
  
  public void PlayGlintAnimation(Vector3 offset)
  {
    StartCoroutine(coGlint(offset));
  }
  
	public IEnumerator coCreateWedgeEffect(GameObject wedgeObj, string gameName = null, bool instant = false, bool shouldShowAnimation = true, bool shouldAdd = true)
	{
		// The sound plays even when wedgeObj is null.
		SoundManager.GetInstance().PlaySoundEffect(
			"main",
			SoundList.SFX_nyny_bonuswhee_slice_flyout);
    string prefabPath = "prefabs/wheelbonus/WheelCalculationWindow";
    if(wedgeObj != null)
    {
      flyingWedge = Instantiate(wedgeObj) as GameObject;
        // The copy sits 10 units toward the camera, on layer 1, while the window loads.
        flyingWedge.transform.position = wedgeObj.transform.position + Vector3.back * 10f;
        flyingWedge.transform.rotation = wedgeObj.transform.rotation;

        CameraUtils.SetLayerRecursively(flyingWedge, 1);
        
        // Waits for the window load so Init receives windowObj.
        yield return StartCoroutine(coTryCreateWindow(prefabPath));
        if(this != null && gameObject != null)
        {
          WedgeEffectScript wedgeScript = flyingWedge.AddComponent<WedgeEffectScript>();
          wedgeScript.Init(windowObj, wedgeObj, instant, shouldShowAnimation);          
          // With animation the window slides in and out; without it, coHideTotal only lowers it
          // later.
          if(shouldShowAnimation)
          {
            StartCoroutine(coWindowAnimation());
          }
          else
          {
            StartCoroutine(coHideTotal());
          }

          if(shouldAdd)
          {
            // Adds the number on the copy's text; non-numeric text adds nothing.
            StartCoroutine(window.coTryAddToTotal(flyingWedge));
          }
        }
    }
	}
  
  public IEnumerator coSetTextValue(int text)
  {
    // Replaces the total and keeps NumberText for PlayTextAnimation, which returns early until
    // this has run.
    StartCoroutine(window.coTryAddToTotal(text));
    textObj = window.NumberText.gameObject;
    yield return null;
  }
	
	public void PlayTextAnimation()
	{
    if (textObj == null)
    { 
      return;
    }
    CameraUtils.SetLayerRecursively(textObj, 15);
    AddObjToClearList(textObj);
    // Finishes the roll-up and moves TotalText under MovingRoot before measuring the number's
    // width.
    textObj.transform.localPosition = new Vector3(textObj.transform.localPosition.x, textObj.transform.localPosition.y, 325f);
    window.CutOffRollUp();
    window.ReAttachTotalText();

    float fontWidth = window.NumberText.GetEstimatedMeshBoundsForString(window.NumberText.text).size.x;
    // Centers the number horizontally: with screen center x 512 and a text width of 200, the
    // target x is 412.
    move = textObj.transform.positionTo(0.4f, new Vector3((ScreenUtils.ScreenCenterPosition.x - fontWidth/2.0f), ScreenUtils.ScreenCenterPosition.y, textObj.transform.localPosition.z));
    move.easeType = GoEaseType.Linear;
  }
  
  public IEnumerator coDisplayHintText(string s, bool goAway, int textSize, int offset = 0)
  {
    if (hintScript == null)
    {
      yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
          "main", 
          "prefabs/wheelbonus/HintText", 
          (GameObject prefab) => {
            GameObject hintObj = (GameObject)Instantiate(prefab);
            hintScript = hintObj.GetComponent<tk2dTextMesh>();
            tk2dTextMeshUtils.SetText(hintScript, s);
            hintScript.formatting = true;
            hintScript.wordWrapWidth = textSize;
            hintScript.Commit();
            GameObject ViewAnchor = ViewManager.GetInstance().GetDialogAnchor();
            // The first y is stored so later calls apply offset from it instead of stacking: y 100
            // with offset 20 gives 120 on every call.
            originalHintPosY = hintObj.transform.position.y;
            hintObj.transform.position = new Vector3(ViewAnchor.transform.position.x, hintObj.transform.position.y+offset, hintObj.transform.position.z);

            HintTextScript hintFunction = hintObj.GetComponent<HintTextScript>();
            if (hintFunction != null)
            {
                hintFunction.StartAnimation(goAway);
            }
            AddObjToClearList(hintObj);
          },
          false);
     } else
     {
      // Later calls reuse the first hint object, re-centered on the dialog anchor.
      GameObject hintText = hintScript.gameObject;
      tk2dTextMeshUtils.SetText(hintScript, s);
      hintScript.formatting = true;
      hintScript.wordWrapWidth = textSize;
      hintScript.Commit();
      GameObject ViewAnchor = ViewManager.GetInstance().GetDialogAnchor();
      hintText.transform.position = new Vector3(ViewAnchor.transform.position.x, originalHintPosY+offset, hintText.transform.position.z);
      HintTextScript newFunction = hintText.GetComponent<HintTextScript>();
      if (newFunction != null)
      {
          newFunction.StartAnimation(goAway);
      }     
    }    
  }

  public void SpawnPassedEffectOnPassedWedge(GameObject targetObject, GameObject effectPrefab)
  {
    GameObject newEffect = (GameObject)Instantiate(effectPrefab);
    // Placed under the subview at the target's pose, 10 units toward the camera; it is not put on
    // the clear list.
    newEffect.transform.parent = ScreenUtils.GetSubview();

    Vector3 offset = new Vector3(0.0f, 0.0f, - 10.0f);
    newEffect.transform.position = targetObject.transform.position + offset;
    newEffect.transform.rotation = targetObject.transform.rotation;
  }

  public void ClearWheelEffects()
  {
    if (hintScript != null)
    {
      Destroy(hintScript.gameObject);
      hintScript = null;
    }

    if (flyingWedge != null)
    {
      // Layer 1 plus HasBeenCleared keep the wedge from returning to layer 8 and skip its landing
      // burst.
      CameraUtils.SetLayerRecursively(flyingWedge.gameObject, 1);
      flyingWedge.GetComponent<WedgeEffectScript>().HasBeenCleared = true;
    }

    if (window != null && window.MovingRoot != null)
    {
      CameraUtils.SetLayerRecursively(window.MovingRoot, 1);
      // ShowTotal followed by CutOffRollUp starts the roll-up with the counter already at the
      // total, so the next Update shows the final number and stops.
      window.ShowTotal();
      window.CutOffRollUp();
    }
  }
}
