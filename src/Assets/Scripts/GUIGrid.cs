/*
 * Lays out immediate-mode GUI controls on a fixed grid of 9 columns by 10 rows covering the
 * screen; each helper converts cell coordinates, and optional spans in cells, into a pixel Rect.
 */
using UnityEngine;

public static class GUIGrid 
{
	private const int Rows = 10;
	private const int Columns = 9;
	
	private static int cellWidth;
	private static int cellHeight;
	
	/// <summary>
	/// Cell size is read once, on first use of the class; a later resolution change keeps the old
	/// sizes.
	/// </summary>
	static GUIGrid()
	{
		// Integer division: a 1080-wide screen gives 120-pixel columns, while 1000 wide gives 111,
		// leaving 1 pixel unused at the right.
		cellWidth = Screen.width / Columns;
		cellHeight = Screen.height / Rows;
	}
	
	public static bool Button(int column, int row, string label)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	public static bool Button(int column, int row, string label, GUIStyle style)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label, style);
	}
	
	/// <summary>
	/// width and height count cells, so (1, 2, 3, 1) with 120x192 cells starts at (120, 384) and is
	/// 360x192 pixels.
	/// </summary>
	public static bool Button(int column, int row, int width, int height, string label)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
	}
	
	public static bool Button(int column, int row, int width, int height, string label, GUIStyle style)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label, style);
	}
	
	public static bool RepeatButton(int column, int row, string label)
	{
		return GUI.RepeatButton(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	public static void Box(int column, int row, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	public static void Box(int column, int row, int width, int height, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
	}
	
	public static string TextField(int column, int row, string label)
	{
		return GUI.TextField(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
}
