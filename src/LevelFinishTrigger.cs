using UnityEngine;

public class LevelFinishTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LevelSpawner.Instance.FinishedLevel();
        }
    }
}
