/*
 * Each frame, sets the object's x scale to a TextMesh's rendered width, summing glyph advances at
 * its font size and style; glyphs without character info add nothing.
 */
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
		float width = 0f;
		foreach (char c in mesh.text)
		{
			if (mesh.font.GetCharacterInfo(c, out CharacterInfo info, mesh.fontSize, mesh.fontStyle))
			{
				width += info.advance;
			}
		}
		return width * mesh.characterSize * 0.01f;
	}
}
