/*
 * Base state for the spin button: it stores configurable texts, colour, text positions and three
 * effect slots, and Execute applies them to the button component that the strategy holds, then
 * runs AddEffect. The three effect coroutines follow one pattern: compare this state's path with
 * the path the shared strategy records as built; on an empty or different path, destroy the named
 * child under the button object and clear the record; then build the new path if it is non-empty.
 * Init must run first, because every other member reaches the button through the stored strategy.
 * Subclasses override SetAmount, Spin, DecrementAmount and HandleButtonPress and usually call the
 * base first.
 */
using System;
using System.Collections;
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
  /// <summary>
  /// Base button state. It sets colour, texts, text positions and up to three effect objects, all
  /// parented under the shared button object. The strategy records which effect path is currently
  /// built, so states using the same path reuse it instead of rebuilding it.
  /// </summary>
  public class SpinButtonState : ASpinButtonState
  {
    /// <summary>
    /// Assigned only through Init or the property setter. Every other method dereferences it, so
    /// using a state before Init throws.
    /// </summary>
    protected ASpinButtonStrategy spinButtonStrategy;
    /// <summary>
    /// These references belong to this state instance, but the record of which path is built is on
    /// the shared strategy. A state that finds its path already recorded keeps whatever reference
    /// it already had, which is null if another state did the build.
    /// </summary>
    protected GameObject effectObject;
    protected GameObject persistentEffectObject;
    protected GameObject secondaryPersistentEffectObject;
    /// <summary>
    /// False by default, so Execute recomputes the amount through SetAmount.
    /// </summary>
    protected bool explicitSetAmount;
    protected string stateName = "spin";
    protected string spinText = string.Empty;
    protected string typeText = string.Empty;
    /// <summary>
    /// Local positions applied to the text objects at the end of Execute. Subclasses can redirect
    /// them by overriding the virtual SpinTextPosition and TypeTextPosition properties, as
    /// SpinButtonSkipState does.
    /// </summary>
    protected Vector3 spinTextPosition = new Vector3(-8f, 20f, -2f);
    protected Vector3 typeTextPosition = new Vector3(-8f, 86f, -2f);
    protected Color buttonColor = new Color(0.49411765f, 1f, 0.0f);
    /// <summary>
    /// These names are what the coroutines search for under the button object when removing an old
    /// effect. A state whose slot name differs from the one the existing child was given will not
    /// find and destroy that child.
    /// </summary>
    protected string effectObjectName = "EffectObject";
    protected string persistentEffectObjectName = "PersistentEffectObject";
    protected string secondaryPersistentEffectObjectName = "SecondaryPersistentEffectObject";
    /// <summary>
    /// An empty bundle name stops a build but still lets the clearing step run.
    /// </summary>
    protected string effectBundleName = "main";
    /// <summary>
    /// The empty default means a state with no configured effect removes any effect in that slot
    /// when it executes.
    /// </summary>
    protected string effectPathName = string.Empty;
    protected string persistentEffectBundleName = "main";
    /// <summary>
    /// Relative to the button object, which is passed as the parent to the build. The secondary
    /// effect defaults to the parent's origin.
    /// </summary>
    protected Vector3 persistentEffectLocalPosition = new Vector3(-10f, 4f, -15f);
    protected string persistentEffectPathName = string.Empty;
    protected string secondaryPersistentEffectBundleName = "main";
    protected Vector3 secondaryPersistentEffectLocalPosition = new Vector3(0.0f, 0.0f, 0.0f);
    protected string secondaryPersistentEffectPathName = string.Empty;

    /// <summary>
    /// Only stores the strategy. Subclasses call this before reading shared game data in their own
    /// Init.
    /// </summary>
    public override void Init(ASpinButtonStrategy spinButtonStrategy)
    {
      SpinButtonStrategy = spinButtonStrategy;
    }

    #region string constant ASpinButtonState implementations
    /// <summary>
    /// These overrides only read and write fields. No setter rebuilds anything, so a change shows
    /// at the next Execute or AddEffect.
    /// </summary>
    public override ASpinButtonStrategy SpinButtonStrategy
    {
      get
      {
        return spinButtonStrategy;
      }
      set
      {
        spinButtonStrategy = value;
      }
    }

    public override string StateName
    {
      get
      {
        return stateName;
      }
      set
      {
        stateName = value;
      }
    }

    public override string SpinText
    {
      get
      {
        return spinText;
      }
      set
      {
        spinText = value;
      }
    }

    public override string TypeText
    {
      get
      {
        return typeText;
      }
      set
      {
        typeText = value;
      }
    }

    public override Color ButtonColor
    {
      get
      {
        return buttonColor;
      }
      set
      {
        buttonColor = value;
      }
    }

    public override string EffectObjectName
    {
      get
      {
        return effectObjectName;
      }
      set
      {
        effectObjectName = value;
      }
    }

    public override string PersistentEffectObjectName
    {
      get
      {
        return persistentEffectObjectName;
      }
      set
      {
        persistentEffectObjectName = value;
      }
    }

    public override string SecondaryPersistentEffectObjectName
    {
      get
      {
        return secondaryPersistentEffectObjectName;
      }
      set
      {
        secondaryPersistentEffectObjectName = value;
      }
    }

    public override string EffectBundleName
    {
      get
      {
        return effectBundleName;
      }
      set
      {
        effectBundleName = value;
      }
    }

    public override string EffectPathName
    {
      get
      {
        return effectPathName;
      }
      set
      {
        effectPathName = value;
      }
    }

    public override string PersistentEffectBundleName
    {
      get
      {
        return persistentEffectBundleName;
      }
      set
      {
        persistentEffectBundleName = value;
      }
    }

    public override Vector3 PersistentEffectLocalPosition
    {
      get
      {
        return persistentEffectLocalPosition;
      }
      set
      {
        persistentEffectLocalPosition = value;
      }
    }

    public override string PersistentEffectPathName
    {
      get
      {
        return persistentEffectPathName;
      }
      set
      {
        persistentEffectPathName = value;
      }
    }

    public override string SecondaryPersistentEffectBundleName
    {
      get
      {
        return secondaryPersistentEffectBundleName;
      }
      set
      {
        secondaryPersistentEffectBundleName = value;
      }
    }

    public override Vector3 SecondaryPersistentEffectLocalPosition
    {
      get
      {
        return secondaryPersistentEffectLocalPosition;
      }
      set
      {
        secondaryPersistentEffectLocalPosition = value;
      }
    }

    public override string SecondaryPersistentEffectPathName
    {
      get
      {
        return secondaryPersistentEffectPathName;
      }
      set
      {
        secondaryPersistentEffectPathName = value;
      }
    }

    public override bool ExplicitSetAmount
    {
      get
      {
        return explicitSetAmount;
      }
      set
      {
        explicitSetAmount = value;
      }
    }

    public virtual Vector3 SpinTextPosition
    {
      get { return spinTextPosition; }
      set { spinTextPosition = value; }
    }

    public virtual Vector3 TypeTextPosition
    {
      get { return typeTextPosition; }
      set { typeTextPosition = value; }
    }
    #endregion

    /// <summary>
    /// AddEffect starts as a coroutine, so Execute returns before any effect build completes. The
    /// text positions are set without waiting for the effects.
    /// </summary>
    public override void Execute()
    {
      SpinButtonStrategy.SpinButtonComponent.SetDefaultColor(ButtonColor);
      SpinButtonStrategy.SpinButtonComponent.SetSpinText(SpinText);
      SpinButtonStrategy.SpinButtonComponent.SetTypeText(TypeText);

      // When ExplicitSetAmount is set, the amount is left for something else to write instead of
      // being recomputed here.
      if (!ExplicitSetAmount) SetAmount();
      StartCoroutine(AddEffect());

      SpinButtonStrategy.SpinButtonComponent.spinText.gameObject.transform.localPosition = SpinTextPosition;
      SpinButtonStrategy.SpinButtonComponent.typeText.gameObject.transform.localPosition = TypeTextPosition;
    }

    /// <summary>
    /// Enter and Exit do nothing in this base state.
    /// </summary>
    public override void Enter()
    {
    }

    public override void Exit()
    {
    }

    /// <summary>
    /// The base state writes no amount. Subclasses such as the spin, stop and free-spin states
    /// supply one.
    /// </summary>
    public override void SetAmount()
    {
    }

    public override IEnumerator AddEffect()
    {
      // The effects run in order, each one waiting for the previous effect's build to finish.
      yield return StartCoroutine(AddPressedEffect());
      yield return StartCoroutine(AddPersistentEffect());
      yield return StartCoroutine(AddSecondaryPersistentEffect());
      // Adds one more frame before the effect sequence counts as finished.
      yield return null;
    }

    protected IEnumerator AddPressedEffect()
    {
      // An empty path, or one that differs from the built one, removes the existing child object
      // and clears the record. States with no effect therefore clear any effect left by an earlier
      // state.
      if (EffectPathName == string.Empty || EffectPathName != SpinButtonStrategy.EffectPathName)
      {
        // Looks up the existing effect by its slot name under the shared button object.
        Transform effectTransform = SpinButtonStrategy.SpinButtonObject.transform.FindChild(EffectObjectName);
        GameObject oldEffectObject = null;
        if (effectTransform != null) oldEffectObject = effectTransform.gameObject;
        if (oldEffectObject != null)
          UnityEngine.Object.Destroy(oldEffectObject);
        SpinButtonStrategy.EffectPathName = string.Empty;
        effectObject = null;
      }
      // After the clearing step the record is empty, so this builds whenever the path is non-empty
      // and was not already recorded. Example: recorded "A" and this state's path "B": the old
      // child is destroyed, then "B" is built and recorded. A later state with "B" runs neither
      // block and keeps the existing object.
      if (EffectBundleName != string.Empty && EffectPathName != string.Empty &&
          EffectPathName != SpinButtonStrategy.EffectPathName)
      {
        // The pressed effect is built inactive. It acts only as a template that HandleButtonPress
        // clones.
        yield return GameObjectUtilities.BuildGameObject(EffectBundleName, EffectPathName, returnValue =>
        {
          if (!(returnValue != null))
            return;
          // The callback sets the name that later runs search for with FindChild.
          effectObject = returnValue;
          effectObject.gameObject.name = EffectObjectName;
          effectObject.SetActive(false);
        }, SpinButtonStrategy.SpinButtonObject, Vector3.zero, GameObjectUtilities.LAYER.Machine);
        // The path is recorded even if the build returned nothing. In that case effectObject stays
        // null and presses show no effect.
        SpinButtonStrategy.EffectPathName = EffectPathName;
      }
      yield return null;
    }

    protected IEnumerator AddPersistentEffect()
    {
      // Same clearing rule as the pressed effect, using the persistent slot's name and record.
      if (PersistentEffectPathName == string.Empty ||
          PersistentEffectPathName != SpinButtonStrategy.PersistentEffectPathName)
      {
        Transform effectTransform =
          SpinButtonStrategy.SpinButtonObject.transform.FindChild(persistentEffectObjectName);
        GameObject oldEffectObject = null;
        if (effectTransform != null) oldEffectObject = effectTransform.gameObject;
        if (oldEffectObject != null)
          UnityEngine.Object.Destroy(oldEffectObject);
        SpinButtonStrategy.PersistentEffectPathName = string.Empty;
        persistentEffectObject = null;
      }
      if (PersistentEffectBundleName != string.Empty && PersistentEffectPathName != string.Empty &&
          PersistentEffectPathName != SpinButtonStrategy.PersistentEffectPathName)
      {
        // The path is recorded before the build. This stops a second run during the wait from
        // starting a duplicate build.
        SpinButtonStrategy.PersistentEffectPathName = PersistentEffectPathName;
        // Unlike the pressed template, the persistent object is built active at
        // PersistentEffectLocalPosition, so it stays visible for as long as the state's path stays
        // recorded.
        yield return GameObjectUtilities.BuildGameObject(PersistentEffectBundleName, PersistentEffectPathName,
          returnValue =>
          {
            if (!(returnValue != null))
              return;
            persistentEffectObject = returnValue;
            persistentEffectObject.gameObject.name = PersistentEffectObjectName;
            persistentEffectObject.SetActive(true);
          }, SpinButtonStrategy.SpinButtonObject, PersistentEffectLocalPosition, GameObjectUtilities.LAYER.Machine);
        if (persistentEffectObject != null)
        {
          persistentEffectObject.name = PersistentEffectObjectName;
        }
        else
        {
          // A failed build clears the record, so the next run tries again.
          SpinButtonStrategy.PersistentEffectPathName = string.Empty;
        }
      }
      yield return null;
    }

    protected IEnumerator AddSecondaryPersistentEffect()
    {
      // Unlike the other two effects, this one is skipped entirely when the button object is
      // missing.
      if(SpinButtonStrategy.SpinButtonObject != null)
      {
        // Same clearing rule, applied to the secondary slot.
        if (SecondaryPersistentEffectPathName == string.Empty ||
            SecondaryPersistentEffectPathName != SpinButtonStrategy.SecondaryPersistentEffectPathName)
        {
          Transform effectTransform =
            SpinButtonStrategy.SpinButtonObject.transform.FindChild(secondaryPersistentEffectObjectName);
          GameObject oldEffectObject = null;
          if(effectTransform!=null)oldEffectObject = effectTransform.gameObject;
          if(oldEffectObject!=null)
            UnityEngine.Object.Destroy(oldEffectObject);

          SpinButtonStrategy.SecondaryPersistentEffectPathName = string.Empty;
          secondaryPersistentEffectObject = null;
        }
        if(SecondaryPersistentEffectBundleName != string.Empty && SecondaryPersistentEffectPathName != string.Empty
                                                               && SecondaryPersistentEffectPathName !=
                                                               SpinButtonStrategy.SecondaryPersistentEffectPathName)
        {
          // Recorded before the build for the same reason as the persistent effect, and cleared
          // again below if no object came back.
          SpinButtonStrategy.SecondaryPersistentEffectPathName = SecondaryPersistentEffectPathName;
          yield return GameObjectUtilities.BuildGameObject(SecondaryPersistentEffectBundleName,
            SecondaryPersistentEffectPathName, returnValue =>
            {
              if(returnValue != null)
              {
                secondaryPersistentEffectObject = returnValue;
                secondaryPersistentEffectObject.gameObject.name = SecondaryPersistentEffectObjectName;
                secondaryPersistentEffectObject.SetActive(true);
              }
            }, SpinButtonStrategy.SpinButtonObject, SecondaryPersistentEffectLocalPosition,
            GameObjectUtilities.LAYER.Machine);
          if(secondaryPersistentEffectObject != null)
          {
            secondaryPersistentEffectObject.name = SecondaryPersistentEffectObjectName;
          }
          else
          {
            SpinButtonStrategy.SecondaryPersistentEffectPathName = string.Empty;
          }
        }
      }
      yield return null;
	}

    /// <summary>
    /// This base state keeps no count, so there is nothing to decrement.
    /// </summary>
    public override void DecrementAmount()
    {
    }

    /// <summary>
    /// Subclasses call this first, so the press effect appears before they change state, restore
    /// the button or dispatch events.
    /// </summary>
    public override void HandleButtonPress()
    {
      // No template was built, so a press shows no effect.
      if (effectObject == null)
        return;
      effectObject.SetActive(true);
      // The template is activated only long enough to clone it, so the copy starts active and the
      // template stays hidden.
      GameObject effectInstance = UnityEngine.Object.Instantiate(effectObject);
      effectInstance.name = "EffectInstance";
      // Assigning transform.parent keeps the clone's world position, so the template's local
      // position is copied afterwards to place the clone exactly over the template.
      effectInstance.transform.parent = effectObject.transform.parent;
      effectInstance.transform.localPosition = effectObject.transform.localPosition;
      effectObject.SetActive(false);
    }

    /// <summary>
    /// This base state sends no spin event. Only subclasses such as the free-spin state act here.
    /// </summary>
    public override void Spin()
    {
    }

    public override void SetChangeGameStateEventData(string[] parameters)
    {
      // Throws if parameters is null. An empty array keeps the current value.
      if (parameters.Length <= 0)
        return;
      // Only the first entry is used. ChangeGameStateEventData is virtual, so in
      // SpinButtonSkipState and SpinButtonSpinState this writes their own field.
      ChangeGameStateEventData = parameters[0];
    }
  }
}
