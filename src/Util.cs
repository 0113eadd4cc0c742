/*
 * Static helpers used across the game: a tint fade coroutine, key code conversions, player
 * preference reads, child lookup and deletion, Resources loaders keyed by folder, and stepping
 * through TimePeriods. None of them holds state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Util : MonoBehaviour
{
    /// <summary>
    /// Run it with StartCoroutine. With time 2 at 60 frames per second, t rises by about 0.0083 a
    /// frame, so the fade takes about 120 frames. Color.Lerp clamps t, so the last frame sets
    /// exactly newColour even if t overshoots 1.
    /// </summary>
    public static IEnumerator ChangeSkyColor(Material mat, Color current, Color newColour, float time)
    {
         float t = 0;
         while(t < 1)
         {
             t += Time.deltaTime/ time;
             mat.SetColor("_TintColor", Color.Lerp(current, newColour, t));
             yield return null;
         }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here: "Space" gives KeyCode.Space, but "space" or an unknown
    /// name throws ArgumentException.
    /// </summary>
    public static KeyCode StringToKeycode(string strKeycode)
    {
        //due to the way the KeyCodes are written in Unity we can simply cast the string to a KeyCode type:
        return (KeyCode)System.Enum.Parse(typeof(KeyCode), strKeycode);
    }

    public static float getMusicVolume(){

        // PlayerPrefs returns 0 when the key was never saved.
        return PlayerPrefs.GetFloat("MusicVolume");
    }

    public static float getSFXVolume(){

        return PlayerPrefs.GetFloat("SFXVolume");
    }

    /// <summary>
    /// Only direct children are searched. The first exact name match wins, and null means no child
    /// matched.
    /// </summary>
    public static GameObject getGOFromChildrenWithName(GameObject parent, string name){

        foreach (Transform child in parent.transform){
            
            if(child.gameObject.name == name){
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds display labels: F13 and F14 appear as the mouse wheel, and other keys use their enum
    /// name.
    /// </summary>
    public static string KeycodeToString(KeyCode _keycode){
        if(_keycode == KeyCode.None){
            return "NULL";
        }
        if(_keycode == KeyCode.Mouse0){
            return "Left Mouse";
        }
        if(_keycode == KeyCode.F13){
            return "Mousewheel Up";
        }
        if(_keycode == KeyCode.F14){
            return "Mousewheel Down";
        }
        if(_keycode == KeyCode.Mouse1){
            return "Right Mouse";
        }
        if(_keycode == KeyCode.Mouse2){
            return "Middle Mouse";
        }
        return _keycode.ToString();
    }

    /// <summary>
    /// Returns None after Period4 or for values outside Period1 to Period4, whereas GetNextPeriod
    /// stops at Period4.
    /// </summary>
    public static TimePeriods getPeriodAfterThisOne(TimePeriods startPeriod){

        if(startPeriod == TimePeriods.Period1){
            return TimePeriods.Period2;
        }else if(startPeriod == TimePeriods.Period2){
            return TimePeriods.Period3;
        }else if(startPeriod == TimePeriods.Period3){
            return TimePeriods.Period4;
        }else if(startPeriod == TimePeriods.Period4){
            return TimePeriods.None;
        }
        return TimePeriods.None;
    }

    public static bool getHintsEnabled(){

        // A missing key reads as 0, so hints stay off until 1 is stored.
        int boolAsInt = PlayerPrefs.GetInt("HintsEnabled");
        bool boolIsTrue = false;
        if(boolAsInt == 1){
            boolIsTrue = true;
        }else{
            boolIsTrue = false;
        }
        return boolIsTrue;
    }

    /// <summary>
    /// The default "NONE" removes every child. Any other value removes only children whose names
    /// contain it, case-sensitively, so "Slot" matches "Slot3" but not "slot3".
    /// </summary>
    public static void DeleteChildGameObject(GameObject parent, string nameToContain = "NONE"){

        if(parent.transform.childCount > 0){
            List<Transform> childrenToDelete = new List<Transform>();
            foreach (Transform child in parent.transform)
            {
                if(nameToContain != "NONE" && child.gameObject.name.Contains(nameToContain)){
                    childrenToDelete.Add(child);
                }else if(nameToContain == "NONE"){
                    childrenToDelete.Add(child);
                }
            }
            // Children are gathered before any are destroyed. Destroy takes effect at the end of
            // the frame, so the hierarchy still lists them until then.
            for(int i = 0; i < childrenToDelete.Count; i++)
            {
                Destroy(childrenToDelete[i].gameObject);
            }
        }

    }

    /// <summary>
    /// Returns None before Period1 or for unknown values, whereas GetPreviousPeriod stays at
    /// Period1.
    /// </summary>
    public static TimePeriods getPeriodBeforeThisOne(TimePeriods startPeriod){

        if(startPeriod == TimePeriods.Period3){
            return TimePeriods.Period2;
        }else if(startPeriod == TimePeriods.Period4){
            return TimePeriods.Period3;
        }else if(startPeriod == TimePeriods.Period2){
            return TimePeriods.Period1;
        }else if(startPeriod == TimePeriods.Period1){
            return TimePeriods.None;
        }
        return TimePeriods.None;
    }

    public static Sprite getItemIcon(string name){

        // Each loader adds a folder inside a Resources directory, so "Sword" loads Icons/Sword.
        // Resources.Load returns null when no asset of that type is at the path.
        Sprite tempSprite = Resources.Load<Sprite>("Icons/"+name);
        return tempSprite;
    }

    public static GameObject getUIPrefab(string name){
        GameObject go = Resources.Load<GameObject>("UI/"+name);
        return go;
    }
    
    public static GameObject getInventoryIconModel(string name){
        GameObject go = Resources.Load<GameObject>("InventoryModelIcons/"+name);
        return go;
    }

    public static GameObject getVoxelPrefab(string name){
        GameObject go = Resources.Load<GameObject>("Voxels/"+name);
        return go;
    }

    public static GameObject getOtherPrefab(string name){
        GameObject go = Resources.Load<GameObject>("Other/"+name);
        return go;
    }

    public static GameObject getParticlePrefab(string name){
        GameObject go = Resources.Load<GameObject>("Particles/"+name);
        return go;
    }

    public static Material getMaterialPrefab(string name){
        Material mat = Resources.Load<Material>("Materials/"+name);
        return mat;
    }

    /// <summary>
    /// Clamps at Period4 and returns None or other values unchanged, so repeated calls never leave
    /// the range.
    /// </summary>
    public static TimePeriods GetNextPeriod(TimePeriods currentPeriod){
        
        switch (currentPeriod){
            case TimePeriods.Period1: return TimePeriods.Period2;
            case TimePeriods.Period2: return TimePeriods.Period3;
            case TimePeriods.Period3: return TimePeriods.Period4;
            case TimePeriods.Period4: return TimePeriods.Period4;
            default: return currentPeriod;
        }
    }

    public static TimePeriods GetPreviousPeriod(TimePeriods currentPeriod){

        switch (currentPeriod){
            case TimePeriods.Period1: return TimePeriods.Period1;
            case TimePeriods.Period2: return TimePeriods.Period1;
            case TimePeriods.Period3: return TimePeriods.Period2;
            case TimePeriods.Period4: return TimePeriods.Period3;
            default: return currentPeriod;
        }
    }
}
