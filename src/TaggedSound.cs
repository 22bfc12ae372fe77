/*
 * Pairs an audio clip with the tags SoundPlayer matches against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TaggedSound
{
    public AudioClip Clip;
    public List<string> Tags;
}
