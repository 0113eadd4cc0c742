using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays footsteps at the SFX volume, and each special plant's music, at the music volume, while at
/// least one plant with that id is in the scene.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    public AudioSource footstepSource;

    // Index is the plant id minus one.
    public AudioSource[] plantMusicSources = new AudioSource[0];

    Dictionary<int, int> plantCounts = new Dictionary<int, int>();

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    public void SpawnFootstepSound()
    {
        footstepSource.volume = Util.getSFXVolume() / 100f;
        footstepSource.Play();
    }

    public void AddPlant(int id)
    {
        int count = 0;
        plantCounts.TryGetValue(id, out count);
        plantCounts[id] = count + 1;

        AudioSource music = plantMusicSources[id - 1];
        music.volume = Util.getMusicVolume() / 100f;
        if (!music.isPlaying)
        {
            music.Play();
        }
    }

    public void RemovePlant(int id)
    {
        int count = 0;
        plantCounts.TryGetValue(id, out count);
        if (count > 0)
        {
            plantCounts[id] = count - 1;
        }

        if (count <= 1)
        {
            plantMusicSources[id - 1].Stop();
        }
    }
}
