/*
 * Converts objects to and from JSON through Newtonsoft.Json, with a separate contract resolver for
 * each direction so a JsonIgnore can apply only when reading or only when writing. ToObject
 * deserializes with the reading settings. ToJson serializes into the Newtonsoft writer wrapped by
 * a JsonWriter. The resolver adds JsonInclude fields and properties to what is serialized, marks
 * members named by a type-level JsonIgnoreMember or a matching JsonIgnore as ignored, and renames
 * aliased members. When reading, it also adds a second property under the member's own name for
 * aliases that accept the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Maps objects to JSON text and back, honouring the fork's attributes
    /// (<see cref="JsonIgnore"/>, <see cref="JsonAlias"/>, <see cref="JsonInclude"/>, <see cref="JsonIgnoreMember"/>).
    /// The work itself is done by Newtonsoft.Json.
    /// </summary>
    public static class JsonMapper
    {
        /// <summary>
        /// The resolver here is built for Deserializing, so only JsonIgnore attributes whose Usage
        /// includes that flag are skipped on reading.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializerSettings readSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new AttributeContractResolver(JsonIgnoreWhen.Deserializing)
        };

        /// <summary>
        /// One serializer is built once and reused by every ToJson call; its resolver is built for
        /// Serializing.
        /// </summary>
        private static readonly Newtonsoft.Json.JsonSerializer writeSerializer = Newtonsoft.Json.JsonSerializer.Create(new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new AttributeContractResolver(JsonIgnoreWhen.Serializing)
        });

        public static T ToObject<T>(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, readSettings);
        }

        public static void ToJson(object obj, JsonWriter writer)
        {
            writeSerializer.Serialize(writer.TextWriter, obj);
            // The flush pushes buffered text through the StringWriter into the caller's
            // StringBuilder, so the text is there as soon as the call returns.
            writer.TextWriter.Flush();
        }

        /// <summary>
        /// Turns the fork's attributes into Newtonsoft.Json contract rules, for one direction.
        /// </summary>
        private class AttributeContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// NonPublic is included so private fields and properties marked JsonInclude are found
            /// too.
            /// </summary>
            private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            private readonly JsonIgnoreWhen direction;

            public AttributeContractResolver(JsonIgnoreWhen direction)
            {
                this.direction = direction;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // The base list is what Newtonsoft.Json would serialize by default; Contains keeps
                // a public JsonInclude member that is already listed from being added twice.
                var members = base.GetSerializableMembers(objectType);
                foreach (var member in objectType.GetMembers(InstanceMembers))
                {
                    // Only fields and properties count; JsonInclude on any other kind of member
                    // has no effect.
                    if ((member is FieldInfo || member is PropertyInfo)
                        && member.IsDefined(typeof(JsonInclude), true)
                        && !members.Contains(member))
                    {
                        members.Add(member);
                    }
                }
                return members;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var properties = base.CreateProperties(type, memberSerialization);

                var ignoredNames = new HashSet<string>();
                // With inherit set to true, JsonIgnoreMember attributes on base types count too,
                // and the names from all of them are merged.
                foreach (JsonIgnoreMember ignoreMember in type.GetCustomAttributes(typeof(JsonIgnoreMember), true))
                {
                    ignoredNames.UnionWith(ignoreMember.Members);
                }

                var result = new List<JsonProperty>();
                foreach (var property in properties)
                {
                    // The match is on the member's C# name, not its JSON name, so a member renamed
                    // by JsonAlias can still be ignored here.
                    if (ignoredNames.Contains(property.UnderlyingName))
                    {
                        property.Ignored = true;
                    }
                    result.Add(property);

                    // An alias that accepts the original name reads that name too.
                    var member = type.GetMember(property.UnderlyingName, InstanceMembers).FirstOrDefault();
                    var alias = member == null ? null : (JsonAlias)Attribute.GetCustomAttribute(member, typeof(JsonAlias), true);
                    // Example: a member hp with alias health that accepts the original reads from
                    // both "health" and "hp"; when writing, only "health" is produced.
                    if (alias != null && alias.AcceptOriginal && direction == JsonIgnoreWhen.Deserializing && !property.Ignored)
                    {
                        // CreateProperty applies the alias again, so the name must be set back to
                        // the member's own name on the next line.
                        var original = CreateProperty(member, memberSerialization);
                        original.PropertyName = member.Name;
                        result.Add(original);
                    }
                }
                return result;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);

                if (member.IsDefined(typeof(JsonInclude), true))
                {
                    // Forcing these on lets Newtonsoft.Json get and set a JsonInclude member that
                    // default creation would leave unreadable or unwritable.
                    property.Readable = true;
                    property.Writable = true;
                }

                var ignore = (JsonIgnore)Attribute.GetCustomAttribute(member, typeof(JsonIgnore), true);
                // Example: Usage Serializing (1) against direction Deserializing (2) gives 1 & 2 =
                // 0, so the member is still read; Usage with both flags (3) is skipped both ways.
                if (ignore != null && (ignore.Usage & direction) != 0)
                {
                    property.Ignored = true;
                }

                var alias = (JsonAlias)Attribute.GetCustomAttribute(member, typeof(JsonAlias), true);
                if (alias != null)
                {
                    property.PropertyName = alias.Alias;
                }

                return property;
            }
        }
    }
}
