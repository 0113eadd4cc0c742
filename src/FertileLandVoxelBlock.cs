//This is the script that is put on "fertile land", or land where a seed has not been planted yet but can be! Usually, you apply this script to already existing dirt voxel blocks, 
//like the premade level voxelblock types!

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks whether a seed is planted on this tile. It spawns or removes the seed as time moves or
/// the player dies, swaps between the planted and unplanted top meshes, and tints the active top
/// when the death period arrives.
/// </summary>
public class FertileLandVoxelBlock : MonoBehaviour 
{	
	//Do we start off with a seed? , and seed that we start off with 
	public bool startOffWithSeed = false;
	/// <summary>
	/// Only read in Start, and only when startOffWithSeed is set.
	/// </summary>
	public VoxelBlockType seedToStartOffWith = VoxelBlockType.NOTHING;
	[HideInInspector]
	public GameObject seedGO;
	
	/// <summary>
	/// Once true, GetSeed does nothing, so a tile holds at most one seed until RemoveSeed clears
	/// it.
	/// </summary>
	public bool getsSeed = false;

	private VoxelBlockType runtimeSeedName;
	public bool runtimeHasSeedSpawned = false;
	/// <summary>
	/// Set to the current period at planting; rewinding out of this period removes the seed.
	/// </summary>
	public TimePeriods periodSeedPlanted;
	
	//Seed Spawn's Point!
	public Transform seedSpawnPoint;
	
	//So we know to destroy it when level spawner destroys us(while we are still alive)
	public bool seedManMade = false;

	//Falling Info For Seed Spawned (in here because we can drop seeds)
	[Tooltip("Does the seed that gets planted ever fall?")]
	[Header("Falling Info For Seed Spawned")]
	[Space(10)]
	public bool falls = false;
	public Directions directionToFall = Directions.East;
	
	//Tops 
	[Space(30)]
	public GameObject PlantedTop;
	public GameObject RegularTopUnPlanted;

	//Death Color
	public Color deadColor;
	private Color originalColor;
	public TimePeriods periodToFall = TimePeriods.Period4;
	public TimePeriods periodToDie = TimePeriods.Period4;
	
	public void Start ()
	{
		// Resets to the unplanted top before a starting seed, if any, switches it.
		PlantedTop.SetActive(false);
		RegularTopUnPlanted.SetActive(true);
		
		if(startOffWithSeed)
		{
			GetSeed(seedToStartOffWith);
		}
		
		// The PlayerDeath subscription is skipped when no LevelSpawner exists; OnDestroy applies
		// the same check before unsubscribing.
		if(LevelSpawner.Instance != null)
			LevelSpawner.Instance.PlayerDeath += DoWeRemoveSeedChecker;

		if(seedSpawnPoint == null)
		{
			Debug.LogError("NO SEED SPAWNPOINT!");
		}

		TimeManager.Instance.TimeChanging += TimePeriodChanging;
		// A starting seed planted above already set the spawned flag, so this replay does not
		// plant it again.
		TimePeriodChanging(TimeManager.Instance.currentPeriod, TimeChangeType.Forwards);
	}
	
	void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
	{
		if(getsSeed && periodSeedPlanted == nextPeriod && runtimeHasSeedSpawned == false && timeChangeType == TimeChangeType.Forwards)
		{
			GetSeed(runtimeSeedName);
		}
		else if(getsSeed && TimeManager.Instance.lastPeriod == periodSeedPlanted && seedGO != null && runtimeHasSeedSpawned && timeChangeType == TimeChangeType.Backwards)
		{
			RemoveSeed();
		}
	
		// The death tint follows the period alone, whether or not a seed is planted.
		if(timeChangeType == TimeChangeType.Forwards && nextPeriod == periodToDie)
		{
			TurnIntoDeaded();
		}
		else if(timeChangeType == TimeChangeType.Backwards && TimeManager.Instance.lastPeriod == periodToDie)
		{
			TurnToUndeaded();
		}
	}

	public void GetSeed(VoxelBlockType seedName, bool _manMade = false)
	{
		if(seedName == VoxelBlockType.NOTHING)
		{
			Debug.LogError("Trying to spawn null seed");
		}

		if(!getsSeed)
		{
			SwitchToPlantedTop();

			getsSeed = true;
			// Recording the planting period is what lets a backward change later undo this
			// planting.
			periodSeedPlanted = TimeManager.Instance.currentPeriod;
		
			runtimeSeedName = seedName;
			runtimeHasSeedSpawned = true;
			seedGO = Instantiate (Util.getVoxelPrefab(seedName.ToString()), seedSpawnPoint, false);
			seedGO.transform.SetParent(seedSpawnPoint);
			// The flag is copied to the seed's VoxelBlock and kept here, so a player death can
			// remove only player-planted seeds.
			seedGO.GetComponent<VoxelBlock>().ManMade = _manMade;
			seedManMade = _manMade;
		}
	}

	public void SwitchToPlantedTop()
	{
		PlantedTop.SetActive(true);
		RegularTopUnPlanted.SetActive(false);
	}

	public void SwitchToNeedsPlantingTop()
	{
		PlantedTop.SetActive(false);
		RegularTopUnPlanted.SetActive(true);
	}

	/// <summary>
	/// Seeds placed by the level (seedManMade false) survive a player death; player-planted ones
	/// are removed.
	/// </summary>
	void DoWeRemoveSeedChecker()
	{
		if(getsSeed && seedManMade)
		{
			RemoveSeed();
		}
	}

	void RemoveSeed()
	{	
		if(runtimeHasSeedSpawned)
		{		
			// Clearing both flags lets GetSeed plant again later.
			getsSeed = false;
			runtimeHasSeedSpawned = false;
			SwitchToNeedsPlantingTop();
			Destroy(seedGO);
		}
	}

	void OnDestroy()
	{
		if(LevelSpawner.Instance != null)
			LevelSpawner.Instance.PlayerDeath -= DoWeRemoveSeedChecker;
		
		TimeManager.Instance.TimeChanging -= TimePeriodChanging;
	}

	void TurnIntoDeaded()
	{
		Material mat = null;
		// The tinted material is chosen by the current getsSeed, and TurnToUndeaded chooses the
		// same way, so the restored colour goes to whichever top is active at that moment.
		if(getsSeed)
		{
			mat = PlantedTop.GetComponent<MeshRenderer>().material;
		}
		else
		{
			mat = RegularTopUnPlanted.GetComponent<MeshRenderer>().material;
		}

		originalColor = mat.GetColor("_Color");
		StartCoroutine(ChangeColor(mat, mat.GetColor("_Color"), deadColor, 3f));
	}

	void TurnToUndeaded()
	{
		Material mat = null;
		if(getsSeed)
		{
			mat = PlantedTop.GetComponent<MeshRenderer>().material;
		}
		else
		{
			mat = RegularTopUnPlanted.GetComponent<MeshRenderer>().material;
		}

		StartCoroutine(ChangeColor(mat, mat.GetColor("_Color"), originalColor, 3f));
	}

	public IEnumerator ChangeColor(Material mat, Color originalColor, Color goToColor, float timeToTake)
	{
		float t = 0.0f;
		while (t < 1.0f)
		{
			// Same fade as in DirtVoxelBlock: t grows by deltaTime / timeToTake each frame until
			// it reaches 1.
			t += Time.deltaTime * (1.0f / timeToTake);

			mat.SetColor("_Color", Color.Lerp(originalColor, goToColor, t));

			yield return null;
		}
	}


}
