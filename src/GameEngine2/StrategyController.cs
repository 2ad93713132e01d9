/*
 * Turns the StrategyConfig entries of a stage into view strategy components on new GameObjects and
 * fills their public properties from configuration by reflection. ProcessStrategies first makes a
 * pass that creates each strategy and sets its tag and metadata properties. A second pass then
 * links strategies to each other by id, so a strategy may refer to one defined later in the
 * dictionary. Tag references resolve to scene objects through TagComponent, whose registry is
 * cleared at the end of each call. Init must set the root transform beforehand, or the new objects
 * are created without a parent.
 */
using GameEngine2.Strategies;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace GameEngine2
{
    public class StrategyController : AController
    {
        /// <summary>
        /// Parent of every GameObject created by ProcessStrategies; set through Init.
        /// </summary>
        public Transform rootTransform;
        /// <summary>
        /// Fetched from the game manager on the first ProcessStrategies call and reused after that.
        /// </summary>
        protected IReflectionHandler reflectionHandler;

        public StrategyController()
        {
        }

        public void Init(Transform rootTransform)
        {
            this.rootTransform = rootTransform;
        }

        //Takes a list of processed Stage Objects, Spits Back out the view objects.
        public Dictionary<string, AViewStrategy> ProcessStrategies(StageConfig stageToProcess)
        {
            if (reflectionHandler == null) {
                reflectionHandler = GE2GameManager.GetInstance().ReflectionHandler;
            }

            Dictionary<string, AViewStrategy> retval = new Dictionary<string, AViewStrategy>();
            Dictionary<string, StrategyConfig> toProcessList = new Dictionary<string, StrategyConfig>();
            // With no stage, an empty dictionary is processed, so the call logs and returns an
            // empty result.
            if (stageToProcess != null) {
                toProcessList = stageToProcess.Strategies;
            }
            else {
                Trace.TraceError("StageToProcess is null - you may not have initilized the current stage yet");
            }
            //Create Attach Scripts
            foreach (KeyValuePair<string, StrategyConfig> keyVal in toProcessList) {
                // The config key becomes both the GameObject's name and the key under which the
                // strategy is returned and linked.
                string id = keyVal.Key;

                StrategyConfig strat = keyVal.Value;
                // Config type names are short names inside GameEngine2.Strategies; for example,
                // Type "Spinner" is looked up as GameEngine2.Strategies.Spinner.
                Type strategyType = reflectionHandler.GetType("GameEngine2.Strategies." + strat.Type);
                if (strategyType != null) {
                    GameObject newStrategyObj = new GameObject();
                    newStrategyObj.transform.parent = rootTransform;
                    newStrategyObj.name = id;
                    //Checking to make sure this is a game engine view strategy - 
                    //This also filters out any children base types we do not want to let the 
                    //config system create break the system
                    AViewStrategy attachedClass = null;
                    // Types outside the AViewStrategy hierarchy are refused and logged, so
                    // configuration can attach only view strategies.
                    if (strategyType.IsSubclassOf(typeof(AViewStrategy))) {
                        attachedClass = (AViewStrategy)newStrategyObj.AddComponent(strategyType);
                        if (attachedClass != null) {
                            // Tags and metadata are applied as soon as the component exists;
                            // strategy links must wait for the second loop because their targets
                            // may not be created yet.
                            ProcessTags(ref attachedClass, strat);
                            ProcessMetaData(ref attachedClass, strat);
                            // Only strategies that attached are added, so an id whose type failed
                            // is absent, and links to it are logged as missing in the second pass.
                            retval.Add(id, attachedClass);
                        }
                        else {
                            Trace.TraceError("Error Attaching Script to Game Object: [" + strat.Type + "] Is this script Abstract?");
                        }
                    }
                    else {
                        Trace.TraceError("Strategy [" + strat.Type + "] is not a child of type [AViewStrategy] - this is a required base class for all strategies");
                    }
                }
                else {
                    Trace.TraceError("Strategy [" + strat.Type + "] could not be found in namespace GameEngine2.Strategies, the required namespace for all GE2 View Strategies.");
                }
            }
            // Second pass over the created strategies; toProcessList[keyVal.Key] always exists
            // because every key in retval came from it.
            foreach (KeyValuePair<string, AViewStrategy> keyVal in retval) {
                StrategyConfig sConfig = toProcessList[keyVal.Key];
                AViewStrategy newStrategy = keyVal.Value;

                ProcessStrategyLinkage(ref newStrategy, sConfig, retval);
            }

            // Runs after both passes, once every GetObjectByTag lookup in ProcessTags is done.
            TagComponent.ClearAllTaggedObjects();
            return retval;
        }

        /// <summary>
        /// Assigns scene objects found by tag to the strategy's public writable properties named by
        /// the Tags keys. A value may be one tag string or a JSON array of tags; any other value
        /// type gives an empty list, and the property is then left alone.
        /// </summary>
        protected void ProcessTags(ref AViewStrategy ViewStrategy, StrategyConfig Config)
        {
            if (Config.Tags != null) {
                foreach (KeyValuePair<string, object> keyVal in Config.Tags) {
                    string PropertyName = keyVal.Key;
                    List<string> refTags;
                    if (keyVal.Value.GetType() == typeof(JArray)) {
                        refTags = (keyVal.Value as JArray).ToObject<List<string>>();
                    }
                    else if (keyVal.Value.GetType() == typeof(string)) {
                        string tag = keyVal.Value as string;
                        refTags = new List<string>();
                        refTags.Add(tag);
                    }
                    else {
                        refTags = new List<string>();
                    }

                    // Only public instance properties are matched; a field of the same name is not
                    // found and produces the error below.
                    PropertyInfo pInfo = ViewStrategy.GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (pInfo != null && pInfo.CanWrite) {
                        if (refTags.Count > 0) {
                            //Determine here if we support only game object or list game objects

                            if (pInfo.PropertyType.GetInterface(typeof(IEnumerable<>).FullName) != null) {
                                //Create a generic list instance to pass along
                                var genListType = typeof(List<>);
                                // The new list takes the property's generic type arguments, so a
                                // property such as List<GameObject> gets a fresh List<GameObject>;
                                // found objects are added through the non-generic IList.
                                var typeArgs = pInfo.PropertyType.GetGenericArguments();
                                var constructedType = genListType.MakeGenericType(typeArgs);
                                var genericListInstance = Activator.CreateInstance(constructedType);

                                // Missing tags are logged and skipped, so the list may be shorter
                                // than the tag array or even empty, and it is assigned either way.
                                foreach (string tag in refTags) {
                                    GameObject tagInScene = TagComponent.GetObjectByTag(tag);
                                    if (tagInScene != null) {
                                        ((IList)genericListInstance).Add(tagInScene);
                                    }
                                    else {
                                        Trace.TraceError("Tag Could not be found in Scene: [" + tag + "]");
                                    }
                                }
                                pInfo.SetValue(ViewStrategy, genericListInstance, null);
                            }
                            else {
                                // For a single-object property, each found tag overwrites the one
                                // before it; with tags ["A", "B"] both present, the property ends
                                // up holding B.
                                foreach (string tag in refTags) {
                                    GameObject tagInScene = TagComponent.GetObjectByTag(tag);
                                    if (tagInScene != null) {
                                        pInfo.SetValue(ViewStrategy, tagInScene, null);
                                    }
                                    else {
                                        Trace.TraceError("Tag Could not be found in Scene: [" + tag + "]");
                                    }
                                }
                            }
                        }
                    }
                    else {
                        Trace.TraceError("Member (Tag) Not Found in Strategy (Do you have a Property By Name?) Strategy: [" + ViewStrategy.GetType() + "] Member: [" + PropertyName + "]");
                    }
                }
            }
        }

        /// <summary>
        /// Writes configured values into the strategy's public writable properties, converting them
        /// by the property's declared type: string, float, int, bool, Vector3 and Color, or a List
        /// of one of those. A JSON array supplies several values, any other non-null value is a
        /// single value, and null gives none, which for a list property still assigns an empty
        /// list.
        /// </summary>
        protected void ProcessMetaData(ref AViewStrategy ViewStrategy, StrategyConfig Config)
        {
            if (Config.MetaData != null) {
                foreach (KeyValuePair<string, object> keyVal in Config.MetaData) {
                    string PropertyName = keyVal.Key;
                    List<object> refTags;
                    if (keyVal.Value != null && keyVal.Value.GetType() == typeof(JArray)) {
                        refTags = (keyVal.Value as JArray).ToObject<List<object>>();
                    }
                    else if (keyVal.Value != null) {
                        object tag = keyVal.Value;
                        refTags = new List<object>();
                        refTags.Add(tag);
                    }
                    else {
                        refTags = new List<object>();
                    }

                    PropertyInfo pInfo = ViewStrategy.GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (pInfo != null && pInfo.CanWrite) {
                        Type propType = pInfo.PropertyType;
                        // string implements IEnumerable<char>, so it is excluded here and takes
                        // the single-value path.
                        if (propType != typeof(string) && propType.GetInterface(typeof(IEnumerable<>).FullName) != null) {
                            //Create a generic list instance to pass along
                            var genListType = typeof(List<>);
                            var typeArgs = pInfo.PropertyType.GetGenericArguments();
                            var constructedType = genListType.MakeGenericType(typeArgs);
                            var genericListInstance = Activator.CreateInstance(constructedType);

                            // Conversions match the exact property types List<float>, List<int>
                            // and so on; other enumerable types, such as an IEnumerable<float>
                            // property, log an error per element and still receive the list with
                            // nothing added.
                            foreach (object mdKeyVal in refTags) {
                                if (propType == typeof(List<string>)) {
                                    //No Conversion Is Needed
                                    ((IList)genericListInstance).Add(mdKeyVal);
                                }
                                else if (propType == typeof(List<float>)) {
                                    ((IList)genericListInstance).Add((float)Convert.ChangeType(mdKeyVal, typeof(float)));
                                }
                                else if (propType == typeof(List<int>)) {
                                    ((IList)genericListInstance).Add((int)Convert.ChangeType(mdKeyVal, typeof(int)));
                                }
                                else if (propType == typeof(List<Vector3>)) {
                                    //Apply Conversion
                                    //Currently we only support CSV list - Expand This later if we need
                                    if (mdKeyVal is String) {
                                        // Vectors come as comma-separated text parsed with the
                                        // invariant culture, so '.' is the decimal point, and
                                        // missing parts stay 0; for example, "1,2.5" gives (1,
                                        // 2.5, 0). Non-string elements add nothing.
                                        string[] eachVector = (mdKeyVal as String).Split(',');
                                        float valX = 0;
                                        float valY = 0;
                                        float valZ = 0;
                                        if (eachVector.Length > 0) {
                                            valX = float.Parse(eachVector[0], CultureInfo.InvariantCulture);
                                        }
                                        if (eachVector.Length > 1) {
                                            valY = float.Parse(eachVector[1], CultureInfo.InvariantCulture);
                                        }
                                        if (eachVector.Length > 2) {
                                            valZ = float.Parse(eachVector[2], CultureInfo.InvariantCulture);
                                        }
                                        Vector3 val = new Vector3(valX, valY, valZ);
                                        ((IList)genericListInstance).Add(val);
                                    }
                                }
                                else if (propType == typeof(List<Color>)) {
                                    if (mdKeyVal is String) {
                                        string[] eachColor = (mdKeyVal as String).Split(',');
                                        float valR = 0;
                                        float valG = 0;
                                        float valB = 0;
                                        if (eachColor.Length > 0)
                                        {
                                            valR = float.Parse(eachColor[0], CultureInfo.InvariantCulture);
                                        }
                                        if (eachColor.Length > 1)
                                        {
                                            valG = float.Parse(eachColor[1], CultureInfo.InvariantCulture);
                                        }
                                        if (eachColor.Length > 2)
                                        {
                                            valB = float.Parse(eachColor[2], CultureInfo.InvariantCulture);
                                        }
                                        // Colour parts are given on a 0–255 scale and divided by
                                        // 255; for example, "255,128,0" gives about (1, 0.502, 0),
                                        // and the three-argument Color constructor sets alpha to
                                        // 1.
                                        Color val = new Color(valR / 255, valG / 255, valB / 255);
                                        ((IList)genericListInstance).Add(val);
                                    }
                                }
                                else if (propType == typeof(List<bool>)) {
                                    ((IList)genericListInstance).Add((bool)Convert.ChangeType(mdKeyVal, typeof(bool)));
                                }
                                else {
                                    Trace.TraceError("Property [" + PropertyName + "] is of Type [" + propType.ToString() + "], type is not supported");
                                }

                            }
                            pInfo.SetValue(ViewStrategy, genericListInstance, null);
                        }
                        else {                            
                            // A scalar property is set once per value, so with a JSON array the
                            // last element that converts is the one that remains.
                            foreach (object mdKeyVal in refTags) {
                                if (propType == typeof(string)) {
                                    pInfo.SetValue(ViewStrategy, mdKeyVal, null);
                                }
                                else if(propType == typeof(float)) {
                                    // Convert.ChangeType works through IConvertible, so a boxed
                                    // JSON number such as a long or a double becomes the property
                                    // type; a double 2.5 becomes the int 2 by rounding to even,
                                    // and a value that cannot convert throws.
                                    pInfo.SetValue(ViewStrategy, (float)Convert.ChangeType(mdKeyVal, typeof(float)), null);
                                }
                                else if(propType == typeof(int)) {
                                    pInfo.SetValue(ViewStrategy, (int)Convert.ChangeType(mdKeyVal, typeof(int)), null);
                                }
                                else if(propType == typeof(Vector3)) {
                                    //Apply Conversion
                                    //Currently we only support CSV list - Expand This later if we need
                                    if( mdKeyVal is String ) {
                                        string[] eachVector = (mdKeyVal as String).Split(',');
                                        float valX = 0;
                                        float valY = 0;
                                        float valZ = 0;
                                        if(eachVector.Length > 0 ){
                                            valX = float.Parse(eachVector[0], CultureInfo.InvariantCulture);
                                        }
                                        if (eachVector.Length > 1) {
                                            valY = float.Parse(eachVector[1], CultureInfo.InvariantCulture);
                                        }
                                        if (eachVector.Length > 2) {
                                            valZ = float.Parse(eachVector[2], CultureInfo.InvariantCulture);
                                        }
                                        Vector3 val = new Vector3(valX, valY, valZ);
                                        pInfo.SetValue(ViewStrategy, val, null);
                                    }
                                }
                                else if(propType == typeof(Color) ) {
                                    if (mdKeyVal is String)
                                    {
                                        string[] eachColor = (mdKeyVal as String).Split(',');
                                        float valR = 0;
                                        float valG = 0;
                                        float valB = 0;
                                        if (eachColor.Length > 0)
                                        {
                                            valR = float.Parse(eachColor[0], CultureInfo.InvariantCulture);
                                        }
                                        if (eachColor.Length > 1)
                                        {
                                            valG = float.Parse(eachColor[1], CultureInfo.InvariantCulture);
                                        }
                                        if (eachColor.Length > 2)
                                        {
                                            valB = float.Parse(eachColor[2], CultureInfo.InvariantCulture);
                                        }
                                        Color val = new Color(valR / 255, valG / 255, valB / 255);
                                        pInfo.SetValue(ViewStrategy, val, null);
                                    }
                                }
                                else if( propType == typeof(bool)) {
                                    // Booleans use the same conversion, so JSON true and false as
                                    // well as the strings "true" and "false" are accepted.
                                    pInfo.SetValue(ViewStrategy, (bool)Convert.ChangeType(mdKeyVal, typeof(bool)), null);
                                }
                                else {
                                    Trace.TraceError("Property [" + PropertyName + "] is of Type [" + propType.ToString() + "], type is not supported");
                                }
                            }
                        }
                        
                    }
                    else {
                        Trace.TraceError("Member (MetaData) Not Found in Strategy (Do you have a Property By Name?) Strategy: [" + ViewStrategy.GetType() + "] Member: [" + PropertyName + "]");
                    }
                }
            }
        }

        /// <summary>
        /// Sets properties that refer to other strategies created by the same ProcessStrategies
        /// call, naming them by their config ids; a value may be one id or a JSON array of ids. It
        /// runs only after every strategy exists, so references may point forward or back in the
        /// config.
        /// </summary>
        protected void ProcessStrategyLinkage(ref AViewStrategy ViewStrategy, StrategyConfig Config,
                                              Dictionary<string, AViewStrategy> ParsedStrategies)
        {
            if (Config.Strategies != null) {
                foreach (KeyValuePair<string, object> keyVal in Config.Strategies) {
                    string PropertyName = keyVal.Key;
                    List<string> refStrategies;
                    if (keyVal.Value.GetType() == typeof(JArray)) {
                        refStrategies = (keyVal.Value as JArray).ToObject<List<string>>();
                    }
                    else if (keyVal.Value.GetType() == typeof(string)) {
                        string tag = keyVal.Value as string;
                        refStrategies = new List<string>();
                        refStrategies.Add(tag);
                    }
                    else {
                        refStrategies = new List<string>();
                    }

                    PropertyInfo pInfo = ViewStrategy.GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (pInfo != null && pInfo.CanWrite) {
                        if (refStrategies.Count > 0) {
                            // An enumerable property gets a new List<T> built from the property's
                            // type argument, and each id adds the component stored under it, so T
                            // must accept that component's actual type, as List<AViewStrategy>
                            // does.
                            if (pInfo.PropertyType.GetInterface(typeof(IEnumerable<>).FullName) != null) {
                                //Create a generic list instance to pass along
                                var genListType = typeof(List<>);
                                var typeArgs = pInfo.PropertyType.GetGenericArguments();
                                var constructedType = genListType.MakeGenericType(typeArgs);
                                var genericListInstance = Activator.CreateInstance(constructedType);

                                foreach (string strat in refStrategies) {
                                    if (ParsedStrategies.ContainsKey(strat)) {
                                        ((IList)genericListInstance).Add(ParsedStrategies[strat]);
                                    }
                                    else {
                                        Trace.TraceError("Element Not found in parsed strategies list: [" + Config.Strategies + "][" + strat + "][" + keyVal.Key + "]");
                                    }
                                }
                                pInfo.SetValue(ViewStrategy, genericListInstance, null);
                            }
                            else {
                                // A single-strategy property takes each found id in turn, so the
                                // last listed id that exists wins.
                                foreach (string strat in refStrategies) {
                                    if (ParsedStrategies.ContainsKey(strat)) {
                                        pInfo.SetValue(ViewStrategy, ParsedStrategies[strat], null);
                                    }
                                    else {
                                        Trace.TraceError("Element Not found in parsed strategies list: [" + keyVal.Key + "]");
                                    }
                                }
                            }
                        }
                    }
                    else {
                        Trace.TraceError("Member (Strategy) Not Found in Strategy (Do you have a Property By Name?) Strategy: [" + ViewStrategy.GetType() + "] Member: [" + PropertyName + "]");
                    }
                }
            }
        }

        public override void Destroy() {

        }
    }
}
