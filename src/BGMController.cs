/*
 * Plays background music as a shuffled run of clips with random silent gaps between them. Start
 * sets the volume from the player's saved data and draws the first gap. FixedUpdate counts the gap
 * down only while nothing is playing, then puts the next clip on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BGMController : MonoBehaviour
{
    public List<AudioClip> musicTracks;
    public AudioSource musicSource;
    public Vector2 minMaxDelay;
    public float timeTillPlay;

    public static BGMController current;

    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        musicSource.volume = PlayerController.current.PD.musicVolume;
        // The first gap is drawn between twice the minimum delay and the maximum; later gaps are
        // drawn between the minimum and the maximum.
        timeTillPlay = Random.Range(minMaxDelay.x * 2, minMaxDelay.y);
    }

    public void FixedUpdate()
    {
        if (!musicSource.isPlaying)
        {
            timeTillPlay -= Time.fixedDeltaTime;
            if(timeTillPlay <= 0)
            {
                if (musicSource.clip != null)
                {
                    // musicTracks holds the clips that are not on the source. The finished clip
                    // goes back into the list before the draw, so it can be picked again.
                    musicTracks.Add(musicSource.clip);
                }
                int r = Random.Range(0, musicTracks.Count);
                musicSource.clip = musicTracks[r];
                musicTracks.RemoveAt(r);
                musicSource.Play();
                timeTillPlay = Random.Range(minMaxDelay.x, minMaxDelay.y);
            }
        }
    }
}
