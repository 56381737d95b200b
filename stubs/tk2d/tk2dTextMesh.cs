// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a text label holding its text and colour.
using UnityEngine;

/// <summary>
/// A text label. Text and colour are plain state; Commit would rebuild the mesh, and here there
/// is no mesh.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] private string _text = "";
	[SerializeField] private Color _color = Color.white;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public void Commit()
	{
	}
}
