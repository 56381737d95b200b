// Stand-in for the Wwise sound engine: AKRESULT, the result code of its calls.
/// <summary>
/// Result of a sound engine call.
/// </summary>
public enum AKRESULT
{
	AK_Success = 1
}
