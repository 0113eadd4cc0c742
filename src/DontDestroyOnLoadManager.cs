using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on each object that lives across scenes; DestroyAll removes them all so that loading
/// InitialLoad starts the game again.
/// </summary>
public class DontDestroyOnLoadManager : MonoBehaviour
{
    static List<GameObject> objectsKept = new List<GameObject>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        objectsKept.Add(gameObject);
    }

    public static void DestroyAll()
    {
        foreach (GameObject go in objectsKept)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        objectsKept.Clear();
    }
}
