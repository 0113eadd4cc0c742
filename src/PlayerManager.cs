/*
 * Records which behaviours in disableOnDeath are enabled when Setup runs and restores that state,
 * re-enabling the collider. Die disables every listed behaviour and the collider and marks the
 * player dead. Setup must run first, because SetDefaults reads the wasEnabled snapshot.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public bool isDead;

    private bool[] wasEnabled;

    [SerializeField]
    private Behaviour[] disableOnDeath = new Behaviour[0];

    public void Setup()
    {
        // The snapshot holds the enabled state at the time Setup is called, one entry per listed
        // behaviour.
        wasEnabled = new bool[disableOnDeath.Length];
        for (int i = 0; i < wasEnabled.Length; i++)
        {
            wasEnabled[i] = disableOnDeath[i].enabled;
        }

        SetDefaults();
    }

    private void SetDefaults()
    {
        isDead = false;

        for (int i = 0; i < disableOnDeath.Length; i++)
        {
            disableOnDeath[i].enabled = wasEnabled[i];
        }

        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = true;
        }
    }

    /// <summary>
    /// SetDefaults reverses this, restoring the recorded states and the collider.
    /// </summary>
    public void Die()
    {
        isDead = true;

        for (int i = 0; i < disableOnDeath.Length; i++)
        {
            disableOnDeath[i].enabled = false;
        }

        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = false;
        }

        Debug.Log(transform.name + " IS DEAD");
    }
}
