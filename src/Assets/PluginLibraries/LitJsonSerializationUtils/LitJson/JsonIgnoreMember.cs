/*
 * Attribute, repeatable on classes and structs, that carries a set of member names given either as
 * arguments or as a collection.
 */
using System.Collections.Generic;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Alternative to Newtonsoft.Json.JsonIgnoreAttribute for aot platforms
    /// (see http://litjson.net/)
    /// </summary>
    [System.AttributeUsage(
        System.AttributeTargets.Class |
        System.AttributeTargets.Struct,
        AllowMultiple = true)]
    public class JsonIgnoreMember : System.Attribute
    {
        public JsonIgnoreMember(params string[] members)
            : this((ICollection<string>)members) { }

        public JsonIgnoreMember(ICollection<string> members)
        {
            // Copies the names into a new set, so duplicate names collapse to one entry.
            Members = new HashSet<string>(members);
        }

        public HashSet<string> Members { get; private set; }
    }
}
