using UnityEngine;

//The battle music: one of its tracks plays at a time (0 normal battle, 1 infinite ladder).
public class CombatAudioController : MonoBehaviour
{
    public AudioSource[] audioRefs;
    private AudioSource currentAudio;

    public void play_ref_audio(int audioRef)
    {
        stop_current_audio();
        if (audioRef >= 0 && audioRef < audioRefs.Length && audioRefs[audioRef] != null)
        {
            currentAudio = audioRefs[audioRef];
            currentAudio.Play();
        }
    }

    public void stop_current_audio()
    {
        if (currentAudio != null)
        {
            currentAudio.Stop();
            currentAudio = null;
        }
    }
}
