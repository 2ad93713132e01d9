/*
 * A plain data model (id and selected flag) and a MonoBehaviour view that holds one, reports its
 * size from boundVec, and tells an optional LinkedElementSlider to add or remove the model from
 * its selection.
 */
using UnityEngine;

/// <summary>
/// Slider Element Model Base 
/// </summary>
public class SliderElementModel
{
    // element id : unique key 
    public string id;

    // element is currently selected 
    public bool isSelected;

    public SliderElementModel() { }

    public SliderElementModel(string id)
    {
        this.id = id;
        this.isSelected = false;
    }
}

/// <summary>
/// Slider Element View Base 
/// </summary>
public class SliderElementView : MonoBehaviour
{
    public LinkedElementSlider slider;
    public bool isUsed;
    public SliderElementModel model;
    public Vector2 boundVec;

    public virtual bool Initialize(SliderElementModel model, LinkedElementSlider slider = null)
    {
        // A null slider argument keeps any slider already assigned instead of clearing it.
        if (slider != null)
        {
            this.slider = slider;
        }

        this.model = model;

        return true;
    }

    public Vector2 getElementSize()
    {
        return boundVec;
    }

    /// <summary>
    /// Reads the flag setSelected stored and tells the slider to add or remove this model; it does
    /// nothing without a slider.
    /// </summary>
    public virtual void processSelectedElement()
    {
        if (this.slider)
        {
            if (model.isSelected)
            {
                slider.addSelectedElement(model);
            }
            else
            {
                slider.removeSelectedElement(model);
            }
        }
    }

    public virtual void setSelected(bool isNowSelected)
    {
        this.model.isSelected = isNowSelected;
    }
}
