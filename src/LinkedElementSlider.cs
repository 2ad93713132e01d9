/*
 * Shows a long list of SliderElementModel items along one scrolling axis while creating only a few
 * more views than fit on screen. Initialize stores the template and models, instantiates
 * numVisible + 3 views in a row or column, binds the first models to all but three of them, and
 * sets the slider's scroll bounds. Each frame, Update turns the scroll offset into a count of
 * steps moved. For each step it takes an idle view, moves it past the front or back edge and binds
 * it to the next model, while a flag pass frees views that have left the window. A separate
 * selection list records the chosen models, one or many according to MultipleSelect.
 */
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.MyVegas.Mobile.Meta.Social.Views;
using DorveRo.Social;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every layout and update branch checks verticalEnabled before horizontalEnabled, so vertical wins
/// when both are set. With neither set, no view is placed or recycled.
/// </summary>
public class LinkedElementSlider : Slider
{
    /// <summary>
    /// Models owned by the slider; setSliderElementModel copies the entries in, so later edits to
    /// the caller's list have no effect until it is set again.
    /// </summary>
    private List<SliderElementModel> sliderElementModels;
    /// <summary>
    /// Pool of instantiated views in creation order. Association binds all but the last three,
    /// which start idle as spares for recycling.
    /// </summary>
    private List<SliderElementView> sliderElementViews;
    public GameObject sliderElementViewTemplate;
    public SliderElementView firstVisibleView;
    public SliderElementView lastVisibleView;
    /// <summary>
    /// The numVisible passed at setup. It decides whether scrolling is enabled and how deep the
    /// window tested by the flag passes reaches.
    /// </summary>
    private int currentMaxVisibleViews;
    /// <summary>
    /// Number of views bound by associateModelsToViews, which is the smaller of pool size minus
    /// three and the model count. Forward recycling adds it to the step count to find the next
    /// model index.
    /// </summary>
    private int currentActiveViews;
    /// <summary>
    /// Steps already scrolled, as last matched to the offset. The update loops move it by one per
    /// recycled view until it equals the offset's ratio.
    /// </summary>
    private int currentElementsMoved;
    /// <summary>
    /// Index of the model last bound during horizontal recycling. Only updateHoriz writes it, so it
    /// stays 0 in vertical mode.
    /// </summary>
    private int currentModel;
    /// <summary>
    /// Chosen models in selection order, without duplicates; in single-select mode it holds at most
    /// one.
    /// </summary>
    private List<SliderElementModel> selectedModels;

    protected override void Awake()
    {
        base.Awake();

        // The lists are created here, so every other public method must run after Awake or it will
        // find them null.
        this.sliderElementModels = new List<SliderElementModel>();
        this.sliderElementViews = new List<SliderElementView>();
        this.selectedModels = new List<SliderElementModel>();
    }

    /// <summary>
    /// Order matters: views can only be instantiated once the template is set, and
    /// associateModelsToViews treats all but the last three pooled views as the visible set. With
    /// the default numVisible of 5, eight views are created and five are bound.
    /// </summary>
    public void Initialize(GameObject viewTemplate, List<SliderElementModel> models, GameObject listParent, int numVisible = 5)
    {
        this.setSliderElementViewTemplate(viewTemplate);
        this.setSliderElementModel(models);
        this.setVisibleSliderElementView(numVisible, listParent);
        this.associateModelsToViews();
    }

    /// <summary>
    /// Appends without rebinding views. Bounds and slideability are only recomputed in
    /// associateModelsToViews, although the update loops read the live model count.
    /// </summary>
    public void addSliderElementModel(SliderElementModel model) 
    {
        this.sliderElementModels.Add(model);
    }

    public void addSliderElementModel(List<SliderElementModel> model)
    {
        this.sliderElementModels.AddRange(model);
    }

    public void setSliderElementModel(List<SliderElementModel> model)
    {
        this.sliderElementModels.Clear();
        this.sliderElementModels.AddRange(model);
    }

	/// <summary>
	/// A GameObject without a SliderElementView component is ignored and the previous template
	/// stays. If none was set before, setVisibleSliderElementView then builds nothing.
	/// </summary>
	public void setSliderElementViewTemplate(GameObject goView)
    {
        if (goView.GetComponent<SliderElementView>() != null)
        {
            this.sliderElementViewTemplate = goView;
        }
	}
	
    public FacebookFriendSliderModel GetSelectedFriendModel() {
        if (this.selectedModels != null) {
             // Returns the first entry of the selected list, independent of the scroll position.
             if (this.selectedModels.Count == 0) {
                PSLog.LogWarning("Can't return selected friend model, as we have no selected models!");
                return null;
            }
            // Because this is an explicit cast, a first entry of another SliderElementModel type
            // throws InvalidCastException instead of yielding null. The null check only catches a
            // null entry.
            FacebookFriendSliderModel sliderModel = (FacebookFriendSliderModel)this.SelectedModels[0];
            if (sliderModel != null) {
                return sliderModel;   
            }
        }

        return null;
    }

    public FacebookUserInfo GetSelectedFriendInfo() {
        FacebookFriendSliderModel model = GetSelectedFriendModel();
        if (model == null) {
            return null;
        }
        // The as cast yields null when fbUser is not a FacebookUserInfo.
        return model.fbUser as FacebookUserInfo;
    }

    public ProfilePicController GetSelectedPicController() {
        // currentModel indexes the models here; the pooled view showing that model is returned, and
        // the cast assumes the template is a ChooseFriendsHorizCell.
        if (currentModel < 0 || currentModel >= this.sliderElementModels.Count) {
            return null;
        }
        // Matches by model reference among bound views only, so null comes back once that model's
        // view has been recycled away. Since currentModel is written only by updateHoriz, in
        // vertical mode this looks for the first model.
        foreach (SliderElementView view in this.sliderElementViews) {
            if (view.isUsed && view.model == this.sliderElementModels[currentModel]) {
                ChooseFriendsHorizCell cell = ((ChooseFriendsHorizCell)view);
                return cell.profilePicController;
            }
        }
        return null;
    }

    /// <summary>
    /// Appends value + 3 copies of the template to the pool and lays them out from the parent's
    /// origin. Each copy sits two element sizes plus distanceBetween from the previous one, the
    /// same two-size step the update and bounds math use. Example, horizontal with
    /// getElementSize().x = 50 and distanceBetween 0: x = 50, 150, 250, and so on; vertical runs
    /// downward, y = -50, -150, and so on. A second call adds to the pool rather than replacing it.
    /// </summary>
    public void setVisibleSliderElementView(int value, GameObject listParent, int distanceBetween = 0)
    {
		if (this.sliderElementViewTemplate == null) {
			return;
		}

        int curVertPos = 0;
        int curHorizPos = 0;
        currentMaxVisibleViews = value;
        for (int i = 0; i < value + 3; i++)
        {
            GameObject goView = (GameObject)Instantiate(this.sliderElementViewTemplate);
            if (goView != null)
            {
                if (this.verticalEnabled == true)
                {
                    this.sliderElementViews.Add(goView.GetComponent<SliderElementView>());
                    goView.transform.parent = listParent.transform;
                    // The position advances one element size before placing and one size plus
                    // distanceBetween after, so the first view sits one size from the origin
                    // rather than at it.
                    curVertPos -= (int)this.sliderElementViews.Last().getElementSize().y;

                    goView.transform.localPosition = new Vector3(0, curVertPos);
                    goView.transform.localScale = Vector3.one;
                    curVertPos -= (int)this.sliderElementViews.Last().getElementSize().y + distanceBetween;
                }
                else if (this.horizontalEnabled == true)
                {
                    this.sliderElementViews.Add(goView.GetComponent<SliderElementView>());
                    goView.transform.parent = listParent.transform;
                    curHorizPos += (int)this.sliderElementViews.Last().getElementSize().x;

                    goView.transform.localPosition = new Vector3(curHorizPos, 0);
                    goView.transform.localScale = Vector3.one;
                    curHorizPos += (int)this.sliderElementViews.Last().getElementSize().x + distanceBetween;
                }
            }
        }
    }

    /// <summary>
    /// Rebinds from scratch: every pooled view is hidden and marked unused, then views 0..n-1 get
    /// models 0..n-1, where n is the smaller of pool size minus three and the model count.
    /// </summary>
    public void associateModelsToViews()
    {
        int curNumberViews = this.sliderElementViews.Count;
        this.currentActiveViews = 0;

        for (int i = 0; i < curNumberViews; i++)
        {
            this.sliderElementViews[i].isUsed = false;
            this.sliderElementViews[i].gameObject.SetActive(false);
        }

        // The last three views are left idle so the update loops have spares to move to an edge.
        curNumberViews -= 3;
        for (int i = 0; i < curNumberViews; i++)
        {
            if (this.sliderElementModels.Count > i)
            {
                this.currentActiveViews = i+ 1;
                this.sliderElementViews[i].isUsed = true;
                this.sliderElementViews[i].gameObject.SetActive(true);
                this.sliderElementViews[i].Initialize(this.sliderElementModels[i], this);
            }
        }

        this.ResetUIPosToStart();

        // Example: numVisible 5 gives five bound slots; with 4 models, currentActiveViews is 4,
        // below 5, so scrolling is turned off.
        if (this.currentActiveViews >= this.currentMaxVisibleViews)
        {
            this.SetSlideable(true);

            if (this.verticalEnabled == true)
            {
                // The scroll limit is (models - (bound slots - 2)) steps of two sizes, minus one
                // size. Example: size.y 50, 5 bound slots, 10 models gives 100 * (10 - 3) - 50 =
                // 650.
                this.SetUIBounds(0, 0, 0, (sliderElementViews[0].getElementSize().y * 2 * (sliderElementModels.Count - (curNumberViews-2))) - sliderElementViews[0].getElementSize().y);
            }
            else if (this.horizontalEnabled == true)
            {
                // Horizontal passes the limit as the third bound and subtracts two sizes instead
                // of one. With size.x 50, 5 slots and 10 models, that gives 100 * 7 - 100 = 600.
                this.SetUIBounds(0, 0, (sliderElementViews[0].getElementSize().x * 2 * (sliderElementModels.Count - (curNumberViews-2))) - (sliderElementViews[0].getElementSize().x*2), 0);		
            }
        }
        else
        {
            this.SetSlideable(false);
        }
    }

    protected override void  Update()
    {
        base.Update();

        Vector3 curPosition = this.GetUIPos();

        if (this.verticalEnabled == true)
        {
            updateVert(curPosition);
        }
        else if (this.horizontalEnabled == true)
        {
            updateHoriz(curPosition);
        }
	}

    private void updateVert(Vector3 currentUiPosition)
    {
        if (this.sliderElementViews.Count > 0)
        {
            // Converts the offset into whole steps of two element sizes after a 25-unit shift, and
            // integer division truncates toward zero. Example: size.y 50 and y = 225 give (225 -
            // 25) / 100 = 2, while any y from -74 to 124 gives 0.
            int movedRatio = ((int)currentUiPosition.y - 25) / ((int)this.sliderElementViews[0].getElementSize().y * 2);

            // Each pass recycles one view and moves currentElementsMoved one step toward
            // movedRatio, so a jump of several steps in one frame is handled by several passes. A
            // ratio outside 0 to model count minus one stops the loop.
            while (movedRatio != this.currentElementsMoved && movedRatio >= 0 && movedRatio < this.sliderElementModels.Count)
            {
                this.firstVisibleView = null;
                this.lastVisibleView = null;

                SliderElementView unusedView = null;
                // Finds the topmost (highest y) and bottommost (lowest y) bound views; the idle
                // view picked is the last unused one in pool order.
                foreach (SliderElementView slider in this.sliderElementViews)
                {
                    if (slider.isUsed == true)
                    {
                        if (this.firstVisibleView == null || this.lastVisibleView == null)
                        {
                            this.firstVisibleView = slider;
                            this.lastVisibleView = slider;
                        }
                        else
                        {
                            if (slider.transform.localPosition.y > this.firstVisibleView.transform.localPosition.y)
                            {
                                this.firstVisibleView = slider;
                            }

                            if (slider.transform.localPosition.y < this.lastVisibleView.transform.localPosition.y)
                            {
                                this.lastVisibleView = slider;
                            }
                        }
                    }
                    else
                    {
                        unusedView = slider;
                    }
                }

                int newCurrentModel = 0;
                if (movedRatio > this.currentElementsMoved)
                {
                    // Scrolling forward: the idle view goes one step below the bottommost view and
                    // takes the model after the initially bound ones plus the steps moved.
                    // Example: 5 bound views and steps going 0 to 1 give model 5.
                    unusedView.transform.localPosition = new Vector3(this.firstVisibleView.transform.localPosition.x, this.lastVisibleView.transform.localPosition.y - (sliderElementViews[0].getElementSize().y * 2), this.firstVisibleView.transform.localPosition.z);
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);

                    this.currentElementsMoved++;

                    newCurrentModel = this.currentActiveViews + this.currentElementsMoved - 1;
                }
                else if (movedRatio < this.currentElementsMoved)
                {
                    // Scrolling back: the idle view goes one step above the topmost view and takes
                    // the model whose index equals the new step count, so steps going 1 to 0 give
                    // model 0.
                    unusedView.transform.localPosition = new Vector3(this.lastVisibleView.transform.localPosition.x, this.firstVisibleView.transform.localPosition.y + (sliderElementViews[0].getElementSize().y * 2), this.lastVisibleView.transform.localPosition.z);
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);

                    this.currentElementsMoved--;

                    newCurrentModel = this.currentElementsMoved;
                }

                // Runs before binding so views that left the window become idle for the next pass.
                // It may also flag the view just placed, but the block below sets that view's
                // state again either way.
                flagViewsUnusedVertical(currentUiPosition);

                // A forward step past the last model leaves the placed view hidden and idle.
                if (this.sliderElementModels.Count > newCurrentModel)
                {
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);
                    unusedView.Initialize(this.sliderElementModels[newCurrentModel], this);
                }
                else
                {
                    // out of bounds, so hide the view
                    unusedView.isUsed = false;
                    unusedView.gameObject.SetActive(false);
                }
            }
        }
    }

    private void updateHoriz(Vector3 currentUiPosition)
    {
        if (this.sliderElementViews.Count > 0)
        {
            // Horizontal content scrolls left into negative x, so the shifted offset is negated.
            // Example: size.x 50 and x = -225 give -(-225 + 25) / 100 = 2.
            int movedRatio = -((int)currentUiPosition.x + 25) / ((int)this.sliderElementViews[0].getElementSize().x * 2);

            while (movedRatio != this.currentElementsMoved && movedRatio >= 0 && movedRatio < this.sliderElementModels.Count)
            {
                this.firstVisibleView = null;
                this.lastVisibleView = null;

                SliderElementView unusedView = null;
                foreach (SliderElementView slider in this.sliderElementViews)
                {
                    if (slider.isUsed == true)
                    {
                        if (this.firstVisibleView == null || this.lastVisibleView == null)
                        {
                            this.firstVisibleView = slider;
                            this.lastVisibleView = slider;
                        }
                        else
                        {
                            // Here first means the leftmost view (smallest x) and last means the
                            // rightmost.
                            if (slider.transform.localPosition.x > this.lastVisibleView.transform.localPosition.x)
                            {
                                this.lastVisibleView = slider;
                            }

                            if (slider.transform.localPosition.x < this.firstVisibleView.transform.localPosition.x)
                            {
                                this.firstVisibleView = slider;
                            }
                        }
                    }
                    else
                    {
                        unusedView = slider;
                    }
                }

                if (movedRatio > this.currentElementsMoved)
                {
                    // A forward step places the idle view one step right of the rightmost view.
                    // The model index goes into the currentModel field, which
                    // GetSelectedPicController reads.
                    unusedView.transform.localPosition = new Vector3(this.lastVisibleView.transform.localPosition.x + (sliderElementViews[0].getElementSize().x * 2), this.firstVisibleView.transform.localPosition.y, this.firstVisibleView.transform.localPosition.z);
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);

                    this.currentElementsMoved++;

                    currentModel = this.currentActiveViews + this.currentElementsMoved - 1;
                }
                else if (movedRatio < this.currentElementsMoved)
                {
                    // A backward step places the idle view one step left of the leftmost view.
                    unusedView.transform.localPosition = new Vector3(this.firstVisibleView.transform.localPosition.x - (sliderElementViews[0].getElementSize().x * 2), this.lastVisibleView.transform.localPosition.y, this.lastVisibleView.transform.localPosition.z);
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);

                    this.currentElementsMoved--;

                    currentModel = this.currentElementsMoved;
                }

                flagViewsUnusedHorizontal(currentUiPosition);

                if (this.sliderElementModels.Count > currentModel)
                {
                    unusedView.isUsed = true;
                    unusedView.gameObject.SetActive(true);
                    unusedView.Initialize(this.sliderElementModels[currentModel], this);
                }
                else
                {
                    // out of bounds, so hide the view
                    unusedView.isUsed = false;
                    unusedView.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Frees views outside a window measured as depth below the origin, -localPosition.y. A view is
    /// freed when the offset has passed its depth plus boundVec.y, or when its depth plus two
    /// boundVec.y exceeds the offset plus currentMaxVisibleViews times two boundVec.y; used views
    /// inside are shown again. Example with boundVec.y 50, five visible and offset 0: depths 50 to
    /// 350 stay, while depth 450 goes because 500 &lt; 550.
    /// </summary>
    private void flagViewsUnusedVertical(Vector3 currentUiPosition)
    {
        foreach (SliderElementView slider in this.sliderElementViews)
        {
            if (currentUiPosition.y > -slider.transform.localPosition.y + slider.boundVec.y)
            {
                slider.isUsed = false;
                slider.gameObject.SetActive(false);
            }
            else if (((currentUiPosition.y + (slider.boundVec.y * 2) * currentMaxVisibleViews) < (-slider.transform.localPosition.y + (slider.boundVec.y * 2))))
            {
                slider.isUsed = false;
                slider.gameObject.SetActive(false);
            }
            else if (slider.isUsed == true)
            {
                slider.gameObject.SetActive(true);
            }

            if (slider.isUsed == true)
            {
                // we don't support negatives in the horizontal/vertical directions
                if (-slider.transform.localPosition.y < 0 )
                {
                    slider.isUsed = false;
                    slider.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Applies the same window test along x, with the offset negated because content moves left.
    /// Views at negative local x are freed as well.
    /// </summary>
    private void flagViewsUnusedHorizontal(Vector3 currentUiPosition)
    {
        foreach (SliderElementView slider in this.sliderElementViews)
        {
            if (-currentUiPosition.x > slider.transform.localPosition.x + slider.boundVec.x)
            {
                slider.isUsed = false;
                slider.gameObject.SetActive(false);
            }
            else if (((-currentUiPosition.x + (slider.boundVec.x * 2) * currentMaxVisibleViews) < (slider.transform.localPosition.x + (slider.boundVec.x * 2))))
            {
                slider.isUsed = false;
                slider.gameObject.SetActive(false);
            }
            else if (slider.isUsed == true)
            {
                slider.gameObject.SetActive(true);
            }

            if (slider.isUsed == true)
            {
                // we don't support negatives in the horizontal/vertical directions
                if (slider.transform.localPosition.x < 0)
                {
                    slider.isUsed = false;
                    slider.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Duplicates are ignored. In single-select mode, each previously selected model and any pooled
    /// view bound to it are cleared before the list is replaced. The new model only gets its
    /// isSelected flag; no view's setSelected is called here.
    /// </summary>
    public void addSelectedElement(SliderElementModel model)
    {
        if (this.selectedModels.Contains(model) == false)
        {
            if (this.MultipleSelect == true)
            {
                this.selectedModels.Add(model);
            }
            else
            {
                foreach (SliderElementModel selectModel in this.selectedModels)
                {
                    selectModel.isSelected = false;
                    foreach (SliderElementView viewModel in this.sliderElementViews)
                    {
                        if (viewModel.model == selectModel)
                        {
                            viewModel.setSelected(false);
                        }
                    }
                }

                this.selectedModels.Clear();
                this.selectedModels.Add(model);
            }

            model.isSelected = true;
        }
    }

    /// <summary>
    /// Does nothing for a model not in the list; because addSelectedElement blocks duplicates, one
    /// Remove clears the model fully.
    /// </summary>
    public void removeSelectedElement(SliderElementModel model)
    {
        if (this.selectedModels.Contains(model) == true)
        {
            this.selectedModels.Remove(model);
            model.isSelected = false;
            foreach (SliderElementView viewModel in this.sliderElementViews)
            {
                if (viewModel.model == model)
                {
                    viewModel.setSelected(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the same entry as GetSelectedFriendModel, but untyped and without logging when the
    /// list is empty.
    /// </summary>
    public SliderElementModel getFirstSelectedModel()
    {
        if (this.selectedModels.Count > 0)
        {
            return this.selectedModels[0];
        }

        return null;
    }

    /// <summary>
    /// Returns the internal list itself, so edits through it change the selection without updating
    /// isSelected or the views.
    /// </summary>
    public IList<SliderElementModel> SelectedModels
    {
        get { return this.selectedModels; }
    }

    /// <summary>
    /// Read by addSelectedElement on each call; switching it off does not trim an existing
    /// multi-selection.
    /// </summary>
    public bool MultipleSelect { get; set; }
}
