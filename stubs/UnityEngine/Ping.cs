// Stand-in for the game engine (UnityEngine): Ping. There is no network here: nothing is sent
// and the ping never completes.
namespace UnityEngine
{
	public sealed class Ping
	{
		public Ping(string address)
		{
		}

		public bool isDone { get { return false; } }
	}
}
