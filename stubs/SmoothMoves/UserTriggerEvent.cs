// Stand-in for SmoothMoves (bone animation): UserTriggerEvent and UserTriggerDelegate, what a fired trigger passes.
namespace SmoothMoves
{
	public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

	/// <summary>
	/// A fired user trigger, named by its tag.
	/// </summary>
	public class UserTriggerEvent
	{
		public string tag;

		public UserTriggerEvent(string tag)
		{
			this.tag = tag;
		}
	}
}
