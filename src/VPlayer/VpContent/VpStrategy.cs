/*
 * Holds a strategy as a list of weighted properties built from a JSON array, one VpProperty per
 * element. It can be searched by property id and turned back into a list of JSON-ready
 * dictionaries. A null input gives an empty strategy.
 */
using System.Collections.Generic;

namespace Assets.Core.VPlayer.VpContent
{
    public class VpStrategy : List<VpProperty>
    {
        public VpStrategy(object value)
        {
            if (value == null)
                return;
            var vpProperties = value as List<object>;
            foreach (var vpProperty in vpProperties)
            {
                Add(new VpProperty(vpProperty));
            }
        }

        public bool ContainsProperty(string id)
        {
            // Linear scan comparing ids, returning true on the first match.
            foreach (var vpProperty in this)
            {
                if (vpProperty.Id == id)
                    return true;
            }
            return false;
        }

        public List<object> GetStrategy()
        {
            var result = new List<object>();
            foreach (var vpProperty in this)
            {
                result.Add(vpProperty.GetProperty());
            }
            return result;
        }
    }
}
