/*
 * Once started, plays the first music clip on loop at the saved music volume; SetVolume lets other
 * code reapply MusicValue.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    AudioSource MusicSource;

	void Start ()
    {
        ApplicationData.LoadMusic();
        MusicSource = GetComponent<AudioSource>();

        MusicSource.clip = ApplicationData.MusicClips[0];

        SetVolume();

        Play();
    }

    public void SetVolume()
    {
        MusicSource.volume = ApplicationData.MusicValue;
    }

    void Play()
    {
        MusicSource.loop = true;
        MusicSource.Play();
    }
}
