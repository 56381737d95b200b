// Stand-in for the Wwise sound engine: AkInMemBankLoader, the component that loads a bank from memory (no banks here).
using UnityEngine;

/// <summary>
/// The in-memory bank loader component; the game only switches it off.
/// </summary>
public class AkInMemBankLoader : MonoBehaviour
{
}
