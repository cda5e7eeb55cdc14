namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Marks one field or property; the attribute carries no settings.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class JsonInclude : System.Attribute
    {
        /// <summary>
        /// Used to include non-public fields or properties.
        /// </summary>
        public JsonInclude() {}      
    }
}
