using UnityEngine;

/// <summary>
/// Dialogue panel of the UI root. The root manager only keeps a reference to it; nothing calls
/// into it, so it holds no behaviour of its own.
/// </summary>
public class DialogueHandler : MonoBehaviour
{
}
