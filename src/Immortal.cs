/*
 * Keeps one audio mixer across scene loads and switches its exposed isSound parameter between 0 dB
 * and -80 dB to unmute or mute. Every enable resets it to unmuted.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour
{
	public static Immortal instance = null;

	[SerializeField]
	private AudioMixer _audioMixed;

	private float unmute;

	private float mute = -80f;

	private string sound = "isSound";

	private void OnEnable()
	{
		this._audioMixed.SetFloat(this.sound, 0f);
		Immortal.instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public void MuteSound()
	{
		this._audioMixed.SetFloat(this.sound, this.mute);
	}

	public void UnmuteSound()
	{
		this._audioMixed.SetFloat(this.sound, this.unmute);
	}
}
