/// <summary>
/// Byte form of the player save. The save itself lives in BelviriaSavePref keys, and
/// BelviriaSavePlayer.LoadPlayerData(byte[]) reads nothing back, so the array is empty.
/// </summary>
public class BelviriaByteSerializer
{
	public byte[] ByteArray = new byte[0];
}
