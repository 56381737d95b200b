/// <summary>
/// One line of an incoming message (mission talk, tutorial hints); the text is filled in from the
/// localization before it is shown.
/// </summary>
[System.Serializable]
public class IncomingMessageInfo
{
	public string message = string.Empty;
}
