/*
 * Plays clips through its audio sources, reached through the static instance set in Awake. Every
 * play sets the source's clip and starts it, cutting off whatever that source was playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	public AudioSource efxSource;
	public AudioSource efxSource2;
	public AudioSource efxSource3;
	public AudioSource musicSource;
	public AudioSource musicSource2;

	public AudioClip buttonPress1;
	public AudioClip buttonPress2;
	public AudioClip buttonPress3;
	public AudioClip smallPurchasse;
	public AudioClip bigPurchasse;
	public AudioClip filliUpGasClip;

	public float lowPitchRange = .95f;
	public float highPitchRange = 1.05f;

	void Awake()
	{
		instance = this;
	}

	public void PlaySingle(AudioClip clip)
	{
		Play(efxSource, clip);
	}

	// the second and third sources let sounds overlap
	public void PlaySingle2(AudioClip clip)
	{
		Play(efxSource2, clip);
	}

	public void PlaySingle3(AudioClip clip)
	{
		Play(efxSource3, clip);
	}

	public void StopSource1()
	{
		efxSource.Stop();
	}

	public void PlayMusic(AudioClip clip)
	{
		Play(musicSource, clip);
	}

	// one of the clips at a slightly random pitch
	public void RandomizeSfx(params AudioClip[] clips)
	{
		// The pitch stays on efxSource afterwards, so later PlaySingle calls use it too. The clips
		// must not be empty, because reading index 0 of an empty array fails.
		efxSource.pitch = Random.Range(lowPitchRange, highPitchRange);
		Play(efxSource, clips[Random.Range(0, clips.Length)]);
	}

	void Play(AudioSource source, AudioClip clip)
	{
		source.clip = clip;
		source.Play();
	}
}
