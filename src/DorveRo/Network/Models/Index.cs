/*
 * Map of endpoint ids to paths, read from the index response. GetPath throws ArgumentException
 * when the id is absent and returns null when the stored value is not a string. GetGamesPath
 * expects Paths to hold a "Games" JObject and looks the game id up inside it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace DorveRo.Network.Models
{
    public class Index
    {
        public Index()
        {
        }

        public Dictionary<string, object> Paths { get; set; }

        public string GetPath(string id)
        {
            object path;
            if (Paths.TryGetValue(id, out path))
            {
                return path as string;
            }
            throw new ArgumentException("Invalid path for id  " + id);
        }

        public string GetGamesPath(string gameId)
        {
            var gamesObj = Paths["Games"] as JObject;
            var path = gamesObj.Value<string>(gameId);

            return path;
        }
    }
}
