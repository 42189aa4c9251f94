/*
 * Keeps one music AudioSource alive across scene loads through a DontDestroyOnLoad singleton, and
 * holds a coroutine that fades it out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public static MusicManager Instance;
	public AudioSource MusicAudioSource;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
    }

	void Start ()
	{

	}

    IEnumerator VolumeFadeDown()
    {
        while(true)
        {
            // Wait .5 secs
            yield return new WaitForSeconds(0.5f);
           
            // Each half second the volume drops by 10 percent; from 1.0 it falls below 0.001 after
            // 66 steps, about 33 seconds, and playback then stops.
            MusicAudioSource.volume *= 0.90f;

            if (MusicAudioSource.volume < 0.001f)
            {
                MusicAudioSource.Stop();
                StopCoroutine("VolumeFadeDown");
            }       
        }
    }
}
