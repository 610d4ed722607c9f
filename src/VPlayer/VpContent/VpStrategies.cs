/*
 * Loads the named strategies from a JSON file under the data folder as soon as it is constructed,
 * and can write them back. Each top-level key names a strategy whose value is a list of weighted
 * properties. The indexer and Save work on the same dictionary, so edits made through the indexer
 * are what Save writes.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Core.Extensions;
using UnityEngine;

namespace Assets.Core.VPlayer.VpContent
{
    public class VpStrategies
    {
        private readonly string _strtegiesJSON;

        public readonly Dictionary<string, VpStrategy> Strategies = new Dictionary<string, VpStrategy>();

        public VpStrategies()
        {
            // Path of the strategies file under the data folder; Load fills Strategies from it.
            _strtegiesJSON = Application.dataPath + "/Core/VPlayer/Strategies.json";
            Load();
        }

        public VpStrategy this[string key]
        {
            get { return Strategies[key]; }
            // Setting a key adds a strategy or replaces an existing one.
            set { Strategies[key] = value; }
        }

        private void Load()
        {
            foreach (var strategy in JsonData.ParseFile(_strtegiesJSON))
            {
                // A later entry with the same key overwrites an earlier one.
                Strategies[strategy.Key] = new VpStrategy(strategy.Value);
            }
        }

        public void Save()
        {
            // The whole file is rewritten from the current dictionary.
            File.WriteAllText(_strtegiesJSON, JsonData.Write(GetStrategies()));
        }

        private Dictionary<string, object> GetStrategies() {
            var result = new Dictionary<string, object>();
            foreach (var key in Strategies.Keys)
            {
                result.Add(key, Strategies[key].GetStrategy());
            }
            return result;
        }

    }
}
