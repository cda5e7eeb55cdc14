/*
 * Holds a flat set of string settings for project plugins. It supports lookup, filtered copies, a
 * readable dump, and round-tripping through pretty-printed JSON with LitJson. ParameterManager
 * builds one from a JSON text asset and reads it through these methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MIVEFEN.LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MIVEFEN.ProjectPluginParameters
{
    [Serializable]
    public class ParameterConfig
    {
        /// <summary>
        /// Public so that JsonMapper can fill it from and write it to a JSON object of string
        /// values.
        /// </summary>
        public Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// A missing key falls through to the indexer, which throws KeyNotFoundException, so probe
        /// first with Has or TryGet.
        /// </summary>
        public string Get(string key)
        {
            if (!parameters.ContainsKey(key))
            {
            }
            return parameters[key];
        }

        public bool Has(string key)
        {
            return parameters.ContainsKey(key);
        }

        public bool TryGet(string key, out string result)
        {
            return parameters.TryGetValue(key, out result);
        }

        /// <summary>
        /// Returns a new dictionary containing only the keys that the predicate accepts. A null
        /// predicate gives an empty result, not every entry.
        /// </summary>
        public Dictionary<string, string> GetAll(Predicate<string> predicate)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (predicate != null)
            {
                foreach (var keyPair in parameters)
                {
                    if (predicate(keyPair.Key))
                    {
                        result[keyPair.Key] = keyPair.Value;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Stores the given dictionary by reference, so any later change the caller makes to it
        /// shows up in this config.
        /// </summary>
        public void SetParams(Dictionary<string, string> parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Writes one line per pair, for example "\tkey: value", in the dictionary's enumeration
        /// order.
        /// </summary>
        public string GetDebugString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                sb.Append("\t").Append(pair.Key).Append(": ").Append(pair.Value).AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// The JSON has to map to this class's fields, that is an object with a "parameters" object
        /// of strings.
        /// </summary>
        public static ParameterConfig FromJson(string text)
        {
            return JsonMapper.ToObject<ParameterConfig>(text);
        }

        /// <summary>
        /// PrettyPrint makes JsonWriter indent its output into the shared StringBuilder, which is
        /// then returned as a string.
        /// </summary>
        public string ToJson()
        {
            var stringBuilder = new StringBuilder();
            var writer = new JsonWriter(stringBuilder);
            writer.PrettyPrint = true;

            JsonMapper.ToJson(this, writer);
            return stringBuilder.ToString();
        }
    }
}
