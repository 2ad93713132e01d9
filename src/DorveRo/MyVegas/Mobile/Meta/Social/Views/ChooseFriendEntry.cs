/*
 * Shows one selectable slider row whose label is the model's id and whose frame turns blue while
 * selected and white otherwise. Pressing the row's ScalingButton flips the model's selection and
 * reports it through processSelectedElement.
 */
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    class ChooseFriendEntry : SliderElementView
    {
        public tk2dTextMesh text;
        public tk2dSlicedSprite frame;
        private bool isInitilized = false;
        
        /// <summary>
        /// Initialize can run more than once on the same row; the flag lets the button handler be
        /// added only the first time, so one press never fires it twice.
        /// </summary>
        public override bool Initialize(SliderElementModel model, LinkedElementSlider slider = null)
        {
            if (!isInitilized )
            {
                oneTimeInitilization();
            }
            base.Initialize(model, slider);

            setSelected(model.isSelected);

            if (text != null)
            {
                text.text = model.id;
                text.Commit();
            }

            return true;
        }

        virtual public void oneTimeInitilization()
        {
            ScalingButton button = this.gameObject.transform.GetComponent<ScalingButton>();
            if (button != null)
            {
                button.ButtonPressedEvent += OnSelectButtonPressed;
            }
            isInitilized = true;
        }

        private void OnSelectButtonPressed(BaseButton button)
        {
            setSelected(!model.isSelected);
            processSelectedElement();
        }

        public override void setSelected(bool isNowSelected)
        {
            if (isNowSelected)
            {
                model.isSelected = true;
                frame.color = Color.blue;
            }
            else
            {
                model.isSelected = false;
                frame.color = Color.white;
            }
        }

    }
}
