namespace MIVEFEN.LitJson
{
    /// <summary>
    /// When a <see cref="JsonIgnore"/> field or property is skipped.
    /// </summary>
    [System.Flags]
    public enum JsonIgnoreWhen
    {
        Serializing = 1,
        Deserializing = 2
    }
}
