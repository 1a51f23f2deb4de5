/*
 * Drives one shared AudioSource: playBackgroundMusic loads a Resources clip by path and plays it,
 * looping by default, and resetMusic stops it and turns looping off.
 */
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using UnityEngine;

namespace Assets.Scripts.GameLogic {
	public class ScenarioEventBehaviour : Singleton<ScenarioEventBehaviour> {

		public AudioSource audioSource;

		public void playBackgroundMusic(string musicPath, bool inLoop = true) {
			audioSource.clip = Resources.Load<AudioClip> (musicPath);
			audioSource.loop = inLoop;
			audioSource.Play ();
		}

		public void resetMusic() {
			audioSource.Stop ();
			audioSource.loop = false;
		}
	}
}
