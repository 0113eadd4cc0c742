using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the InitialLoad scene, next to the objects that live across scenes, and moves on to the
/// main menu.
/// </summary>
public class InitialLoadManager : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
