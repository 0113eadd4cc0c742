/*
 * Hides every listed object at Start and shows them all again after the configured delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartTheThings : MonoBehaviour {

    public List<GameObject> thingsToEnable;
    public float Time = 5;
	
    void Start () {
		
        foreach (GameObject go in thingsToEnable)
        {
            go.SetActive(false);
        }
        StartCoroutine(waitALil());

    }
	
    IEnumerator waitALil()
    {
        // Time here is the field, which hides UnityEngine.Time inside this class, so the delay is
        // this value in scaled seconds.
        yield return new WaitForSeconds(Time);

        foreach (GameObject go in thingsToEnable)
        {
            go.SetActive(true);
        }
    }


}
