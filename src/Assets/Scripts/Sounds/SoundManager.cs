using UnityEngine;

// Plays the game's music and sound effects; the settings switch the sources' volumes.
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	public AudioSource efxSource;
	public AudioSource musicSource;
	public AudioSource musicSource2;

	void Awake()
	{
		instance = this;
	}
}
