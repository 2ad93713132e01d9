namespace GameEngine2.Strategies
{
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;

  /// <summary>
  /// A progressive adapter strategy.
  /// </summary>
  public abstract class AProgressiveAdapterStrategy : AViewStrategy
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.AProgressiveAdapterStrategy"/> class.
    /// </summary>
    protected AProgressiveAdapterStrategy() 
      : base()
    {
    }

    /// <summary>
    /// Gets or sets the reel spin configuration data.
    /// </summary>
    /// <value>The reel spin configuration data.</value>
    public virtual ReelSpinConfiguration ReelSpinConfigurationData
    {
      // Plain auto-properties; concrete strategies fill these from their configuration.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the name of the progressive symbol layer.
    /// </summary>
    /// <value>The name of the progressive symbol layer.</value>
    public virtual string ProgressiveSymbolLayerName
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive symbol Z depth.
    /// </summary>
    /// <value>The progressive symbol Z depth.</value>
    public virtual float ProgressiveSymbolZDepth
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive symbol height.
    /// </summary>
    /// <value>The progressive symbol height.</value>
    public virtual float ProgressiveSymbolHeight
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive symbol width.
    /// </summary>
    /// <value>The progressive symbol width.</value>
    public virtual float ProgressiveSymbolWidth
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive symbol scale x.
    /// </summary>
    /// <value>The progressive symbol scale x.</value>
    public virtual float ProgressiveSymbolScaleX
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive symbol scale y.
    /// </summary>
    /// <value>The progressive symbol scale y.</value>
    public virtual float ProgressiveSymbolScaleY
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the reel spin progressive symbol odds.
    /// </summary>
    /// <value>The reel spin progressive symbol odds.</value>
    public virtual int ReelSpinProgressiveSymbolOdds
    {
      // Stored as an int; how it is read as odds is up to the concrete strategy.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the spin button strategy.
    /// </summary>
    /// <value>The spin button strategy.</value>
    public virtual ASpinButtonStrategy SpinButtonStrategy
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive spin button states.
    /// </summary>
    /// <value>The progressive spin button states.</value>
    public virtual List<ASpinButtonState> ProgressiveSpinButtonStates
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the progressive spin button states dictionary.
    /// </summary>
    /// <value>The progressive spin button states dictionary.</value>
    public virtual Dictionary<string, ASpinButtonState> ProgressiveSpinButtonStatesDictionary
    {
      // Progressive and non-progressive button states are kept in separate dictionaries keyed by
      // state name, so the spin button can switch sets when qualification changes.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the non progressive spin button states dictionary.
    /// </summary>
    /// <value>The non progressive spin button states dictionary.</value>
    public virtual Dictionary<string, ASpinButtonState> NonProgressiveSpinButtonStatesDictionary
    {
      // Left null until assigned, like the other auto-properties here.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the bet up button object.
    /// </summary>
    /// <value>The bet up button object.</value>
    public virtual GameObject BetUpButtonObject
    {
      get;
      set;
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public abstract IEnumerator Init();

    /// <summary>
    /// Loads the assets.
    /// </summary>
    /// <returns>The assets.</returns>
    public abstract IEnumerator LoadAssets();

    /// <summary>
    /// Waits the assets load.
    /// </summary>
    /// <returns>The assets load.</returns>
    public abstract IEnumerator WaitAssetsLoad();

    /// <summary>
    /// Shows the UI controls.
    /// </summary>
    /// <returns>The UI controls.</returns>
    public abstract IEnumerator ShowUIControls();

    /// <summary>
    /// Shows the container.
    /// </summary>
    /// <returns>The container.</returns>
    public abstract IEnumerator ShowContainer();

    /// <summary>
    /// Hides the container.
    /// </summary>
    /// <returns>The container.</returns>
    public abstract IEnumerator HideContainer();

    /// <summary>
    /// Creates the symbol.
    /// </summary>
    /// <returns>The symbol.</returns>
    /// <param name="slotSymbolObject">Slot symbol object.</param>
    public abstract GameObject CreateSymbol(GameObject slotSymbolObject);

    /// <summary>
    /// Gets the progressive active on game.
    /// </summary>
    /// <returns><c>true</c>, if progressive active on game was gotten, <c>false</c> otherwise.</returns>
    public abstract bool GetProgressiveActiveOnGame();

    /// <summary>
    /// Progressives the is qualified.
    /// </summary>
    /// <returns><c>true</c>, if is qualified was progressived, <c>false</c> otherwise.</returns>
    public abstract bool ProgressiveIsQualified();

    /// <summary>
    /// Shoulds the show symbol at index.
    /// </summary>
    /// <returns><c>true</c>, if show symbol at index was shoulded, <c>false</c> otherwise.</returns>
    /// <param name="reelIndex">Reel index.</param>
    /// <param name="rowIndex">Row index.</param>
    public abstract bool ShouldShowSymbolAtIndex(int reelIndex, int rowIndex);

    /// <summary>
    /// Shows the symbol effect.
    /// </summary>
    /// <param name="progressiveSymbolObject">Progressive symbol object.</param>
    /// <param name="reelIndex">Reel index.</param>
    public abstract void ShowSymbolEffect(GameObject progressiveSymbolObject, int reelIndex);

    /// <summary>
    /// Sets the spin started.
    /// </summary>
    /// <returns>The spin started.</returns>
    public abstract IEnumerator SetSpinStarted();

    /// <summary>
    /// Processes the spin end.
    /// </summary>
    /// <returns>The spin end.</returns>
    public abstract IEnumerator ProcessSpinEnd();

    /// <summary>
    /// Waits for progressive.
    /// </summary>
    /// <returns>The for progressive.</returns>
    public abstract IEnumerator WaitForProgressiveComplete();

    /// <summary>
    /// Progressives the was won on spin.
    /// </summary>
    /// <returns><c>true</c>, if was won on spin was progressived, <c>false</c> otherwise.</returns>
    public abstract bool ProgressiveWonOnSpin();

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public abstract void Clear();
  }
}
