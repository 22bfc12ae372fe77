/*
 * Plays a random clip from the Sounds entries carrying the requested tag, using PlayOneShot on
 * this object's AudioSource. When no entry matches, it logs an error instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
    public List<TaggedSound> Sounds;

    private AudioSource audioSource;

    void Start()
    {
        // Fetched in Start, so PlayRandomSound only works after Start has run.
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayRandomSound(string tag)
    {
        List<AudioClip> clips = Sounds.FindAll(ts => ts.Tags.Contains(tag)).ConvertAll(ts => ts.Clip);
        if (clips.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index falls in 0 to Count
            // - 1.
            AudioClip clip = clips[UnityEngine.Random.Range(0, clips.Count)];
            audioSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("No sounds with ID " + tag + " found!!");
        }
    }
}
