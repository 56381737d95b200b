// Stand-in for the game engine (UnityEngine): WWW, a web download. There is no network here:
// nothing is sent and every request fails at once.
namespace UnityEngine
{
	public sealed class WWW
	{
		public WWW(string url)
		{
		}

		public string error { get { return "No network connection"; } }

		public byte[] bytes { get { return new byte[0]; } }
	}
}
