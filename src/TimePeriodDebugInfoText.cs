/*
 * Shows the current time period on a TextMeshProUGUI on the same object. On each TimeManager
 * change event it shows a "Going ..." message for three seconds, then settles on "Now At Time
 * ...". The handler is added in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TimePeriodDebugInfoText : MonoBehaviour
{
    void Start()
    {
        TimeManager.Instance.TimeChanging += TimePeriodChanging;
        SetText("Now At Time " + TimeManager.Instance.currentPeriod.ToString());
    }

    private void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType){

        // Unity cannot start a coroutine on an inactive object, so events that arrive while it is
        // hidden are dropped and the text keeps its old value.
        if(!gameObject.activeInHierarchy){
           return; 
        }
        if(timeChangeType == TimeChangeType.Backwards){
            StartCoroutine(waitaLil("Going Back To Time " + nextPeriod.ToString(),"Now At Time " + nextPeriod.ToString()));
        }else if(timeChangeType == TimeChangeType.Forwards){
            StartCoroutine(waitaLil("Going Forwards To Time " + nextPeriod.ToString(), "Now At Time " + nextPeriod.ToString()));
        }
    }
    
    private void OnDestroy()
    {
        TimeManager.Instance.TimeChanging -= TimePeriodChanging;
    }

    IEnumerator waitaLil(string textToSet, string textAfter){

        SetText(textToSet);
        yield return new WaitForSeconds(3);
        SetText(textAfter);
    }

    private void SetText(string txt){
        GetComponent<TextMeshProUGUI>().text = txt;
    }
}
