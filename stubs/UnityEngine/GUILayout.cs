// Stand-in for the game engine (UnityEngine): GUILayout and GUILayoutOption, the immediate-mode
// GUI of OnGUI. Nothing is drawn; the host picks the button that counts as clicked.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// Set by the host: the label of the button that is clicked at the next Button call with that
		/// label (that call returns true and clears it).
		/// </summary>
		public static string PressedButton;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			if (PressedButton == null || PressedButton != text)
				return false;
			PressedButton = null;
			return true;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static GUILayoutOption MinWidth(float minWidth)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption();
		}
	}
}
