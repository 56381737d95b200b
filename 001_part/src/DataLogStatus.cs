/// <summary>
/// Log statuses named by the shops. APPEARED is an entry still undiscovered, so the crystal shop
/// offers only the consumables whose entry the player has discovered.
/// </summary>
public static class DataLogStatus
{
	public const DataLogEntry.DataEntryStatus APPEARED = DataLogEntry.DataEntryStatus.undiscovered;
}
