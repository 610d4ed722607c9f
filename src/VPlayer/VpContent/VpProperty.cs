/*
 * Holds one weighted entry of a strategy, read from a JSON node with id, weight and optional
 * params, and turned back into such a node by GetProperty. A null node leaves Id null, Weight 0
 * and Params empty.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.VPlayer.VpContent
{
    public class VpProperty
    {
        public string Id;
        public int Weight;
        public Dictionary<string, object> Params = new Dictionary<string, object>();

        public VpProperty(object value)
        {
            if (value == null)
                return;
            var dictionary = new Dictionary<string, object>((IDictionary<string, object>) value);
            Id = dictionary.GetString("id", string.Empty);
            Weight = dictionary.GetInt("weight");
            Params = dictionary.TryGetNode("params");
        }

        public T GetParam<T>(string key)
        {
            // The stored value is cast to T, and a missing key gives default(T).
            if (Params.ContainsKey(key))
                return (T) Params[key];
            return default(T);
        }

        public Dictionary<string, object> GetProperty()
        {
            var value = new Dictionary<string, object> {{"id", Id}, {"weight", Weight}};
            // Params is written only when it is not empty, so a property without params
            // round-trips without the key.
            if (Params.Count > 0)
                value.Add("params", Params);
            return value;
        }
    }
}
