/*
 * Serializable pair of audio settings and a clip list, both created non-null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioAmbienceData {
	public AudioData audioData = new AudioData();
	public List<AudioClip> clips = new List<AudioClip>();
}
