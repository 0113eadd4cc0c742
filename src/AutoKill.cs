/*
 * Destroys its own game object timeUntilDestruction seconds after Start runs.
 */
using UnityEngine;

public class AutoKill : MonoBehaviour
{
    public float timeUntilDestruction;

    void Start()
    {
        Destroy(gameObject, timeUntilDestruction);
    }

}
