/*
 * End-to-end tests of the levels, each opening a Play session either through the main menu or
 * straight into a named scene, driving it with text commands passed to Do, and then checking scene
 * names, player position, saved prefs, UI text and logged analytics. Assertions read global state
 * directly, such as SceneManager.GetActiveScene, PlayerPrefs, Cursor.lockState and the Instance
 * fields of the game's managers. Each session is disposed by its using block at the end of the
 * test.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelStartsInItsPeriodWithThePlayerAtTheSpawnpoint()
    {
        using (Play play = new Play())
        {
            // Pressing the level select's right arrow before clicking picks the second level, so
            // the scene, the analytics index and the time period must all be the Level2 ones.
            play.ToMenu().Do("call MenuCanvas CampaignButtonPressed", "wait 3", "call LevelSelectVisuals RightArrowButtonPressed", "point 960 540", "key Mouse0", "wait 4");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);
            Assert.True(play.Logged("[Analytics] LevelStart Level2 2"));
            Assert.Equal(TimePeriods.Period2, TimeManager.Instance.currentPeriod);
            Assert.Contains("Period2", play.Get<TextMeshProUGUI>("TimeChangingText").text);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

            play.Do("wait 5");
            Play.Near(new Vector3(0, 0.5f, 0), play.Find("Player(Clone)").transform.position);
            Assert.True(play.Find("Player(Clone)/TimeWarper").activeSelf);
            // A nonzero y angle shows the pickup has been turned during the five seconds waited.
            Assert.NotEqual(0f, play.Find("RotatyController/SeedPickup").transform.localEulerAngles.y);

            // Going back through the menu and clicking with no arrow press gives Level1, and the
            // time text then reads exactly Period1.
            play.Do("key Escape", "call MenuCanvas ExitToMenuButtonPressed", "wait 1", "call MenuCanvas CampaignButtonPressed", "wait 3", "point 960 540", "key Mouse0", "wait 4");
            Assert.Equal("Level1", SceneManager.GetActiveScene().name);
            Assert.Equal("Period1", play.Get<TextMeshProUGUI>("TimeChangingText").text);
        }
    }

    [Fact]
    public void EditorStartBringsItsOwnManagersAndSavesNoCompletion()
    {
        // Opening the scene by name skips the menu, so the level has to spawn these objects
        // itself; Assert.Single checks each one exists exactly once.
        using (Play play = new Play("Level1"))
        {
            play.Do("wait 6");
            foreach (string name in new[] { "GameStartChecker(Clone)", "AudioManager(Clone)", "KeybindController(Clone)", "DebugCanvas(Clone)", "Player(Clone)" })
                Assert.Single(EngineHost.Objects, o => o.name == name);
            Assert.Same(play.Get<TimeManager>("LevelSpawner"), TimeManager.Instance);
            Assert.Equal("Now At Time Period1", play.Get<TextMeshProUGUI>("TimePeriodText").text);
            // No settings saved yet: the player's own field of view and sensitivity apply.
            Assert.Equal(60f, play.Get<Camera>("PlayerCamera").fieldOfView);
            play.Do("mouse 10 0");
            // Precision 1 compares after rounding to one decimal, so a horizontal mouse move of 10
            // must give a yaw of about 40 degrees.
            Assert.Equal(40f, play.Find("Player(Clone)").transform.rotation.eulerAngles.y, 1);

            play.Do("call LevelSpawner FinishedLevel", "wait 1");
            Assert.True(play.Logged("[Analytics] LevelComplete Level1 1"));
            // The completion is logged to analytics but not saved when the level is started this
            // way, and the player is removed once the level is finished.
            Assert.False(PlayerPrefs.HasKey("[LEVELCOMPLETED:Spring Meadow]"));
            Assert.Null(GameObject.Find("Player(Clone)"));
        }
    }

    [Fact]
    public void PlayerWalksSprintsAndJumps()
    {
        using (Play play = new Play("Level1"))
        {
            // Holding W for 0.2 s should move about one unit, so roughly 5 units a second; the 0.8
            // to 1.2 range allows for frame timing.
            Transform player = play.Do("wait 6", "hold W 0.2").Find("Player(Clone)").transform;
            Assert.InRange(player.position.z, 0.8f, 1.2f);
            play.Do("hold S 0.2", "hold D 0.2");
            Assert.InRange(player.position.z, -0.2f, 0.2f);
            Assert.InRange(player.position.x, 0.8f, 1.2f);
            // Sprinting left for 0.2 s from x near 1 to near -0.5 covers about 1.5 units, half
            // again the walking distance.
            play.Do("hold LeftShift+A 0.2");
            Assert.InRange(player.position.x, -0.7f, -0.3f);

            play.Do("key Space", "wait 0.2");
            Assert.True(player.position.y > 1.2f);
            play.Do("key Space", "wait 0.4");
            // 0.4 s after the second press the player must still be above 1.2 but already falling.
            Assert.True(player.position.y > 1.2f && player.GetComponent<Rigidbody>().velocity.y < 0);
            play.Do("wait 1");
            // After landing the player rests at y 0.5 to three decimal places.
            Assert.Equal(0.5f, player.position.y, 3);
        }
    }

    [Fact]
    public void PausingStopsThePlayerUntilResumedAndCanExitToTheMenu()
    {
        using (Play play = new Play())
        {
            // While the escape menu is open, holding W must leave z at 0 to two decimals.
            Transform player = play.ToMenu().ToLevel().Do("key Escape", "hold W 0.5").Find("Player(Clone)").transform;
            Assert.True(MainMenuManagerUI.Instance.escapeMenuActive);
            Assert.True(play.Find("EscapeMenuPanel").activeSelf);
            Assert.Equal(0f, player.position.z, 2);

            // An Escape press straight after opening leaves the menu open; only after waiting 0.5
            // s does the next press close it.
            play.Do("key Escape");
            Assert.True(MainMenuManagerUI.Instance.escapeMenuActive);
            play.Do("wait 0.5", "key Escape", "hold W 0.2");
            Assert.False(MainMenuManagerUI.Instance.escapeMenuActive);
            Assert.InRange(player.position.z, 0.8f, 1.2f);

            play.Do("wait 1", "key Escape", "call MenuCanvas ExitToMenuButtonPressed", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.False(MainMenuManagerUI.Instance.escapeMenuActive);
        }
    }

    [Fact]
    public void OutOfBoundsPutsThePlayerBackAndUndoesPlanting()
    {
        using (Play play = new Play())
        {
            // This sequence leaves FertileLand seeded and two kinds of item in the inventory.
            play.ToMenu().ToLevel().Do("key Mouse0", "mouse 0 -11.6", "scroll 1", "key Mouse0", "hold D 0.3");
            FertileLandVoxelBlock land = play.Get<FertileLandVoxelBlock>("FertileLand");
            Assert.True(land.getsSeed);
            Assert.Equal(2, InventoryManager.Instance.currentInventory.Count);

            // Off the floor's near edge and down into the volume below.
            play.Do("hold S 0.5", "wait 2");
            Play.Near(new Vector3(0, 0.5f, 0), play.Find("Player(Clone)").transform.position);
            Assert.False(land.getsSeed);
            Assert.True(play.Get<FertileLandVoxelBlock>("SeededLand").getsSeed);
            // After the player is put back, FertileLand is no longer seeded, SeededLand still is,
            // and the inventory is back to only Red Mushroom with two of them.
            Assert.Equal(new[] { "Red Mushroom" }, InventoryManager.Instance.currentInventory.Select(i => i.ItemName));
            Assert.Equal(2, InventoryManager.Instance.getItem("Red Mushroom").amount);
        }
    }

    [Fact]
    public void FinishingSavesTheLevelAndOffersTheNext()
    {
        using (Play play = new Play())
        {
            // Into the goal, in the floor's far corner.
            play.ToMenu().ToLevel().Do("hold D 0.4", "hold W 0.6", "wait 0.2");
            Assert.True(play.Find("LevelCompletePanel").activeSelf);
            // Completion is saved under a key built from the level's display name, with the int
            // value 1.
            Assert.Equal(1, PlayerPrefs.GetInt("[LEVELCOMPLETED:Spring Meadow]"));
            Assert.True(play.Get<UnityEngine.UI.Button>("NextLevelButton").interactable);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);

            play.Do("click NextLevelButton", "wait 1");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);

            // After finishing Level2 and going back to the campaign screen, the level select must
            // show a completed tick and tell the Spring Meadow grass animator to grow.
            play.Do("wait 5", "hold D 0.4", "hold W 0.6", "wait 0.2", "call MenuCanvas MainMenuLevelCompleteButtonPressed", "wait 1", "call MenuCanvas CampaignButtonPressed", "wait 3");
            Assert.True(play.Find("CompletedTick").activeSelf);
            Assert.True(play.Get<Animator>("Spring Meadow:LevelSelectVoxel/Grass").GetBool("GrowGrass"));
        }
    }

    [Fact]
    public void CompletionIsKeptAndNothingLoadsPastAComingSoonLevel()
    {
        using (Play play = new Play())
        {
            play.ToMenu().ToLevel("RightArrowButtonPressed").Do("call LevelSpawner FinishedLevel", "wait 0.2");
            // Only the second of the three levels is marked completed, and with the third level
            // next, the next button is turned off.
            Assert.Equal(new[] { false, true, false }, LevelData.Instance.levelInfo.Select(l => l.completed));
            Assert.False(play.Get<UnityEngine.UI.Button>("NextLevelButton").interactable);

            // Asking for the next level keeps the game in Level2.
            play.Do("call LevelData LoadNextLevel", "wait 1");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);

            // Starting the session again must keep the same completion flags, so they have to come
            // back from the saved prefs.
            play.Start();
            play.Do("wait 0.1");
            Assert.Equal(new[] { false, true, false }, LevelData.Instance.levelInfo.Select(l => l.completed));
        }
    }

    [Fact]
    public void HintNamesTheBoundKey()
    {
        using (Play play = new Play())
        {
            // Rebinds the primary key of the twelfth keybind panel to R and confirms the options
            // before entering the level.
            play.ToMenu().Do("call MenuCanvas OptionsButtonPressed", "call MenuCanvas ActuallySelectControlOptions",
                "click \"KeybindList/KeybindInfoPanel(Clone)#12/EditPrimaryKeyButton\"", "key R", "call MenuCanvas ConfirmOptions", "wait 2");
            play.ToLevel().Do("wait 0.1");
            // The hint must name the newly bound key R in bold.
            Assert.Equal("<font=\"Amatic-Bold SDF\">Press </font><font=\"Amatic-Bold SDF\"><b>R</font></b><font=\"Amatic-Bold SDF\"> to travel forwards in time</font>",
                play.Get<TextMeshProUGUI>("NotificationText").text);
            Assert.Equal("show", play.Get<Animator>("NotificationPanel").currentState);
            // The trigger is gone once it has fired, so the hint shows only once.
            Assert.Null(GameObject.Find("HintTrigger"));

            play.Do("wait 4");
            // Four seconds later the notification panel's animator is back in its hide state.
            Assert.Equal("hide", play.Get<Animator>("NotificationPanel").currentState);
        }
    }

    [Fact]
    public void NoHintWhenHintsAreOff()
    {
        using (Play play = new Play())
        {
            play.ToMenu().Do("call MenuCanvas OptionsButtonPressed", "call MenuCanvas ActuallySelectOtherOptions", "set HintsToggle false", "call MenuCanvas ConfirmOptions", "wait 2");
            play.ToLevel().Do("wait 1");
            // With hints turned off in the options, the notification text stays empty.
            Assert.Equal("", play.Get<TextMeshProUGUI>("NotificationText").text);
        }
    }

    [Fact]
    public void Benchmark03SpawnsItsLabels()
    {
        using (Play play = new Play("Benchmark03"))
        {
            play.Do("wait 0.1");
            TextMeshPro[] labels = EngineHost.Objects.Select(o => o.GetComponent<TextMeshPro>()).Where(t => t != null).ToArray();
            // The benchmark scene must hold twelve TextMeshPro labels, each with the text "@".
            Assert.Equal(12, labels.Length);
            Assert.All(labels, l => Assert.Equal("@", l.text));
        }
    }
}
