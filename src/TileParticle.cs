/*
 * Spawns the named particle prefab at the spawn point that shares its index.
 */
using UnityEngine;


public class TileParticle : MonoBehaviour
{
    public Transform[] particleSpawnPositions;
    public string[] particleNames;
    
    public void InitiateParticle(int id)
    {
        Instantiate(Util.getParticlePrefab(particleNames[id]), particleSpawnPositions[id].position, Quaternion.Euler(-90, 0, 0));
        
    }
    
}
