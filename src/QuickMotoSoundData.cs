using UnityEngine;

/// <summary>
/// One recorded engine event of MotoSound: at timefr either an idle burst with smoke (withSmoke),
/// the running loop (sPitch above 0.5), the kick (sVolume above 0.5), or silence (all zero).
/// </summary>
[System.Serializable]
public class QuickMotoSoundData
{
	public float timefr;
	public float sPitch;
	public float sVolume;
	public bool withSmoke;

	public QuickMotoSoundData (float t, float pitch, float vol)
	{
		timefr = t;
		sPitch = pitch;
		sVolume = vol;
	}

	public QuickMotoSoundData (float t, bool withSmoke)
	{
		timefr = t;
		this.withSmoke = withSmoke;
	}
}
