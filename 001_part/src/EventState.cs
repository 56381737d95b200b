/// <summary>
/// Steps of a story event, from the question through the stat check to the result.
/// </summary>
public enum EventState
{
	NoEvent,
	Question,
	WaitingForResponse,
	GotAcknowledgement,
	Testing,
	WaitingForTestAcknowledgement,
	Success,
	Failure,
	WaitingForResultAcknowledgement
}
