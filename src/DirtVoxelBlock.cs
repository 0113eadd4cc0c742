/*
 * Switches a block between dirt, grass and a withered tint, and optionally spawns foliage, as time
 * periods change forwards or backwards. Start caches the animator and grass-top mesh, resets the
 * block to dirt, subscribes to TimeManager.TimeChanging and replays the current period as a
 * forward change. OnDestroy unsubscribes. Backward changes are matched against TimeManager's
 * lastPeriod, not the incoming period.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirtVoxelBlock : MonoBehaviour {

	public bool getsFoliage = false;
	public VoxelBlockType foliageToGet = VoxelBlockType.NOTHING;
	/// <summary>
	/// Set when foliage is spawned and cleared on a backward pass, so each forward pass spawns
	/// foliage at most once.
	/// </summary>
	private bool runtimeHasFoliageSpawned = false;

	private GameObject foliage;
	public Transform foliageSpawnPoint;
	public bool turnsIntoGrass = true;
	public TimePeriods periodToTurnIntoGrass = TimePeriods.Period2;
	public TimePeriods periodToGetFoliage = TimePeriods.Period3;
	
	public TimePeriods periodToDie = TimePeriods.Period4;

	private Animator anim;
	public Color deadColor;
	/// <summary>
	/// Holds the top's tint read when TurnIntoDeaded ran; TurnToUndeaded fades back to it.
	/// </summary>
	private Color originalColor;
	private GameObject grassTop;

	void Start()
	{
		anim = GetComponentInChildren<Animator>();
		GameObject grassModel = Util.getGOFromChildrenWithName(gameObject, "UpdatedGrassTileModel");
		// Looked up inside the grass model, so that child must exist for the death tint to work.
		grassTop = Util.getGOFromChildrenWithName(grassModel, "Grass_Top");

		// Forces the dirt state first; the replayed period below may then turn it straight into
		// grass.
		TurnIntoDirt();
		TimeManager.Instance.TimeChanging += TimePeriodChanging;
		// For example, if the level loads in periodToTurnIntoGrass, this call makes the block
		// grass immediately.
		TimePeriodChanging(TimeManager.Instance.currentPeriod, TimeChangeType.Forwards);


		if(foliageSpawnPoint == null)
			Debug.LogWarning("NO FOLIAGE SPAWNPOINT For Game Object With Name: " + gameObject.name);
	}

	void SetFoliageSpawnPoint()
	{
		if(gameObject == null)
			return;

		// Only direct children are scanned; if several are tagged, the last one wins, and if none
		// is tagged the inspector value is kept.
		foreach(Transform child in gameObject.transform)
		{
			if(child.CompareTag("FoliageSpawn"))
				foliageSpawnPoint = child;
		}
	}

	void OnDestroy()
	{
		TimeManager.Instance.TimeChanging -= TimePeriodChanging;
	}

	void TimePeriodChanging(TimePeriods nextPeriod, TimeChangeType timeChangeType)
	{
		// Refreshed on every change so the foliage spawn below uses the current tagged child.
		SetFoliageSpawnPoint();
		
		// The four branches are exclusive: if periodToTurnIntoGrass equals periodToDie, a forward
		// change into that period only turns the block into grass and never withers it.
		if(turnsIntoGrass && nextPeriod == periodToTurnIntoGrass && timeChangeType == TimeChangeType.Forwards)
		{
			TurnIntoGrass();
		}
		else if(turnsIntoGrass && timeChangeType == TimeChangeType.Backwards && TimeManager.Instance.lastPeriod == periodToTurnIntoGrass)
		{
			TurnIntoDirt();
		}
		else if(turnsIntoGrass && timeChangeType == TimeChangeType.Forwards && nextPeriod == periodToDie)
		{
			TurnIntoDeaded();
		}
		else if(turnsIntoGrass && timeChangeType == TimeChangeType.Backwards && TimeManager.Instance.lastPeriod == periodToDie)
		{
			TurnToUndeaded();
		}

		// Checked independently of the grass branches, so foliage can appear in the same change
		// that grows grass.
		if(getsFoliage && periodToGetFoliage == nextPeriod && runtimeHasFoliageSpawned == false && timeChangeType == TimeChangeType.Forwards)
		{
			if(foliageToGet == VoxelBlockType.NOTHING)
			{
				Debug.LogError("Why is this running if it doesn't have any foliage selected? GO NAME: " + gameObject.name);
				return;
			}

			runtimeHasFoliageSpawned = true;
			// worldPositionStays is false, so the prefab's own local transform is applied relative
			// to the spawn point.
			foliage = Instantiate(Util.getVoxelPrefab(foliageToGet.ToString()), foliageSpawnPoint, false);
		}
		else if(getsFoliage && TimeManager.Instance.lastPeriod == periodToGetFoliage && foliage != null && runtimeHasFoliageSpawned && timeChangeType == TimeChangeType.Backwards)
		{
			// Going backwards only fires the foliage's "shrink" trigger; the object itself is not
			// destroyed here.
			runtimeHasFoliageSpawned = false;

			Animator anim = foliage.GetComponent<Animator>();
			if(anim != null)
			{
				anim.SetTrigger("shrink");
			}
		}
	}


	void TurnIntoGrass()
	{
		GetComponent<VoxelBlock>().BlockType = VoxelBlockType.Grass;

		// Both bools are set every time so the animator never has grass and dirt active together.
		anim.SetBool("GrowGrass", true);
		anim.SetBool("GrowDirt", false);
	}

	void TurnIntoDirt()
	{
		GetComponent<VoxelBlock>().BlockType = VoxelBlockType.Dirt;

		anim.SetBool("GrowDirt", true);
		anim.SetBool("GrowGrass", false);
	}

	void TurnIntoDeaded()
	{
		// Renderer.material returns this renderer's own material instance, so only this block is
		// recoloured.
		Material mat = grassTop.GetComponent<MeshRenderer>().material;
		originalColor = mat.GetColor("_Color");
		StartCoroutine(ChangeColor(mat, mat.GetColor("_Color"), deadColor, 3f));
	}

	void TurnToUndeaded()
	{
		Material mat = grassTop.GetComponent<MeshRenderer>().material;
		StartCoroutine(ChangeColor(mat, mat.GetColor("_Color"), originalColor, 3f));
	}

	public IEnumerator ChangeColor(Material mat, Color originalColor, Color goToColor, float timeToTake)
	{
		float t = 0.0f;
		while (t < 1.0f)
		{
			// t advances by deltaTime / timeToTake, so with timeToTake 3 at 60 fps each frame adds
			// about 0.0056 and the fade takes about 180 frames; Color.Lerp clamps t, so the final
			// step lands exactly on goToColor.
			t += Time.deltaTime * (1.0f / timeToTake);

			mat.SetColor("_Color", Color.Lerp(originalColor, goToColor, t));

			yield return null;
		}
	}
}
