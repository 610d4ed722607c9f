/*
 * Converts JSON text into trees of plain .NET values and back with System.Text.Json. Parse loads a
 * JsonDocument and walks its root through the recursive Read, which builds the whole tree before
 * the document is disposed, so the result holds no JsonElement. Write walks such a tree back
 * through a Utf8JsonWriter and returns indented UTF-8 text. Numbers are read as long when they fit
 * and as double otherwise, and they are written back the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Assets.Core.Extensions
{
    /// <summary>
    /// JSON text to and from plain trees: Dictionary&lt;string, object&gt;, List&lt;object&gt;, long,
    /// double, string, bool and null.
    /// </summary>
    public static class JsonData
    {
        public static object Parse(string text)
        {
            using (var document = JsonDocument.Parse(text))
            {
                return Read(document.RootElement);
            }
        }

        public static Dictionary<string, object> ParseFile(string path)
        {
            // A root that is an array or a scalar makes this cast throw, and a root of null
            // returns null.
            return (Dictionary<string, object>) Parse(File.ReadAllText(path));
        }

        private static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var node = new Dictionary<string, object>();
                    // If a property name repeats, the indexer keeps the last value.
                    foreach (var property in element.EnumerateObject()) node[property.Name] = Read(property.Value);
                    return node;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray()) list.Add(Read(item));
                    return list;
                case JsonValueKind.Number:
                    long number;
                    // An integer that fits 64 bits, such as 3, comes back as long 3. Anything
                    // else, such as 3.5, 3.0 or 1e3, comes back as a double.
                    return element.TryGetInt64(out number) ? (object) number : element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                // JSON null lands here and becomes a null value in the tree.
                default:
                    return null;
            }
        }

        public static string Write(object value)
        {
            using (var stream = new MemoryStream())
            {
                // The writer is disposed, which flushes it, before stream.ToArray reads the bytes;
                // otherwise buffered output could be missing.
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions {Indented = true}))
                {
                    Write(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary) value)
                {
                    // Keys must be strings; any other key type makes this cast throw.
                    writer.WritePropertyName((string) entry.Key);
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (var item in (IList) value) Write(writer, item);
                writer.WriteEndArray();
            }
            else if (value is string) writer.WriteStringValue((string) value);
            else if (value is bool) writer.WriteBooleanValue((bool) value);
            else if (value is double || value is float) writer.WriteNumberValue(System.Convert.ToDouble(value));
            else if (value == null) writer.WriteNullValue();
            else writer.WriteNumberValue(System.Convert.ToInt64(value));
        }
    }
}
