/*
 * Plays Level1 through the Play harness to check time travel and what follows from it. E and Q
 * step the period forward and back, with about three seconds between steps. Dirt, seeds, falling
 * blocks and pickups react to those steps. Other tests cover the scrolling inventory, planting and
 * picking up plants, and the mushroom launch. Tests that start directly in Level1 wait six seconds
 * before sending input. Tests that start from the menu use ToMenu and ToLevel, and
 * LookingAtFertileLand aims at the plot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    // A level started from the menu, the player looking down at the empty fertile land in front.
    static Play LookingAtFertileLand(Play play)
    {
        return play.ToMenu().ToLevel().Do("mouse 0 -11.6");
    }

    [Fact]
    public void TimeTravelStepsWithinThePeriodsAndTheWorldFollows()
    {
        using (Play play = new Play("Level1"))
        {
            play.Do("wait 6");
            Animator dirt = play.Get<Animator>("DirtBlock/UpdatedGrassTileModel");
            Animator seed = play.Get<Animator>("SeededLand/SeedSpawnPoint/SeedOne(Clone)");
            // E takes Period1 to Period2: the dirt grows grass and its type becomes Grass, and the
            // seed starts its first growth.
            play.Do("key E", "wait 0.1");
            Assert.Equal(TimePeriods.Period2, TimeManager.Instance.currentPeriod);
            Assert.True(dirt.GetBool("GrowGrass"));
            Assert.Equal(VoxelBlockType.Grass, play.Get<VoxelBlock>("DirtBlock").BlockType);
            Assert.True(seed.GetBool("NeedsInitialGrow"));

            // Of the three later presses, two reach Period4 and the third has no later period, so
            // it leaves the time there. In Period4 a hedge has spawned on the dirt, the seed has
            // fallen and the grass top's green channel is 0.3.
            play.Do("wait 3", "key E", "wait 3", "key E", "wait 3", "key E", "wait 3");
            Assert.Equal(TimePeriods.Period4, TimeManager.Instance.currentPeriod);
            Assert.NotNull(play.Find("DirtBlock/FoliageSpawnPoint/HedgeOne(Clone)"));
            Assert.Equal("fall", seed.currentState);
            Assert.Equal(0.3f, play.Find("DirtBlock/UpdatedGrassTileModel/Grass_Top").GetComponent<MeshRenderer>().material.GetColor("_Color").g, 3);
            // A dirt block that starts in its death period starts without an error.
            Object.Instantiate(play.Find("DirtBlock"));
            play.Do("wait 0.1");
            Assert.False(play.Logged("[Exception]"));

            // Two Q presses reach Period2, where the seed plays "unfall" and shrinks to medium.
            // Two more reach Period1, with lastPeriod Period2, the dirt back to Dirt and the seed
            // shrinking to little.
            play.Do("key Q", "wait 3", "key Q", "wait 3");
            Assert.Equal(TimePeriods.Period2, TimeManager.Instance.currentPeriod);
            Assert.Equal("unfall", seed.currentState);
            Assert.True(seed.GetBool("NeedsToShrinkToMedium"));
            play.Do("key Q", "wait 3", "key Q", "wait 3");
            Assert.Equal(TimePeriods.Period1, TimeManager.Instance.currentPeriod);
            Assert.Equal(TimePeriods.Period2, TimeManager.Instance.lastPeriod);
            Assert.True(dirt.GetBool("GrowDirt"));
            Assert.Equal(VoxelBlockType.Dirt, play.Get<VoxelBlock>("DirtBlock").BlockType);
            Assert.True(seed.GetBool("NeedsToShrinkToLittle"));
        }
    }

    [Fact]
    public void QueuedStepsStayInRangeAndCanBeCleared()
    {
        using (Play play = new Play("Level1"))
        {
            play.Do("wait 1");
            TimeManager time = TimeManager.Instance;
            // From Period1 a backward request is refused, so the queue stays 0. Five forward
            // requests are capped at 3, the number of periods above Period1.
            time.TryGoBackwardsInTime();
            Assert.Equal(0, time.directionToGo);
            for (int i = 0; i < 5; i++)
                time.TryGoForwardsInTime();
            Assert.Equal(3, time.directionToGo);

            // After 0.1 seconds one queued step has run: Period2, with 2 steps left.
            play.Do("wait 0.1");
            Assert.Equal(TimePeriods.Period2, time.currentPeriod);
            Assert.Equal(2, time.directionToGo);
            // After clearing the queue, two backward requests from Period2 give only -1, since
            // Period1 is the sole period below. That step comes about three seconds after the last
            // one: still Period2 at 2.5 seconds, Period1 by 3.5, and no change afterwards with the
            // queue empty.
            time.directionToGo = 0;
            time.TryGoBackwardsInTime();
            time.TryGoBackwardsInTime();
            Assert.Equal(-1, time.directionToGo);
            play.Do("wait 2.5");
            Assert.Equal(TimePeriods.Period2, time.currentPeriod);
            play.Do("wait 1");
            Assert.Equal(TimePeriods.Period1, time.currentPeriod);
            play.Do("wait 4");
            Assert.Equal(TimePeriods.Period1, time.currentPeriod);
        }
    }

    [Fact]
    public void PickedUpSeedsFillTheInventoryThatScrolls()
    {
        using (Play play = new Play("Level1"))
        {
            // The click at six seconds picks up two items. The later one, Conifer Tree, is held,
            // with 2 shown in the centre slot.
            play.Do("wait 6", "key Mouse0", "wait 0.1");
            Assert.Equal(new[] { "Red Mushroom", "Conifer Tree" }, InventoryManager.Instance.currentInventory.Select(i => i.ItemName));
            Assert.Equal("Conifer Tree", InventoryManager.Instance.heldItem.ItemName);
            Assert.Equal("2", play.Get<UnityEngine.UI.Text>("CenterAmount").text);
            Assert.True(play.Find("CenterAmount").activeSelf);

            Texture shown = play.Get<UnityEngine.UI.RawImage>("CenterImage").texture;
            // Scrolling up selects Red Mushroom, the first item, so the left slot is hidden. A
            // second scroll up stays put and scrolling down returns to Conifer Tree.
            play.Do("scroll 1");
            Assert.Equal("Red Mushroom", InventoryManager.Instance.heldItem.ItemName);
            Assert.False(play.Find("LeftImage").activeSelf);
            Assert.True(shown == null);
            play.Do("scroll 1");
            Assert.Equal("Red Mushroom", InventoryManager.Instance.heldItem.ItemName);
            play.Do("scroll -1");
            Assert.Equal("Conifer Tree", InventoryManager.Instance.heldItem.ItemName);
        }
    }

    [Fact]
    public void PickupsStackAfterATimeChangeAndPlantingUsesThemUp()
    {
        using (Play play = new Play())
        {
            // The second click in the same period adds nothing: the pickup gives 2 once per visit.
            play.ToMenu().ToLevel().Do("key Mouse0", "key Mouse0");
            InventoryItem seeds = InventoryManager.Instance.getItem("Conifer Tree");
            Assert.Equal(2, seeds.amount);

            // After E the pickup gives again: 4 in one stacked entry, still two entries in all.
            // Back in Period1 another pickup makes 6.
            play.Do("key E", "wait 0.1", "key Mouse0");
            Assert.Equal(4, seeds.amount);
            Assert.Equal(2, InventoryManager.Instance.currentInventory.Count);

            play.Do("wait 3", "key Q", "wait 3.1", "key Mouse0");
            Assert.Equal(6, seeds.amount);

            // Planting takes the seed from the inventory, not from the pickup.
            play.Do("mouse 0 -11.6", "key Mouse0");
            Assert.True(play.Get<FertileLandVoxelBlock>("FertileLand").getsSeed);
            Assert.Equal(5, seeds.amount);
            Assert.Equal(2, play.Get<ItemPickup>("RotatyController/SeedPickup").itemToGive.amount);
        }
    }

    [Fact]
    public void PlantingInSpringAndPickingThePlantBackUp()
    {
        using (Play play = new Play())
        {
            // Planting a Red Mushroom drops its count from 2 to 1. The plot shows its planted top
            // and the spawned plant is man-made. The plant music starts and the F prompt appears.
            LookingAtFertileLand(play).Do("scroll 1", "key Mouse0", "wait 0.2");
            FertileLandVoxelBlock land = play.Get<FertileLandVoxelBlock>("FertileLand");
            Assert.True(land.getsSeed);
            Assert.True(land.PlantedTop.activeSelf);
            Assert.Equal("MushroomOne(Clone)", land.seedGO.name);
            Assert.True(land.seedGO.GetComponent<VoxelBlock>().ManMade);
            Assert.Equal(1, InventoryManager.Instance.getItem("Red Mushroom").amount);
            AudioSource music = play.Get<AudioSource>("AudioManager/PlantMusic1");
            Assert.True(music.isPlaying);
            Assert.True(play.Find("PickupText").activeSelf);
            Assert.Equal("F To Pickup Plant", play.Get<UnityEngine.UI.Text>("PickupText").text);

            // Looking up at nothing, the plant is out of reach.
            play.Do("mouse 0 20", "key F", "wait 0.1");
            Assert.True(land.getsSeed);
            Assert.False(play.Find("PickupText").activeSelf);

            // Looking back down, F returns the plant: the plot is unplanted, the object is gone,
            // the count is back to 2 and the music stops.
            play.Do("mouse 0 -20", "wait 0.1", "key F", "wait 0.1");
            Assert.False(land.getsSeed);
            Assert.True(land.RegularTopUnPlanted.activeSelf);
            Assert.Null(GameObject.Find("MushroomOne(Clone)"));
            Assert.Equal(2, InventoryManager.Instance.getItem("Red Mushroom").amount);
            Assert.False(music.isPlaying);
            Assert.False(play.Find("PickupText").activeSelf);
        }
    }

    [Fact]
    public void SeedsAreRefusedOutOfSpringAndOnAPlantedPlot()
    {
        using (Play play = new Play())
        {
            // In Period2 the seed is refused with the error text, which hides again within 0.6
            // seconds.
            LookingAtFertileLand(play).Do("scroll 1", "key E", "wait 0.1", "key Mouse0");
            Assert.True(play.Find("ErrorText").activeSelf);
            Assert.False(play.Get<FertileLandVoxelBlock>("FertileLand").getsSeed);
            play.Do("wait 0.6");
            Assert.False(play.Find("ErrorText").activeSelf);

            // Looking at the near edge of the plot, past the plant, in spring again.
            play.Do("wait 3", "key Q", "wait 3", "mouse 0 -2.6", "key Mouse0", "key Mouse0");
            // The first click plants. The second, on a planted plot, adds nothing and shows no
            // error: one mushroom, one seed left.
            Assert.Single(EngineHost.Objects, o => o.name == "MushroomOne(Clone)");
            Assert.Equal(1, InventoryManager.Instance.getItem("Red Mushroom").amount);
            Assert.False(play.Find("ErrorText").activeSelf);
        }
    }

    [Fact]
    public void GrownMushroomLaunchesThePlayer()
    {
        using (Play play = new Play())
        {
            // The mushroom is planted in Period1, and one step forward puts it in its Grow state.
            LookingAtFertileLand(play).Do("scroll 1", "key Mouse0", "key E", "wait 0.1");
            Animator mushroom = play.Get<Animator>("FertileLand/SeedSpawnPoint/MushroomOne(Clone)");
            Assert.Equal("Grow", mushroom.currentState);

            // Not grown yet: walking in does nothing.
            play.Do("hold W 0.2", "wait 0.1");
            Rigidbody player = play.Get<Rigidbody>("Player(Clone)");
            // The player's height stays at 0.5.
            Assert.Equal(0.5f, player.position.y, 3);

            // Three seconds later the mushroom launches the player upward at over 100.
            play.Do("hold S 0.2", "wait 3", "hold W 0.2", "wait 0.1");
            Assert.Equal("LaunchPlayer", mushroom.currentState);
            Assert.True(player.velocity.y > 100);
        }
    }

    [Fact]
    public void ForcedFallingBlockFallsAndReturnsOnRewind()
    {
        using (Play play = new Play("Level1"))
        {
            // Reaching Period3 drops FallingBlock below -5 with no player on it. Its collider and
            // renderer are off, its Rigidbody is removed and a particle effect is spawned.
            play.Do("wait 6", "key E", "wait 3", "key E", "wait 4");
            GameObject block = play.Find("FallingBlock");
            Assert.True(block.transform.position.y < -5);
            Assert.False(block.GetComponent<BoxCollider>().enabled);
            Assert.False(block.GetComponentInChildren<MeshRenderer>().enabled);
            Assert.Null(block.GetComponent<Rigidbody>());
            Assert.NotNull(GameObject.Find("BigBrownParticle(Clone)"));

            // One step back restores it at (0,0,3) with its collider and renderer on again.
            play.Do("key Q", "wait 3.1");
            Play.Near(new Vector3(0, 0, 3), block.transform.position);
            Assert.True(block.GetComponent<BoxCollider>().enabled);
            Assert.True(block.GetComponentInChildren<MeshRenderer>().enabled);

            // The plain block falls with the player who steps onto it, and is back when they are.
            GameObject plain = play.Do("hold A 0.6", "wait 1").Find("PlainFallingBlock");
            Assert.True(plain.transform.position.y < -1);
            play.Do("wait 2");
            Play.Near(new Vector3(0, 0.5f, 0), play.Find("Player(Clone)").transform.position);
            Play.Near(new Vector3(-3, 0, 0), plain.transform.position);
            Assert.True(plain.GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void ForcedFallingBlockThePlayerDroppedReturnsToItsPlace()
    {
        using (Play play = new Play("Level1"))
        {
            // The player walks onto the block in Period2 and it falls. After stepping forward to
            // Period3 and back through Period2 to Period1, it is at (0,0,3) again.
            GameObject block = play.Do("wait 6", "key E", "wait 3", "hold W 0.6", "wait 3").Find("FallingBlock");
            Assert.True(block.transform.position.y < -5);
            play.Do("key E", "wait 3", "key Q", "wait 3", "key Q", "wait 3.1");
            Play.Near(new Vector3(0, 0, 3), block.transform.position);
        }
    }

    [Fact]
    public void SeedFallsInItsBigGrowthPeriodAndRisesOnRewind()
    {
        using (Play play = new Play("Level1"))
        {
            play.Do("wait 6");
            Seed1VoxelBlock seed = play.Get<Seed1VoxelBlock>("SeededLand/SeedSpawnPoint/SeedOne(Clone)");
            // periodToFall is set before any step, so the seed falls in Period3, together with its
            // second growth, instead of Period4 as in the first test.
            seed.periodToFall = TimePeriods.Period3;
            Animator anim = seed.GetComponent<Animator>();
            play.Do("key E", "wait 3", "key E", "wait 0.1");
            Assert.True(anim.GetBool("NeedsSecondGrow"));
            Assert.Equal("fall", anim.currentState);
            // One step back starts the seed's "unfall" and shrinks it to medium.
            play.Do("wait 3", "key Q", "wait 0.1");
            Assert.True(anim.GetBool("NeedsToShrinkToMedium"));
            Assert.Equal("unfall", anim.currentState);
        }
    }

    [Fact]
    public void ItemPickupBobs()
    {
        using (Play play = new Play("Level1"))
        {
            // Six heights taken 0.2 seconds apart all stay within 2 to 2.25, and together they
            // span from below 2.1 to above 2.24.
            float[] heights = new float[6];
            for (int i = 0; i < heights.Length; i++)
                heights[i] = play.Do("wait 0.2").Find("RotatyController/SeedPickup").transform.position.y;
            Assert.All(heights, h => Assert.InRange(h, 2f, 2.25f));
            Assert.True(heights.Max() > 2.24f && heights.Min() < 2.1f);
        }
    }
}
