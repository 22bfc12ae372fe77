/*
 * Plays Frames on an Image from a coroutine, holding each frame for a random time between its
 * DwellMin and DwellMax. Playback starts on enable when PlayOnStart is set. With Loop it wraps
 * forever; without Loop it stops after the last frame. The running flag is shared between Play,
 * the coroutine and OnDisable to keep at most one sequence going.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageAnimator : MonoBehaviour
{
    public List<Frame> Frames;
    public bool PlayOnStart;
    public bool Loop;

    [System.Serializable]
    public class Frame
    {
        public Sprite Sprite;
        public float DwellMin;
        public float DwellMax;

        /// <summary>
        /// Re-rolled on every read, so each showing of a frame gets a fresh duration.
        /// </summary>
        public float Dwell { get { return Random.Range(DwellMin, DwellMax); } }
    }

    /// <summary>
    /// Kept across disable and enable, so playback resumes from the frame it had reached.
    /// </summary>
    private int currentFrame;
    private bool running;
    private Image image;

    void Start ()
    {

	}

    void OnEnable()
    {
        image = GetComponent<Image>();
        if (PlayOnStart)
        {
            Play();
        }
    }

    void OnDisable()
    {
        // Disabling stops the coroutine, so playback is no longer running.
        running = false;
    }

    public void Play()
    {
        // Guards against starting a second coroutine while one is running.
        if (!running)
        {
            StartCoroutine(AnimationSequence());
        }
    }

    private IEnumerator AnimationSequence()
    {
        image.sprite = Frames[currentFrame].Sprite;
        // Set before the first yield, so it is already true by the time StartCoroutine returns to
        // Play.
        running = true;
        while (running)
        {
            yield return new WaitForSeconds(Frames[currentFrame].Dwell);
            NextFrame();
            image.sprite = Frames[currentFrame].Sprite;
        }
    }

    private void NextFrame()
    {
        // On the last frame the index wraps to 0. Without Loop the sequence then ends, but only
        // after the coroutine has shown frame 0 again. Example: with 3 frames, the indices go 0,
        // 1, 2, then 0, and then it stops.
        if (currentFrame >= Frames.Count - 1)
        {
            currentFrame = 0;
            if (!Loop)
            {
                running = false;
            }
        }
        else
        {
            currentFrame++;
        }
    }

}
