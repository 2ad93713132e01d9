/*
 * Plain configuration classes that Json.NET fills from the game's configuration JSON.
 * GameConfiguration holds stages and transitions keyed by name, together with model and game data
 * settings. Its lookup methods, and StageConfig.GetState, log a trace error and return null when a
 * name is missing. ReelStrips and ReelPaylines receive comma-separated strings through private
 * write-only properties and expose them already split, so the parsed lists exist only after
 * deserialization has set those properties.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine2
{
    public class GameConfiguration
    {
        public GameConfiguration()
        {

        }

        /// <summary>
        /// GetStage and HasStage both assume this dictionary was set by the JSON and is non-null.
        /// </summary>
        public Dictionary<String, StageConfig> Stages
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, StageConfig> Transitions
        {
            get;
            set;
        }

        public List<String> ExternalConfiguration
        {
            get;
            set;
        }

        [JsonProperty]
        public ModelConfig Models
        {
            get;
            set;
        }

        [JsonProperty]
        public GameDataConfig GameData
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null after logging when the stage is missing, so callers must check the result;
        /// HasStage tests for a stage without logging.
        /// </summary>
        public StageConfig GetStage(String stage)
        {
            StageConfig config = null;
            if (Stages.TryGetValue(stage, out config) == false)
            {
                System.Diagnostics.Trace.TraceError("Missing Stage Info For : " + stage);
            }

            return config;
        }

        /// <summary>
        /// Same null-on-miss behaviour as GetStage, but searches Transitions only.
        /// </summary>
        public StageConfig GetTransition(String transition)
        {
            StageConfig config = null;
            if (Transitions.TryGetValue(transition, out config) == false)
            {
                System.Diagnostics.Trace.TraceError("Missing Stage Info For : " + transition);
            }

            return config;
        }

        public bool HasStage(String stage)
        {
            return Stages.ContainsKey(stage);
        }


    }

    public class GameDataConfig
    {
        public GameDataConfig()
        {

        }

        [JsonProperty]
        public String EndpointKey
        {
            get;
            set;
        }

        [JsonProperty]
        public int NumberOfPaylines
        {
            get;
            set;
        }

        [JsonProperty]
        public String EntryStage
        {
            get;
            set;
        }

        [JsonProperty]
        public int SideWager
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Each list entry is one space-separated line that GameModel splits into positional arguments
    /// for the matching GE2ComponentModel add method.
    /// </summary>
    public class ModelConfig
    {
        public ModelConfig()
        {

        }

        public List<String> ModelStrategies
        {
            get;
            set;
        }

        public List<String> Triggers
        {
            get;
            set;
        }

        public List<String> SavedTriggerData
        {
            get;
            set;
        }

        public List<String> Overrides
        {
            get;
            set;
        }

        public List<String> Translations
        {
            get;
            set;
        }
    }

    public class StageConfig
    {
        public enum ParsingStage
        {
            eUnparsed,
            eParsingInheritance,
            eParsingInheritanceComplete,
            eParsingRunCommands,
            eParsingRunCommandsComplete,
            eParsingMetaData,
            eParsingMetaDataComplete,
            eParsingComplete
        }

        /// <summary>
        /// Starts at eUnparsed; nothing in this class advances it.
        /// </summary>
        public StageConfig.ParsingStage parsingStage = ParsingStage.eUnparsed;
        public bool ReadOnly = false;

        public StageConfig()
        {

        }

        [JsonProperty]
        public List<String> InheritStages
        {
            get;
            set;
        }

        public StageMetaDataConfig MetaData
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, StrategyConfig> Strategies
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, StateConfig> States
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, List<String>> ExternalSequences
        {
            get;
            set;
        }


        /// <summary>
        /// TryGetValue leaves config null on a miss, so a logged miss still returns null.
        /// </summary>
        public StateConfig GetState(String state)
        {
            StateConfig config;
            if (States.TryGetValue(state, out config) == false)
            {
                System.Diagnostics.Trace.TraceError("Missing State Info For : " + state);
            }

            return config;
        }
        public bool HasState(String state)
        {
            return States.ContainsKey(state);
        }
    }

    public class StageMetaDataConfig
    {
        public StageMetaDataConfig()
        {
        }

        [JsonProperty]
        public ReelStrips ReelStrips
        {
            get;
            set;
        }

        [JsonProperty]
        public String[] TransformSymbolName
        {
            get;
            set;
        }

        [JsonProperty]
        public ReelPaylines Paylines
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, List<String>> SoundList
        {
            get;
            set;
        }

        [JsonProperty]
        public String BundleToLoad
        {
            get;
            set;
        }

        [JsonProperty]
        public String PrefabToLoad
        {
            get;
            set;
        }

        [JsonProperty]
        public String EntryState;
    }

    public class StrategyConfig
    {
        [JsonProperty]
        public String Type
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, object> Tags
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, object> Strategies
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<String, object> MetaData
        {
            get;
            set;
        }

        [JsonProperty]
        public bool ForceOverride;
    }

    public class ControllerConfig
    {
        public ControllerConfig()
        {

        }
    }

    public class ReelStrips
    {
        public ReelStrips()
        {
        }

        /// <summary>
        /// Private and setter-only, but Json.NET fills it because of [JsonProperty], and each call
        /// rebuilds ReelStripsDictionary from scratch. Each reel string is split on commas without
        /// trimming. Example: {"base":["A,B,C","D,E"]} becomes two reels, ["A","B","C"] and
        /// ["D","E"], while "A, B" keeps the leading space in " B".
        /// </summary>
        [JsonProperty]
        Dictionary<string, List<String>> Strips
        {
            set
            {
                ReelStripsDictionary = new Dictionary<string, List<List<string>>>();
                foreach (var reelStrip in value)
                {
                    List<List<String>> newList = new List<List<string>>();
                    reelStrip.Value.ForEach(reel => newList.Add(reel.Split(',').ToList()));
                    ReelStripsDictionary.Add(reelStrip.Key, newList);
                }
                
            }
        }

        public Dictionary<string, List<List<string>>> ReelStripsDictionary
        {
            get;
            set;
        }
        /// <summary>
        /// Logs and returns null for an unknown name; throws if no strips were ever set.
        /// </summary>
        public List<List<string>> GetStrip(String name)
        {
            if(ReelStripsDictionary.ContainsKey(name) == false)
            {
                System.Diagnostics.Trace.TraceError("No strip with name [" + name + "]");
                return null;
            }

            return ReelStripsDictionary[name];
        }
    }

    public class ReelPaylines
    {
        public ReelPaylines()
        {
        }

        /// <summary>
        /// Each payline string becomes a list of ints, so "0,1,2,1,0" gives [0,1,2,1,0]. int.Parse
        /// accepts surrounding spaces but throws FormatException on an empty or non-numeric entry,
        /// as in "1,,2".
        /// </summary>
        [JsonProperty]
        List<String> Paylines
        {
            set
            {
                PaylineList = new List<List<int>>();
                value.ForEach(line => PaylineList.Add(line.Split(',').Select(str => int.Parse(str)).ToList()));
                
            }
        }
        public List<List<int>> PaylineList { get; set; }
    }

    public class StateConfig
    {
        public StateConfig()
        {
        }

        [JsonProperty]
        public Dictionary<string, string> MetaData
        {
            get;
            set;
        }

        [JsonProperty]
        public List<String> EnterSequence
        {
            get;
            set;
        }

        [JsonProperty]
        public List<String> LeaveSequence
        {
            get;
            set;
        }

        [JsonProperty]
        public Dictionary<string, string> Transition
        {
            get;
            set;
        }
    }

    
}
