namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Limited to fields and properties, and AllowMultiple is left at its default of false, so each
    /// member carries at most one alias.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class JsonAlias : System.Attribute
    {
        /// <summary>
        /// Used to Alias a field/property json name.
        /// </summary>
        /// <param name="aliasName">The Alias to use when Serializing and Deserializing. Original name can be used when Deserializing as well</param>
        /// <param name="acceptOriginalName">Accept the Original name when Deserializing</param>
        public JsonAlias(string aliasName, bool acceptOriginalName = false)
        {
            Alias = aliasName;
            // Defaults to false, so only the alias is matched when reading unless the caller opts
            // in.
            AcceptOriginal = acceptOriginalName;
        }

        /// <summary>
        /// The field/property Alias
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// Accept the Original (origin C# object) name when Deserializing/>
        /// </summary>
        public bool AcceptOriginal { get; private set; }
    }
}
