/*
 * Plays the four interface clips through one AudioSource, and Awake stores the latest instance in
 * the static field. Each play is a one-shot, so a new clip does not cut off one still sounding.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource audioSource;

	public AudioClip buttonClick;

	public AudioClip buttonClosed;

	public AudioClip buttonPlay;

	public AudioClip buyIAP;

	private void Awake()
	{
		SoundManager.instance = this;
	}

	public void SoundButtonClick()
	{
		this.audioSource.PlayOneShot(this.buttonClick);
	}

	public void SoundButtonClosed()
	{
		this.audioSource.PlayOneShot(this.buttonClosed);
	}

	public void Sound_ButtonPlay()
	{
		this.audioSource.PlayOneShot(this.buttonPlay);
	}

	public void Sound_BuyIAP()
	{
		this.audioSource.PlayOneShot(this.buyIAP);
	}
}
