// Stand-in for the game engine (UnityEngine): LayerMask.NameToLayer over the engine's built-in
// layers and the project's layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Ground", "UI2D", "UIItems",
		};

		/// <summary>The layer's number, or -1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : System.Array.IndexOf(layerNames, layerName);
		}
	}
}
