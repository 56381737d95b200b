// Stand-in for the game engine (UnityEngine): TextAsset, a text file loaded as an asset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		[SerializeField]
		string m_Text = "";

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text { get { return m_Text; } }
	}
}
