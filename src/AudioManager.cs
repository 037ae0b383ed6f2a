/*
 * Plays one-shot effects through the soundEffect source and controls two background tracks, with a
 * global mute through AudioListener. Effects are loaded from Resources by path, and only the spin
 * clip is cached after its first load.
 */
using System;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
	[SerializeField]
	private AudioSource soundEffect;

	[SerializeField]
	private AudioSource wordBgmAudioSource;

	[SerializeField]
	private AudioSource mergeBgmAudioSource;

	private AudioClip spinClip;

	public void PlaySound(string path)
	{
		this.PlaySound(path, 1f);
	}

	public void PlaySound(string path, float volume)
	{
		AudioClip clip = null;
		// Only this path is cached in spinClip; every other path goes through Resources.Load on
		// each call.
		if ("Sound/Spin".Equals(path))
		{
			if (this.spinClip == null)
			{
				this.spinClip = Resources.Load<AudioClip>(path);
			}
			clip = this.spinClip;
		}
		else
		{
			clip = Resources.Load<AudioClip>(path);
		}
		// The volume goes on the AudioSource component of this GameObject, while the clip plays
		// through soundEffect.
		base.GetComponent<AudioSource>().volume = volume;

		this.PlaySound(clip);
	}

	public void PlaySound(AudioClip clip)
	{
		this.soundEffect.PlayOneShot(clip);
	}

	public void StopSound()
	{
		this.soundEffect.Stop();
	}

	public void PauseSound()
	{
		this.soundEffect.Pause();
	}

	public void ResumeSound()
	{
		this.soundEffect.UnPause();
	}

	public void MuteSound(bool muted)
	{
		if (muted)
		{
			// This sets the global listener volume, so background music is silenced along with
			// effects.
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
	}

	public void PlayWordBackgroundMusic()
	{
		// The isPlaying check keeps a repeated call from restarting the track, and an unassigned
		// source is skipped.
		if (this.wordBgmAudioSource != null && !this.wordBgmAudioSource.isPlaying)
		{
			this.wordBgmAudioSource.Play();
		}
	}

	public void StopWordBackgroundMusic()
	{
		if (this.wordBgmAudioSource != null && this.wordBgmAudioSource.isPlaying)
		{
			this.wordBgmAudioSource.Stop();
		}
	}

	public void PlayMergeBackgroundMusic()
	{
		if (this.mergeBgmAudioSource != null && !this.mergeBgmAudioSource.isPlaying)
		{
			this.mergeBgmAudioSource.Play();
		}
	}

	public void StopMergeBackgroundMusic()
	{
		if (this.mergeBgmAudioSource != null && this.mergeBgmAudioSource.isPlaying)
		{
			this.mergeBgmAudioSource.Stop();
		}
	}
}
