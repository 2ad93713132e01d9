// ModelData
//
// A serializable container class for all the saved model data.  It contains:
//		-A set of ModelStrategyContainers.
//		-A set of ModelTriggers.

using System;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine2
{
    public class path
    {
        public string stringPath;
        public List<string> pathComponents;
        public path(string stringPath)
        {
            this.stringPath = stringPath;
            // A null or empty path leaves pathComponents null, so callers must check for it.
            if (stringPath != null
                    && !stringPath.Equals(String.Empty))
            {
                // Splitting "a//b" keeps an empty component between the slashes.
                this.pathComponents = stringPath.Split('/').ToList();
            }
        }
    }
    //
    // ModelStrategyContainer
    //
    // Is a pairing of a model strategy with its data.
    //

    [Serializable]
    public class ModelStrategyContainer
    {
        public ModelStrategies.AModelStrategy modelStrategy; //Strategy.

        public Type cachedType;

        public List<path> modelPaths;   //Contains the paths we want this strategy to operate on.
        /// <summary>
        /// eEmpty means no override, so the strategy's own setting applies.
        /// </summary>
        public ModelStrategies.eSerializeType serializeTypeOverride = ModelStrategies.eSerializeType.eEmpty;
        public ModelStrategies.eOverwriteType overwriteTypeOverride = ModelStrategies.eOverwriteType.eEmpty;
       
    }; // ModelStrategyContainer


    
    // ModelTrigger
    //
    // Is a peice of data that is used to keep track of which triggers have fired.
    //
    
    [Serializable]
    public class ModelTrigger
    {
        public ModelTrigger( string Key, string Components, string Value)
        {
            this.triggerKey = Key;
            // Unlike path, a null Components throws here, and an empty one yields a single empty
            // component.
            this.pathComponents = Components.Split('/').ToList();
            this.triggerValue = Value;
        }

        public string triggerKey;
        public string triggerValue;

        public List<string> pathComponents;

        /// <summary>
        /// Starts unfired. Record state that must be saved across sessions.
        /// </summary>
        public bool isTriggered = false;
        
    }; // ModelTrigger

	// ModelOverride
	//
	// Is a peice of data that is used to override values set by the data model.  So far only used in models
	// that change strategies.
	//

	[Serializable]
	public class ModelOverride
	{
		public ModelOverride(Type strategyType, string value, string overrideValue )
		{
			this.StrategyType   = strategyType ;
			this.Value          = value;
			this.OverrideValue  = overrideValue;
		}
        public System.Type StrategyType;
        public string Value;
        public string OverrideValue;
        
    };
}
