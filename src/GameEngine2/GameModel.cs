/*
 * Loads the game's configuration and turns its model section into a GE2ComponentModel. Initialize
 * creates the writable model, asks the config manager to load the configuration with
 * ConfigJSONLoaded as callback, and registers handlers for clearing model data and for destroy.
 * ConfigJSONLoaded stores the configuration, registers models, triggers, saved trigger data,
 * overrides and translations from space-separated config lines, and then requests metadata.
 * MetaDataReady announces MODEL_READY and marks the model initialized.
 */
using System;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2
{
    public class GameModel
    {
        /// <summary>
        /// Created in Initialize. GE2ComponentModel writes saved trigger tokens into it through the
        /// game manager's GameModel, so it must exist before the first Deserialize.
        /// </summary>
        public WritableModel writableModel;
        public bool isInitilized = false;

        public GameModel()
        {
        }
        
        #region Config(Template) JSON

        /// <summary>
        /// The component model is built before metadata loading starts, because MetaDataReady
        /// announces the model as ready.
        /// </summary>
        private void ConfigJSONLoaded(GameConfiguration gameConfiguration)
        {
            GameConfiguration = gameConfiguration;

            processInternalModels();

            GE2ConfigManager.GetInstance().LoadMetaData(MetaDataReady);
        }

        public void reinitilizeMetaData()
        {
            GE2ConfigManager.GetInstance().LoadMetaData(MetaDataReadyReinit);
        }

        void MetaDataReadyReinit(GE2Transaction response)
        {

        }
        /// <summary>
        /// isInitilized is set only after DispatchEvent returns, so a listener running inside the
        /// dispatch still reads false.
        /// </summary>
        void MetaDataReady(GE2Transaction response)
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.MODEL_READY, null);
            isInitilized = true;
        }

        /// <summary>
        /// Builds a new GE2ComponentModel on each call, discarding earlier registrations. Every
        /// entry is split on single spaces into positional words, and missing words stay empty or
        /// null so the add methods apply their defaults. Example: "SpinModel result Spin" registers
        /// SpinModel under alias Spin, while "SpinModel" alone uses the name as alias and "" as
        /// path.
        /// </summary>
        private void processInternalModels()
        {
            ComponentModel = new GE2ComponentModel();
            if (GameConfiguration.Models.ModelStrategies != null)
            {
                foreach (var model in GameConfiguration.Models.ModelStrategies)
                {
                    // Splitting on one space means a doubled space yields an empty word, so "A  B"
                    // gives path "" and alias "B".
                    String[] splits = model.Split(' ');

                    
                    String modelName = String.Empty;
                    String internalModel = String.Empty;
                    String modelAlias = String.Empty;

                    if (splits.Length > 0)
                        modelName = splits[0];

                    if (splits.Length > 1)
                        internalModel = splits[1];

                    if (splits.Length > 2)
                        modelAlias = splits[2];

                    ComponentModel.addModel(modelName, internalModel, modelAlias);
                }
            }

            if (GameConfiguration.Models.Triggers != null)
            {
                foreach (var trigger in GameConfiguration.Models.Triggers)
                {
                    String[] splits = trigger.Split(' ');
                    String triggerKey = String.Empty;
                    String triggerComponents = null;
                    String triggerValue = null;
                    if (splits.Length > 0)
                        triggerKey = splits[0];

                    if (splits.Length > 1)
                        triggerComponents = splits[1];

                    if (splits.Length > 2)
                        triggerValue = splits[2];

                    ComponentModel.addTrigger(triggerKey, triggerComponents, triggerValue);
                }
            }


            if (GameConfiguration.Models.SavedTriggerData != null)
            {
                foreach (var trigger in GameConfiguration.Models.SavedTriggerData)
                {
                    String[] splits = trigger.Split(' ');
                    String triggerKey = String.Empty;
                    String components = null;
                    String value = null;
                    if (splits.Length > 0)
                        triggerKey = splits[0];

                    if (splits.Length > 1)
                        components = splits[1];

                    if (splits.Length > 2)
                        value = splits[2];

                    ComponentModel.addSavedTriggerData(triggerKey, components, value);
                }
            }

            if (GameConfiguration.Models.Overrides != null)
            {
                foreach (var output in GameConfiguration.Models.Overrides)
                {
                    String[] splits = output.Split(' ');
                    String model = String.Empty;
                    String value = null;
                    String overrideValue = null;
                    if (splits.Length > 0)
                        model = splits[0];

                    if (splits.Length > 1)
                        value = splits[1];

                    if (splits.Length > 2)
                        overrideValue = splits[2];

                    ComponentModel.addOverride(model, value, overrideValue);
                }
            }

            // Translations are processed after the base models above are registered. An entry with
            // only one word passes a null translated name on.
            if (GameConfiguration.Models.Translations != null)
            {
                foreach (var translation in GameConfiguration.Models.Translations)
                {
                    String[] splits = translation.Split(' ');
                    String baseModel = String.Empty;
                    String translatedModel = null;
                    if (splits.Length > 0)
                        baseModel = splits[0];

                    if (splits.Length > 1)
                        translatedModel = splits[1];

                    ComponentModel.addTranslatedModel(baseModel, translatedModel);
                }
            }
        }
        #endregion

        #region Event Callbacks

        /// <summary>
        /// eventData must be a List&lt;String&gt;, otherwise the cast throws InvalidCastException.
        /// </summary>
        private void Handle_CLEAR_MODEL_DATA(object eventData)
        {
            ClearModelData((List<String>)eventData);
        }

        private void Handle_ON_DESTROY(object eventData)
        {
            // Removes every handler this object registered, including the two added in Initialize.
            GE2GameManager.GetInstance().Events.UnRegisterAll(this);
        }

        #endregion

        #region Accessors & Mutators
        public GameConfiguration GameConfiguration
        {
            get;
            private set;
        }

        public GE2ComponentModel ComponentModel
        {
            get;
            private set;
        }
        #endregion

        #region Public API
        /// <summary>
        /// The writable model is created before loading starts, so it already exists whenever the
        /// config callback chain runs.
        /// </summary>
        public void Initialize(String gameName)
        {
            writableModel = new WritableModel();
            GE2ConfigManager.GetInstance().LoadConfigJSON(gameName,ConfigJSONLoaded);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CLEAR_MODEL_DATA, Handle_CLEAR_MODEL_DATA);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.ON_DESTROY, Handle_ON_DESTROY);
        }

        private void ClearModelData(List<String> dataNames)
        {
        }


        #endregion
    }
}
