/*
 * Keeps every music and sound source it creates in two lists, so that a mute switch reaches
 * sources already playing. It also keeps a flag for each channel, which sources created later
 * start with; both flags come from the saved Settings. The constructor sets the static instance
 * that the Settings music and sounds setters call.
 */
using System.Collections.Generic;
using UnityEngine;

// Plays the game's music and sounds; each channel can be muted, and a new sound on a muted channel starts muted.
public class AudioController {

	public static AudioController instance;

	List<AudioSource> music = new List<AudioSource>();
	List<AudioSource> sounds = new List<AudioSource>();
	bool musicMuted, soundsMuted;

	public AudioController() {
		instance = this;
		musicMuted = !Settings.music;
		soundsMuted = !Settings.sounds;
	}

	public AudioSource CreateAudio(string path, bool isMusic, bool loop) {
		AudioSource source = new GameObject(path).AddComponent<AudioSource>();
		source.clip = ResourcesController.Load(path, true) as AudioClip;
		source.loop = loop;
		source.mute = isMusic ? musicMuted : soundsMuted;
		(isMusic ? music : sounds).Add(source);
		source.Play();
		return source;
	}

	/// <summary>
	/// The flag is set as well as muting the list, so sources created later stay in step.
	/// </summary>
	public void MuteMusic() { musicMuted = true; Mute(music, true); }
	public void UnMuteMusic() { musicMuted = false; Mute(music, false); }
	public void MuteSounds() { soundsMuted = true; Mute(sounds, true); }
	public void UnMuteSounds() { soundsMuted = false; Mute(sounds, false); }

	static void Mute(List<AudioSource> sources, bool mute) {
		foreach (AudioSource source in sources)
			source.mute = mute;
	}
}
