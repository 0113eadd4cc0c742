/*
 * Registers this plant's PLANTID with the scene object named AudioManager 0.1 seconds after Start,
 * and removes it when the plant is destroyed.
 */
using System.Collections;
using UnityEngine;

public class SpecialPlantAudioScript : MonoBehaviour {

    public int PLANTID = 1;

    void Start()
    {
        StartCoroutine(waitASec());
    }

    IEnumerator waitASec()
    {
        yield return new WaitForSeconds(0.1f);

        // GameObject.Find only returns active objects; if none is found, the plant is simply not
        // registered.
        GameObject audioManager = GameObject.Find("AudioManager");
        if (audioManager != null && audioManager.GetComponent<AudioManager>() != null)
        {
            audioManager.GetComponent<AudioManager>().AddPlant(this.PLANTID);
        }

    }

    void OnDestroy()
    {
        // A plant destroyed within the first 0.1 seconds loses its coroutine, so RemovePlant runs
        // without a matching AddPlant.
        GameObject audioManager = GameObject.Find("AudioManager");
        if (audioManager != null && audioManager.GetComponent<AudioManager>() != null)
        {
            audioManager.GetComponent<AudioManager>().RemovePlant(PLANTID);
        }
    }

}
