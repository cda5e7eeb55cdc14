namespace MIVEFEN.LitJson
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class JsonIgnore : System.Attribute
    {
        /// <summary>
        /// Used to ignore specific fields or properties.
        /// </summary>
        public JsonIgnore()
        {
            // The parameterless form ignores the member both when writing and when reading.
            Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
        }

        /// <summary>
        /// Used to ignore specific fields or properties.
        /// </summary>
        /// <param name="usage">When to use this instruction.</param>
        public JsonIgnore(JsonIgnoreWhen usage)
        {
            // Pass a single JsonIgnoreWhen value to ignore the member only while writing or only
            // while reading.
            Usage = usage;
        }

        /// <summary>
        /// Determines when to use this instruction.
        /// </summary>
        public JsonIgnoreWhen Usage { get; private set; }
    }
}
