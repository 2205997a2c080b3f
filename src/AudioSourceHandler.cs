/*
 * Mutes its assigned AudioSource on Awake when playerSetting_IsAudioOn is false.
 */
using UnityEngine;
[AddComponentMenu("DalmeRex/Audio/AudioSourceHandler (Script)")]
public class AudioSourceHandler : iMono
{
	public AudioSource audioSource;
	
	public void Awake ()
	{
		audioSource.mute = !PPs.baseData.playerSetting_IsAudioOn;
	}
}
