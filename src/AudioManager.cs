using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    Sound[] soundList;
    Sound sound;
    public static AudioManager Instance { get; set; }
    int bgMusicIndex;

    //keeps on DontDestroyOnLoad
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // A duplicate destroys its own object so only the first instance survives scene loads.
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(Instance);
        }
        AddSourceToEachSound();
    }
    //We give our "Sound" class source
    void AddSourceToEachSound()
    {
        foreach (Sound s in soundList)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
        }
    }


    void Start()
    {
        Play("Ambient", 3);
        // Yields 1 or 2, never 0, so soundList needs at least three entries.
        bgMusicIndex = Random.Range(1, 3);
        StartCoroutine(PlayBGMusic(System.Array.Find(soundList, item => item.name == soundList[bgMusicIndex].name).source.clip.length));
        // This runs after the Play calls, so it resets every source to the stored volume divided
        // by 2.8.
        SetVolOnStart();
    }
    //just setting the volume up, when app is launched
    void SetVolOnStart()
    {
        if (PlayerPrefs.HasKey("volume"))
            UpdateVol(PlayerPrefs.GetFloat("volume"));
        else
        {
            PlayerPrefs.SetFloat("volume", .5f);
            UpdateVol(PlayerPrefs.GetFloat("volume"));
        }
    }
    //main function to play every sound, we call name and manual manual volume ("manualVol") to adjust the volume, used for background sound
    public void Play(string soundClip, float manualVol = 0)
    {
        // The first sound with a matching name is used.
        sound = System.Array.Find(soundList, item => item.name == soundClip);

        if (sound == null)
        {
            Debug.LogWarning("Sound: " + soundClip + " not found!");
            return;
        }
        // Zero means no manual volume. The sound then gets pitch variance and the full stored
        // volume. Variance 0.2 gives a pitch factor of 0.9 to 1.1.
        if (manualVol == 0)
        {
            sound.source.pitch = sound.pitch * (1 + Random.Range(-sound.pitchVariance / 2f, sound.pitchVariance / 2f));
            sound.source.volume = PlayerPrefs.HasKey("volume") ? PlayerPrefs.GetFloat("volume") : .5f;
        }
        else
        {
            // Example: stored 0.5 with manualVol 2 gives 0.25.
            sound.source.volume = (PlayerPrefs.HasKey("volume") ? PlayerPrefs.GetFloat("volume") : .5f) / manualVol;
        }
        sound.source.Play();
    }
    public void UpdateVol(float volume)
    {
        foreach (Sound s in soundList)
        {
            // Example: 0.5 sets every source to about 0.18, while the unscaled value is saved.
            s.source.volume = volume/2.8f;
        }
        PlayerPrefs.SetFloat("volume", volume);
    }
    //when the background music finishes playing, it calls itself again and plays randomly from 2 sounds
    IEnumerator PlayBGMusic(float sec)
    {
        Play(soundList[bgMusicIndex].name, 2f);
        // Two seconds of silence follow each track. The next pick may repeat the same track.
        yield return new WaitForSeconds(sec + 2f);
        bgMusicIndex = Random.Range(1, 3);
        StartCoroutine(PlayBGMusic(System.Array.Find(soundList, item => item.name == soundList[bgMusicIndex].name).source.clip.length));
    }
}
