using System;
using System.Collections.Generic;

namespace Assets.Core.Extensions
{
    /// <summary>
    /// Reads the values of a JSON node; numbers come as long or double and are converted.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static string GetString(this Dictionary<string, object> node, string key, string defaultValue)
        {
            object value;
            return node.TryGetValue(key, out value) && value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int GetInt(this Dictionary<string, object> node, string key, int defaultValue = 0)
        {
            object value;
            return node.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : defaultValue;
        }

        public static bool GetBool(this Dictionary<string, object> node, string key, bool defaultValue = false)
        {
            object value;
            return node.TryGetValue(key, out value) && value != null ? Convert.ToBoolean(value) : defaultValue;
        }

        /// <summary>The child node; a missing key throws.</summary>
        public static Dictionary<string, object> GetNode(this Dictionary<string, object> node, string key)
        {
            return (Dictionary<string, object>) node[key];
        }

        /// <summary>The child node, or a new empty one when the key is missing.</summary>
        public static Dictionary<string, object> TryGetNode(this Dictionary<string, object> node, string key)
        {
            object value;
            return node.TryGetValue(key, out value) && value is Dictionary<string, object>
                ? (Dictionary<string, object>) value
                : new Dictionary<string, object>();
        }
    }
}
