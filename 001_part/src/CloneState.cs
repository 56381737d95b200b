/// <summary>
/// Whether a clone in the vat can be chosen.
/// </summary>
public enum CloneState
{
	Available,
	Locked,
	ComingSoon
}
