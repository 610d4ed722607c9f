using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.VPlayer.VpContent
{
    public class VpStrategies
    {
        private readonly string _strtegiesJSON;

        public readonly Dictionary<string, VpStrategy> Strategies = new Dictionary<string, VpStrategy>();

        public VpStrategies()
        {
            // Path of the strategies file under the data folder; Strategies stays empty if Load
            // adds nothing.
            _strtegiesJSON = Application.dataPath + "/Core/VPlayer/Strategies.json";
            Load();
        }

        public VpStrategy this[string key]
        {
            get { return Strategies[key]; }
            set { Strategies[key] = value; }
        }

        private void Load()
        {
        }

        public void Save()
        {
        }

        /// <summary>
        /// Serializable form: strategy name to its list of property dictionaries.
        /// </summary>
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
