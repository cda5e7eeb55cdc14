/// <summary>
/// One serialized entry: string id, its text, and a size multiplier.
/// </summary>
[System.Serializable]
public class LocalizedText 
{
	public string id;
	public string text;
	public float size_mod = 1.0f;
}
