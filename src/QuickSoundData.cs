using UnityEngine;

/// <summary>
/// One recorded obstacle sound: its time from the start of the recording, and its pitch and volume
/// packed as hundredths in a byte (see the owners' FloatToByte / ByteToFloat).
/// </summary>
[System.Serializable]
public class QuickSoundData
{
	public float timefr;
	public byte sPitch;
	public byte sVolume;

	public QuickSoundData (float t, byte pitch, byte volume)
	{
		timefr = t;
		sPitch = pitch;
		sVolume = volume;
	}
}
