// Stand-in for the game engine (UnityEngine): Cursor and CursorMode, the mouse pointer's picture.
namespace UnityEngine
{
	public enum CursorMode
	{
		Auto
	}

	public static class Cursor
	{
		/// <summary>No pointer is drawn here, so the picture is not kept.</summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}
}
