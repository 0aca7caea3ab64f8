    using UnityEngine.Audio;
    using UnityEngine;
    using System;

    /// <summary>
    /// Serializable so each entry can be edited in the inspector as part of a collection on another
    /// component.
    /// </summary>
    [System.Serializable]
    public class Sound {

        public AudioMixerGroup mixerGroup;	// to allow for mixing the audio source so that it can be controlled :D

        /// <summary>
        /// Hidden from the inspector, so it is not meant to be set there.
        /// </summary>
        [HideInInspector]
        public AudioSource source; // a source for the audio

        public AudioClip clip; // a clip to play :D
             public string name; // a name to identity it :D

        public bool loop;	// to indicate that the source can be looped

        [Range(0f, 1f)]
        public float volume = .75f;	// to set the volume of the player
        [Range(0f, 1f)]
        public float volumeVariance = .1f;	// a range of variance for the volume

        /// <summary>
        /// Range only limits the inspector slider; code can still assign values outside it.
        /// </summary>
        [Range(.1f, 3f)]
        public float pitch = 1f; // option for controlling the pitch

        [Range(0f, 1f)]
        public float pitchVariance = .1f; // and pitch variance


    }
