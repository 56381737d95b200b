// Stand-in for the game engine (UnityEngine): NetworkReachability, the kinds of connection.
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable
	}
}
