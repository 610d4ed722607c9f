/*
 * Reads the catalogue of known properties from a JSON file under the data folder when it is
 * constructed. Each top-level key becomes a PropertyView whose Id is that key, with its name,
 * default weight and flags read from the node. Entries are stored in a dictionary reached through
 * the indexer.
 */
using Assets.Core.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Core.VPlayer
{
    public class PropertyView
    {
        public string Id;
        public string Name;
        public int DefaultWeight;
        /// <summary>
        /// Read from is_single, which defaults to true when the node lacks it.
        /// </summary>
        public bool IsSingle;
        public bool HasElementsList;
    }

    public class VpPropertiesView
    {
        private readonly string _propertiesJSON;

        public readonly Dictionary<string, PropertyView> Properties = new Dictionary<string, PropertyView>();

        public VpPropertiesView()
        {
            _propertiesJSON = Application.dataPath + "/Core/VPlayer/Properties.json";
            Load();
        }

        public PropertyView this[string key]
        {
            get { return Properties[key]; }
            // Setting a key adds a view or replaces an existing one.
            set { Properties[key] = value; }
        }

        private void Load()
        {
            foreach (var property in JsonData.ParseFile(_propertiesJSON))
            {
                AddProperty(property.Key, property.Value);
            }
        }

        private void AddProperty(string key, object value)
        {
            var dictionary = new Dictionary<string, object>((IDictionary<string, object>) value);
            // A missing name becomes an empty string, and is_single defaults to true.
            Properties.Add(key, new PropertyView
            {
                Id = key,
                Name = dictionary.GetString("name", string.Empty),
                DefaultWeight = dictionary.GetInt("default_weight"),
                IsSingle = dictionary.GetBool("is_single", true),
                HasElementsList = dictionary.GetBool("has_elements_list")
            });
        }
    }
}
