using UnityEngine;

public class OutOfBoundsTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LevelSpawner.Instance.PlayerOutOfBounds();
        }
    }
}
