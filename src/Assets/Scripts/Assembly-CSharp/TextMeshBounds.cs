using UnityEngine;

public class TextMeshBounds : MonoBehaviour
{
	public TextMesh text;

	private void Update()
	{
		Vector3 localScale = base.transform.localScale;
		localScale.x = GetWidth(text);
		base.transform.localScale = localScale;
	}

	public static float GetWidth(TextMesh mesh)
	{
		float num = 0f;
		char[] array = mesh.text.ToCharArray();
		foreach (char c in array)
		{
			if (mesh.font.GetCharacterInfo(c, out CharacterInfo info, mesh.fontSize, mesh.fontStyle))
			{
				num += (float)info.advance;
			}
		}
		return num * mesh.characterSize * 0.01f;
	}
}
