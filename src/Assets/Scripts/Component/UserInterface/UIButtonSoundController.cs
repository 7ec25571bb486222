using UnityEngine;

public class UIButtonSoundController : MonoBehaviour {
	public AudioSource buttonDownAudioEffect;

	public void play_audio() {
		// use general button down if not linked
		if(buttonDownAudioEffect == null) {
			GetComponent<AudioSource>().Play();
			return;
		}else {
			buttonDownAudioEffect.Play();
		}
	}
}
