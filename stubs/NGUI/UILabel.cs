// Stand-in for the NGUI 2.x UI library: UILabel, a widget showing text (text, effect colour,
// printed size).
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// A widget showing text. The text reads back as it was set. With no fonts here, the printed size
/// assumes every character is half as wide as the font size (the label's y scale), and wraps
/// words at lineWidth pixels when that is set.
/// </summary>
public class UILabel : UIWidget
{
	private const float GlyphWidth = 0.5f;

	public string text = "";
	public Color effectColor = Color.black;
	public int lineWidth;

	/// <summary>
	/// The printed size in units of the font size: x is the widest line, y the number of lines.
	/// Colour codes such as [FF0000] and [-] take no room.
	/// </summary>
	public Vector2 relativeSize
	{
		get
		{
			string plain = Regex.Replace(text ?? "", @"\[([0-9A-Fa-f]{6}|-)\]", "");
			float fontSize = Mathf.Abs(transform.localScale.y);
			int perLine = (lineWidth > 0 && fontSize > 0f) ? Mathf.Max(1, Mathf.FloorToInt(lineWidth / (fontSize * GlyphWidth))) : int.MaxValue;
			int lines = 0;
			int widest = 0;
			foreach (string paragraph in plain.Split('\n'))
			{
				lines++;
				int length = 0;
				foreach (string word in paragraph.TrimEnd('\r').Split(' '))
				{
					if (length > 0 && length + 1 + word.Length > perLine)
					{
						widest = Mathf.Max(widest, length);
						lines++;
						length = word.Length;
					}
					else
					{
						length = (length == 0) ? word.Length : length + 1 + word.Length;
					}
				}
				widest = Mathf.Max(widest, length);
			}
			return new Vector2(widest * GlyphWidth, lines);
		}
	}
}
