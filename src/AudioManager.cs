/*
 * Plays sounds through one AudioSource per key on the manager's object. Play reuses or adds the
 * source for a key, loads the clip from "Sounds/" and starts it. PlayMusic first stops every key
 * recorded as music. Muting combines the manager's flags with Data's settings, and UpdateMute
 * reapplies the result to every source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays effects and music from Resources. A sound's key is the last part of its path, so
/// "Effects/AudienceIdle" is stopped with StopSound("AudienceIdle"). Kept across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
	#region LOCALS
	/// <summary>
	/// Entries are added per key; no method here removes them.
	/// </summary>
	private Dictionary<string, AudioSource> pSounds = new Dictionary<string, AudioSource>();
	/// <summary>
	/// A key once played as music stays on the music mute rule in UpdateMute, even if later played
	/// through PlaySFX.
	/// </summary>
	private List<string> pMusicKeys = new List<string>();
	private bool pMuteSFX;
	private bool pMuteMusic;
	#endregion

	#region INIT
	private void Awake()
	{
		// Registered in Awake so other scripts can reach it before their Start.
		Scripts.audioManager = this;
		DontDestroyOnLoad(gameObject);
	}
	#endregion

	#region PLAY
	public void PlaySFX(string aName)
	{
		PlaySFX(aName, 1, 0);
	}

	public void PlaySFX(string aName, float aVolume)
	{
		PlaySFX(aName, aVolume, 0);
	}

	/// <summary>
	/// Loops -1 plays until stopped.
	/// </summary>
	public void PlaySFX(string aName, float aVolume, int aLoops)
	{
		AudioSource tSource = Play(aName, aVolume, aLoops);
		tSource.mute = IsSFXMuted();
	}

	public void PlayMusic(string aName)
	{
		PlayMusic(aName, 1, 0);
	}

	public void PlayMusic(string aName, float aVolume)
	{
		PlayMusic(aName, aVolume, 0);
	}

	/// <summary>
	/// One music plays at a time; loops -1 plays until stopped.
	/// </summary>
	public void PlayMusic(string aName, float aVolume, int aLoops)
	{
		foreach (string tKey in pMusicKeys)
		{
			StopSound(tKey);
		}
		AudioSource tSource = Play(aName, aVolume, aLoops);
		tSource.mute = IsMusicMuted();
		string tMusicKey = Key(aName);
		if (!pMusicKeys.Contains(tMusicKey)) pMusicKeys.Add(tMusicKey);
	}

	private AudioSource Play(string aName, float aVolume, int aLoops)
	{
		string tKey = Key(aName);
		AudioSource tSource;
		// A destroyed source compares equal to null in Unity, so it is replaced.
		if (!pSounds.TryGetValue(tKey, out tSource) || tSource == null)
		{
			tSource = gameObject.AddComponent<AudioSource>();
			pSounds[tKey] = tSource;
		}
		tSource.clip = Resources.Load<AudioClip>("Sounds/" + aName);
		tSource.volume = aVolume;
		// Any nonzero value loops until stopped, not only -1; 0 plays once.
		tSource.loop = aLoops != 0;
		tSource.Play();
		return tSource;
	}

	private static string Key(string aName)
	{
		// Without a slash, LastIndexOf gives -1 and the whole name is the key. Paths with the same
		// last part share one source.
		return aName.Substring(aName.LastIndexOf('/') + 1);
	}
	#endregion

	#region CONTROL
	public AudioSource GetSound(string aKey)
	{
		AudioSource tSource;
		return pSounds.TryGetValue(aKey, out tSource) ? tSource : null;
	}

	public void StopSound(string aKey)
	{
		AudioSource tSource = GetSound(aKey);
		if (tSource != null) tSource.Stop();
	}

	public void StopAllSounds()
	{
		foreach (AudioSource tSource in pSounds.Values)
		{
			tSource.Stop();
		}
	}

	public void MuteSFX(bool aMute)
	{
		pMuteSFX = aMute;
		UpdateMute();
	}

	public void MuteMusic(bool aMute)
	{
		pMuteMusic = aMute;
		UpdateMute();
	}

	public void SetMusicVolume(float aVolume)
	{
		foreach (string tKey in pMusicKeys)
		{
			pSounds[tKey].volume = aVolume;
		}
	}

	private bool IsSFXMuted()
	{
		return pMuteSFX || !Data.sfx || Data.muteAllSound;
	}

	private bool IsMusicMuted()
	{
		return pMuteMusic || !Data.music || Data.muteAllSound;
	}

	private void UpdateMute()
	{
		foreach (KeyValuePair<string, AudioSource> tPair in pSounds)
		{
			tPair.Value.mute = pMusicKeys.Contains(tPair.Key) ? IsMusicMuted() : IsSFXMuted();
		}
	}
	#endregion
}
