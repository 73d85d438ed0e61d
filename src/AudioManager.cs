/*
 * Converts linear slider positions to decibels and writes them to three audio mixers; each setter
 * hands its own mixer to one shared conversion.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
	public const float MIN_SLIDER_VOLUME = 0.01f;
	/// <summary>
	/// Every assigned mixer must expose a parameter under this exact name.
	/// </summary>
	public const string VOLUME_PARAMETER_NAME = "MasterVolume";

	public AudioMixer MasterMixer;
	public AudioMixer Ambience;
	public AudioMixer SoundEffects;

	public void SetMasterVolume(float volumeSliderValue) {
		SetSliderVolume(MasterMixer, volumeSliderValue);
	}

	public void SetAmbienceVolume(float volumeSliderValue)
	{
		SetSliderVolume(Ambience, volumeSliderValue);
	}

	public void SetSfwVolume(float volumeSliderValue)
	{
		SetSliderVolume(SoundEffects, volumeSliderValue);
	}

	public void SetSliderVolume(AudioMixer mixer, float volumeSliderAmount)
	{
		// Clamping to 0.01 keeps Log10 finite: 1 gives 0 dB, 0.5 about -6 dB, and 0 or less floors
		// at -40 dB.
		float dbVolumeAmount = Mathf.Log10(Mathf.Max(volumeSliderAmount, MIN_SLIDER_VOLUME)) * 20;
		mixer.SetFloat(VOLUME_PARAMETER_NAME, dbVolumeAmount);
	}
}
