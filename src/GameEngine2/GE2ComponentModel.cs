/*
 * Turns each server JSON response into typed model strategy objects and trigger flags, based on
 * registrations made before the first response arrives. The add methods record which strategy
 * types to build, where in the response to look for them and which tokens to watch. Deserialize
 * then walks those paths, builds a fresh strategy per registered model, lets it merge with the one
 * kept from the previous response, and evaluates the triggers against the same response. getModel,
 * getTriggered and getAnyTriggered read the results, and the per-response caches they rely on are
 * emptied at the start of every Deserialize. A static counter stamps each built model so the newer
 * of two models can be picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine2;
using GameEngine2.ModelStrategies;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameEngine2
{
    public class GE2ComponentModel
    {
        /// <summary>
        /// Resolved from the game manager the first time addModel or addOverride runs, then reused.
        /// </summary>
        private IReflectionHandler reflectionHandler;
        /// <summary>
        /// Keyed by model alias. Each container holds the strategy type, the candidate response
        /// paths in registration order, and the model kept from the latest response.
        /// </summary>
        private Dictionary<String, ModelStrategyContainer> modelStrategies = new Dictionary<string, ModelStrategyContainer>();
        /// <summary>
        /// Objects found in the current response, keyed by path string. Misses are stored as null,
        /// so a failed lookup is not walked again until the next Deserialize clears the cache.
        /// </summary>
        private Dictionary<String, JObject> cachedObjectPaths = new Dictionary<string, JObject>();
        private List<ModelTrigger> modelTriggers = new List<ModelTrigger>();
        private List<ModelTrigger> modelSavedTriggerData = new List<ModelTrigger>();
        private List<ModelOverride> modelOverrides = new List<ModelOverride>();
        /// <summary>
        /// getModel results for the current response, including null results; cleared at the start
        /// of each Deserialize.
        /// </summary>
        private Dictionary<String, AModelStrategy> cachedModelStrategies = new Dictionary<string, AModelStrategy>();
        /// <summary>
        /// Maps a base model alias to the alias of the model that receives its translateData
        /// result.
        /// </summary>
        private Dictionary<String, String> modelTranslations = new Dictionary<string, string>();
        /// <summary>
        /// Static, so every instance shares and increments the same counter. Each Deserialize bumps
        /// it by one and stamps the models it builds with the new value.
        /// </summary>
        protected static int deserializeTime = 0;

        public GE2ComponentModel()
        {

        }

        /// <summary>
        /// Registering an alias that already exists only appends another path, and the new
        /// modelName is neither looked up nor checked. Deserialize tries the paths in order and
        /// stops at the first one whose data is accepted. The method returns true even when the
        /// type could not be resolved and nothing was registered.
        /// </summary>
        public bool addModel(String modelName,string nestedModel = "", String modelAlias = "")
        {
            if (modelAlias == String.Empty)
                modelAlias = modelName;

            if (!modelStrategies.ContainsKey(modelAlias))
            {
                if(reflectionHandler == null)
                    reflectionHandler = GE2GameManager.GetInstance().ReflectionHandler;

                // Strategy classes are found only by simple name inside the
                // GameEngine2.ModelStrategies namespace, so "MyModel" resolves to
                // GameEngine2.ModelStrategies.MyModel.
                Type type = reflectionHandler.GetType("GameEngine2.ModelStrategies." + modelName);
                if (type != null)
                {
                    if (type.IsSubclassOf(typeof(AModelStrategy)) == true)
                    {
                        modelStrategies[modelAlias] = new ModelStrategyContainer();
                        modelStrategies[modelAlias].cachedType = type;
                        modelStrategies[modelAlias].modelPaths = new List<path>();
                        modelStrategies[modelAlias].modelPaths.Add(new path(nestedModel));
                    }
                    else
                    {
                        Trace.TraceError("GE2ComponentModel [" + modelName + "] is not a child of type [AModelStrategy] - this is a required base class for all model strategies");
                    }
                }
                else
                {
                    Trace.TraceError("GE2ComponentModel [" + modelName + "] has not been placed under the namespace [GameEngine2.ModelStrategies] - this is a required namespace for all model strategies");
                }
            }
            else
            {
                modelStrategies[modelAlias].modelPaths.Add(new path(nestedModel));
            }


            return true;
        }

        /// <summary>
        /// With only a key, the key string is also passed as the path components string.
        /// </summary>
        public void addTrigger(String triggerKey, String triggerComponents = null,String triggerValue = null)
        {
            if (triggerComponents == null)
                triggerComponents = triggerKey;


            modelTriggers.Add(new ModelTrigger(triggerKey, triggerComponents,triggerValue));
        }

        /// <summary>
        /// Same defaulting as addTrigger. When no value is given, Deserialize copies the matched
        /// token into the writable model instead of raising a flag.
        /// </summary>
        public void addSavedTriggerData(String triggerKey, String components = null, String value = null)
        {
            if (components == null)
                components = triggerKey;

            modelSavedTriggerData.Add(new ModelTrigger(triggerKey, components, value));
        }

        /// <summary>
        /// Unlike addModel, a type that cannot be found is skipped without anything being logged.
        /// </summary>
        public void addOverride(String model, String value, String overrideValue)
        {
            if (reflectionHandler == null)
                reflectionHandler = GE2GameManager.GetInstance().ReflectionHandler;

            Type type = reflectionHandler.GetType("GameEngine2.ModelStrategies." + model);
            if (type != null)
            {
                if (type.IsSubclassOf(typeof(AModelStrategy)) == true)
                {
                    modelOverrides.Add(new ModelOverride(type,value,overrideValue));
                }
                else
                {
                    Trace.TraceError("GE2ComponentModel:AddOverride [" + model + "] is not a child of type [AModelStrategy] - this is a required base class for all model strategies");
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same base model is translated twice. The
        /// translated model is registered under its own name with an empty path, and Deserialize
        /// replaces its stored model with translateData output whenever the base model accepts
        /// data.
        /// </summary>
        public void addTranslatedModel(String baseModelName, String translatedModelName)
        {
            modelTranslations.Add(baseModelName, translatedModelName);
            addModel(translatedModelName);
        }


        /// <summary>
        /// modelName defaults to the type's simple name, which is also the alias addModel uses when
        /// no alias was passed. A null result is cached too, so repeated misses come straight from
        /// the cache until the next Deserialize.
        /// </summary>
        public T getModel<T>(String modelName = "",String internalModel = "", bool shouldCache = true) where T : AModelStrategy
        {
            T newModel = default(T);
            if (modelName == String.Empty)
                modelName = typeof(T).Name;

            AModelStrategy cachedModel = null;
            if (cachedModelStrategies.TryGetValue(modelName, out cachedModel))
                return (T)cachedModel;
            
            if (modelStrategies.ContainsKey(modelName))
            {
                cachedModel = modelStrategies[modelName].modelStrategy;
                if (cachedModel != null && cachedModel as T != null)
                {
                    // newModel is still null here, so sanitizeModelByTime simply returns the
                    // stored model.
                    newModel = (T)sanitizeModelByTime(newModel,(T)cachedModel);
                }
            }

            if (shouldCache)
                cachedModelStrategies[modelName] = newModel;

            return newModel;
        }

        /// <summary>
        /// Picks the model stamped by the later Deserialize, and returns the other one when one of
        /// them is null. On equal stamps modelB wins. Example: A stamped 4 and B stamped 6 returns
        /// B; both stamped 5 also returns B.
        /// </summary>
        protected AModelStrategy sanitizeModelByTime(AModelStrategy modelA, AModelStrategy modelB)
        {
            if (modelA != null && modelB != null)
            {
                if (modelA.deserializeTime > modelB.deserializeTime)
                    return modelA;
                else
                    return modelB;
            }
            else if (modelA != null)
                return modelA;
            else if (modelB != null)
                return modelB;

            return null;
        }

        /// <summary>
        /// Several triggers may share a key; the result is true if any of them fired on the last
        /// Deserialize.
        /// </summary>
        public bool getTriggered(String triggerKey)
        {
            foreach (ModelTrigger trigger in modelTriggers)
            {
                if (trigger.triggerKey == triggerKey && trigger.isTriggered == true)
                    return true;
            }

            return false;
        }

        public bool getAnyTriggered()
        {
            foreach (ModelTrigger trigger in modelTriggers)
            {
                if (trigger.isTriggered == true)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Returns the key it was given when a saved-trigger entry with that key exists, otherwise
        /// null. The token itself is written to the writable model by Deserialize, not here.
        /// </summary>
        public String getSavedTriggerData(String triggerKey)
        {
            foreach (ModelTrigger trigger in modelSavedTriggerData)
            {
                if (trigger.triggerKey == triggerKey)
                    return triggerKey;
            }
            return null;
        }

        /// <summary>
        /// Models whose shouldClear() returns eOverwriteNone are discarded before each reply. The others are
        /// kept so insertPreviousData can merge them into the next one.
        /// </summary>
        public void clearNeccessaryModels()
        {
            foreach (var modelKVP in modelStrategies)
            {
                if (modelKVP.Value.modelStrategy != null)
                {
                    // Only the container's field changes, not the dictionary, so the enumeration
                    // stays valid.
                    if (modelKVP.Value.modelStrategy.shouldClear() == eOverwriteType.eOverwriteNone)
                        modelKVP.Value.modelStrategy = null;
                }

            }
        }


        /// <summary>
        /// Each override is passed to addPropertyOverride before deserializing, then passed again
        /// with Value and OverrideValue swapped. If Deserialize throws, the second pass does not
        /// run.
        /// </summary>
        public void BeginDeserialize(JObject response, JsonSerializer serializer)
        {
            foreach (ModelOverride modelOverride in modelOverrides)
            {
                serializer.addPropertyOverride(modelOverride.StrategyType, modelOverride.Value, modelOverride.OverrideValue);
            }


            Deserialize(response, serializer);


            foreach (ModelOverride modelOverride in modelOverrides)
            {
                serializer.addPropertyOverride(modelOverride.StrategyType, modelOverride.OverrideValue, modelOverride.Value);
            }

        }
        /// <summary>
        /// Calling this directly applies no property overrides. The steps run in a fixed order:
        /// caches are cleared, droppable models discarded, the counter bumped, models rebuilt, and
        /// finally triggers and saved trigger data are evaluated against the same response.
        /// </summary>
        public void Deserialize(JObject response,JsonSerializer serializer)
        {

            // Both caches hold results for the previous response; without clearing them, getModel
            // and path lookups would return stale objects.
            cachedObjectPaths.Clear();
            cachedModelStrategies.Clear();

            clearNeccessaryModels();

            deserializeTime++;

            foreach (var modelStrategy in modelStrategies)
            {

                foreach (var pathStrings in modelStrategy.Value.modelPaths)
                {
                    JObject objectResponse = getResponseByPath(response, pathStrings.pathComponents, pathStrings.stringPath);

                    if (objectResponse != null)
                    {
                        AModelStrategy newModelStrategy = serializer.Deserialize(objectResponse.CreateReader(), modelStrategy.Value.cachedType) as AModelStrategy;
                        
                        //Determine how to handle new data
                        eDataRecievedResponse dataResponse = newModelStrategy.determineDataResponse(modelStrategy.Value.overwriteTypeOverride);

                        if (dataResponse == eDataRecievedResponse.eDataRecieved)
                        {
                            // The stored model may be null here if clearNeccessaryModels dropped
                            // it or an earlier clear response nulled it.
                            newModelStrategy.insertPreviousData(modelStrategies[modelStrategy.Key].modelStrategy, modelStrategy.Value.serializeTypeOverride);
                            newModelStrategy.processData();
                            modelStrategies[modelStrategy.Key].modelStrategy = newModelStrategy;

                            modelStrategies[modelStrategy.Key].modelStrategy.deserializeTime = deserializeTime;
                            if (modelTranslations.ContainsKey(modelStrategy.Key))
                            {
                                // The translated alias must be registered in modelStrategies,
                                // otherwise this indexer throws KeyNotFoundException;
                                // addTranslatedModel registers it only when its type resolves.
                                modelStrategies[modelTranslations[modelStrategy.Key]].modelStrategy = newModelStrategy.translateData();
                                modelStrategies[modelTranslations[modelStrategy.Key]].modelStrategy.deserializeTime = modelStrategies[modelStrategy.Key].modelStrategy.deserializeTime;

                            }

                            // Once one path is accepted, the remaining paths for this model are
                            // not tried.
                            break;
                        }
                        else if (dataResponse == eDataRecievedResponse.eNoDataRecievedClear)
                        {
                            modelStrategies[modelStrategy.Key].modelStrategy = null;

                            if (modelTranslations.ContainsKey(modelStrategy.Key))
                                modelStrategies[modelTranslations[modelStrategy.Key]].modelStrategy = null;
                        }
                    }
                }
            }



            foreach (ModelTrigger trigger in modelTriggers)
            {
                JToken currentToken = response;
                // Reset on every response, so the flag reflects only the latest data.
                trigger.isTriggered = false;

                foreach (var component in trigger.pathComponents)
                {
                    // This compares text, so any component whose text equals the last component's
                    // is treated as the final step when it is reached.
                    if (component == trigger.pathComponents.Last<String>())
                    {
                        JToken token = findTokenByName(component, currentToken);
                        if (token != null)
                        {
                            if (trigger.triggerValue != null)
                            {
                                trigger.isTriggered = evaluateTriggerValue(token, trigger.triggerValue);
                            }
                            else
                            {
                                // Without a trigger value, any present non-array token fires,
                                // including a JSON null or false. An array fires only if it is
                                // non-empty and its first element is an object, integer, float or
                                // string. Example: [] and [true] do not fire, [3] does.
                                if (token.Type != JTokenType.Array)
                                {                                   
                                    trigger.isTriggered = true;
                                }
                                else
                                {
                                    JArray jArray = (JArray)token;
                                    if (jArray.HasValues == true)
                                    {
                                        JToken firstToken = jArray.ToList<JToken>().First();

                                        if (firstToken.Type == JTokenType.Object ||
                                            firstToken.Type == JTokenType.Integer ||
                                            firstToken.Type == JTokenType.Float ||
                                            firstToken.Type == JTokenType.String)
                                        {
                                            trigger.isTriggered = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        currentToken = findTokenByName(component, currentToken);
                        // A missing intermediate step ends the walk and leaves the trigger false.
                        if (currentToken == null)
                            break;
                    }
                }

            }

            foreach (ModelTrigger trigger in modelSavedTriggerData)
            {
                JToken currentToken = response;
                // isTriggered is set only for entries with a configured value; entries without one
                // write the token to the writable model instead.
                trigger.isTriggered = false;

                foreach (var component in trigger.pathComponents)
                {
                    if (component == trigger.pathComponents.Last<String>())
                    {
                        JToken token = findTokenByName(component, currentToken);
                        if (token != null)
                        {
                            if (trigger.triggerValue != null)
                            {
                                trigger.isTriggered = evaluateTriggerValue(token, trigger.triggerValue);
                            }
                            else
                            {
                                if (token.Type != JTokenType.Array)
                                {
                                    UnityEngine.Debug.Log(token.ToString());
                                    // Stored under the trigger key, which is also the name it is
                                    // read back by from the writable model.
                                    GE2GameManager.GetInstance().GameModel.writableModel.SetElement(trigger.triggerKey, token);
                                }
                                else
                                {
                                    JArray jArray = (JArray)token;
                                    if (jArray.HasValues == true)
                                    {
                                        JToken firstToken = jArray.ToList<JToken>().First();

                                        if (firstToken.Type == JTokenType.Object ||
                                            firstToken.Type == JTokenType.Integer ||
                                            firstToken.Type == JTokenType.Float ||
                                            firstToken.Type == JTokenType.String)
                                        {
                                            GE2GameManager.GetInstance().GameModel.writableModel.SetElement(trigger.triggerKey, token);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        currentToken = findTokenByName(component, currentToken);
                        if (currentToken == null)
                            break;
                    }
                }


            }
            
        }

        /// <summary>
        /// Returns the whole response when the path has no components. At the final step, an object
        /// is returned directly, and an array yields its first element only when that element is an
        /// object. Example: components spin,result on {"spin":{"result":[{"x":1}]}} give {"x":1},
        /// while [] or [5] give null, and that null is cached.
        /// </summary>
        protected JObject getResponseByPath(JObject response,List<String> pathComponents, String cacheKey)
        {
            if (pathComponents == null)
                return response;

            if (cachedObjectPaths.ContainsKey(cacheKey) == true)
            {
                return cachedObjectPaths[cacheKey];
            }

            JToken currentToken = response;
            foreach (var component in pathComponents)
            {
                if (component == pathComponents.Last<String>())
                {
                    JToken token = findTokenByName(component, currentToken);
                    if (token != null)
                    {
                        if (token.Type == JTokenType.Object)
                        {
                            JObject jsonObject = (JObject)token;
                            cachedObjectPaths[cacheKey] = jsonObject;
                            return jsonObject;
                        }
                        else if (token.Type == JTokenType.Array)
                        {
                            JArray jsonArray = (JArray)token;
                            if (jsonArray.HasValues == true)
                            {
                                JToken jsonObject = jsonArray.ToList<JToken>().First();
                                if (jsonObject.Type == JTokenType.Object)
                                {
                                    JObject finalObject = (JObject)jsonObject;
                                    cachedObjectPaths[cacheKey] = finalObject;
                                    return finalObject;
                                }

                            }

                        }
                    }
                }
                else
                {
                    currentToken = findTokenByName(component, currentToken);
                    if (currentToken == null)
                        break;
                }
            }

            cachedObjectPaths[cacheKey] = null;
            return null;

        }

        /// <summary>
        /// An object is searched only for a direct property with exactly that name. On an array, a
        /// numeric name selects that index when it is in range. Any other name is looked for in
        /// each element in turn, recursing through nested arrays but not into object properties,
        /// and the first match wins. Example: "b" on [{"a":1},{"b":2}] gives 2. Tokens of other
        /// types give null.
        /// </summary>
        protected JToken findTokenByName(String TokenName,JToken token)
        {

            JToken retToken = null;
            if(token.Type == JTokenType.Array)
            {
                JArray jObject = (JArray)token;
                if(jObject.HasValues == true)
                {
                    int arrayIndex = 0;
                    if (Int32.TryParse(TokenName, out arrayIndex) == true)
                    {
                        if (jObject.Count > arrayIndex)
                        {
                            retToken = jObject[arrayIndex];
                        }
                    }
                    else
                    {
                        foreach (JToken childToken in jObject)
                        {
                            retToken = findTokenByName(TokenName, childToken);
                            if (retToken != null)
                                break;
                        }
                    }
                }
               
            }
            else if(token.Type == JTokenType.Object)
            {
                JObject jObject = (JObject)token;
                if (jObject.TryGetValue(TokenName, out token))
                {
                    retToken = token;
                }
            }


            return retToken;
        }

        /// <summary>
        /// "any" (case-insensitive) matches any non-empty array, string or number. Floats are
        /// compared exactly after narrowing to float.
        /// </summary>
        public bool evaluateTriggerValue(JToken token, String triggerValue)
        {
            if (token.Type == JTokenType.Array)
            {
                JArray jArray = (JArray)token;
                if (jArray.HasValues == true)
                {
                    if (triggerValue.ToLower() == "any")
                        return true;
                }
            }
            else if(token.Type == JTokenType.String)
            {
                JValue jValue = (JValue)token;
                // The string comparison is exact and case-sensitive, and "any" is tried only when
                // the text differs.
                if (((String)jValue) == triggerValue)
                    return true;
                else
                {
                    if (triggerValue.ToLower() == "any")
                        return true;
                }
            }
            else if(token.Type == JTokenType.Integer)
            {
                int intValue = -1;
                // When the trigger value parses as an int, the token must equal it and "any" is
                // not considered. The parse uses the current culture. Example: token 5 with "5" or
                // "any" matches, with "6" it does not.
                if(Int32.TryParse(triggerValue,out intValue) == true)
                {
                    JValue jValue = (JValue)token;
                    if (((int)jValue) == intValue)
                        return true;
                }
                else
                {
                    if (triggerValue.ToLower() == "any")
                        return true;
                }
            }
            else if(token.Type == JTokenType.Float)
            {
                float floatValue = -1.0f;
                // Both sides are narrowed to float, so 0.1 in the JSON and "0.1" compare equal.
                if (Single.TryParse(triggerValue, out floatValue) == true)
                {
                    JValue jValue = (JValue)token;
                    if (((float)jValue) == floatValue)
                        return true;
                }
                else
                {
                    if (triggerValue.ToLower() == "any")
                        return true;
                }
            }

            // Booleans, nulls, objects and empty arrays never match.
            return false;
        }
    }
}
