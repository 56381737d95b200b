// Stand-in for the game engine (UnityEngine): KeyCode, the keys (Unity's numbering).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		P = 112
	}
}
