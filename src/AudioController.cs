/*
 * Starts the source at zero volume and fades it in; while fading in, Update adds
 * deltaTime/fadeTime of full volume each frame, and StartFadeOut switches to removing that share
 * of the current volume instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour
{

	public float fadeTime;
	public AudioSource audioSource;
	public AudioClip[] audioClips;
	bool fadeIn, fadeOut;

	void Start()
	{
		audioSource.Play();
		audioSource.volume = 0.0f;
		StartFadeIn(fadeTime);
	}

	void Update()
	{
		if (fadeIn)
		{
			if (audioSource.volume < 1.0f)
			{
				audioSource.volume += Time.deltaTime / fadeTime;
			}
		}
		if (fadeOut)
		{
			float startVolume = audioSource.volume;
			// The loss is proportional to the current level, so the volume approaches zero without
			// ever reaching it.
			audioSource.volume -= startVolume * Time.deltaTime / fadeTime;
		}
	}

	public void StartFadeIn(float fadeInTime)
	{
		fadeTime = fadeInTime;
		fadeIn = true;
	}

	public void StartFadeOut(float fadeOutTime)
	{
		fadeTime = fadeOutTime;
		fadeIn = false;
		fadeOut = true;
	}

	public void PlaySound(int index){
		audioSource.PlayOneShot(audioClips[index]);
	}
}
