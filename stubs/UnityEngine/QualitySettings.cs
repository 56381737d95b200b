// Stand-in for the game engine (UnityEngine): QualitySettings, the rendering quality level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		/// <summary>Nothing is rendered here, so the level changes nothing.</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}
}
