/*
 * Drives the main menu through the Play harness with scripted commands such as "wait", "call",
 * "point" and "key", then checks the active scene, GameObject states, singletons and the log. The
 * tests cover the first-launch intro and the skipped intro on return, the backdrop's period cycle,
 * level select, credits, the social and quit buttons, and a video restart. Each test owns one Play
 * inside a using block. Any time-dependent assertion relies on the exact waits issued before it.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartReachesMenuWithIntroOnce()
    {
        using (Play play = new Play())
        {
            // One second into a first launch the intro is running: the animated camera is on, the
            // menu music is still off, and the GameStart-tagged object exists.
            play.Do("wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(play.Find("Animated Camera").activeSelf);
            Assert.False(play.Find("MenuCanvas/MenuMusic").activeSelf);
            Assert.NotNull(GameObject.FindGameObjectWithTag("GameStart"));

            // Seven more seconds are enough for the intro to finish, so the music and title are
            // now active.
            play.Do("wait 7");
            Assert.True(play.Find("MenuCanvas/MenuMusic").activeSelf);
            Assert.True(play.Find("MenuCanvas/Title").activeSelf);

            // Back in the menu the intro is skipped: the GameStartChecker says it has played.
            play.ToLevel().Do("call MenuCanvas ExitToMenuButtonPressed", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(play.Find("Static Camera").activeSelf);
            Assert.False(play.Find("Animated Camera").activeSelf);
        }
    }

    [Fact]
    public void BackdropCyclesThroughThePeriods()
    {
        using (Play play = new Play())
        {
            List<TimePeriods> periods = new List<TimePeriods>();
            play.Do("wait 1");
            // The handler is attached only after the first second, so only later changes are
            // recorded. The expected list goes 2, 3, 4, 3, 2, 1, 2, 3, 4, so the backdrop bounces
            // between Period1 and Period4 instead of wrapping. That is nine changes within 40
            // seconds.
            TimeManager.Instance.TimeChanging += (period, type) => periods.Add(period);
            play.Do("wait 40");
            Assert.Equal(new[] { TimePeriods.Period2, TimePeriods.Period3, TimePeriods.Period4, TimePeriods.Period3, TimePeriods.Period2, TimePeriods.Period1, TimePeriods.Period2, TimePeriods.Period3, TimePeriods.Period4 }, periods);
        }
    }

    [Fact]
    public void LevelSelectChoosesAndLoadsOnlyTheCentredPlayableLevel()
    {
        using (Play play = new Play())
        {
            play.ToMenu().Do("call MenuCanvas CampaignButtonPressed", "wait 3");
            TextMeshProUGUI levelName = play.Get<TextMeshProUGUI>("LevelNameText");
            Assert.Equal("Spring Meadow", levelName.text);
            Assert.True(play.Find("CompletedCross").activeSelf);

            // Three right presses from Spring Meadow, which is marked completed, reach Winter
            // Peaks. It shows the coming-soon panel, so clicking it must leave the scene at
            // MainMenu.
            play.Do("call LevelSelectVisuals RightArrowButtonPressed", "call LevelSelectVisuals RightArrowButtonPressed", "call LevelSelectVisuals RightArrowButtonPressed");
            Assert.Equal("Winter Peaks", levelName.text);
            Assert.True(play.Find("ComingSoonPanel").activeSelf);
            // The click at 960,540 aims at the centred level's voxel, which the test name says is
            // the only one that may load.
            play.Do("point 960 540", "key Mouse0", "wait 4");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            // A voxel beside the centre is not loaded either.
            play.Do("point 773 540", "key Mouse0", "wait 4");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            // One left press back from Winter Peaks gives Summer Hills, which is playable, so the
            // same centred click loads Level2.
            play.Do("call LevelSelectVisuals LeftArrowButtonPressed");
            Assert.Equal("Summer Hills", levelName.text);
            play.Do("point 960 540", "key Mouse0", "wait 4");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void CreditsRollThenHandTheMenuBack()
    {
        using (Play play = new Play())
        {
            // Five seconds in, the credits have scrolled above 100 and the campaign button's
            // animator is fading it out.
            play.ToMenu().Do("call MenuCanvas CreditsButtonPressed", "wait 5");
            Transform credits = play.Find("CreditsText").transform;
            Assert.True(credits.localPosition.y > 100);
            Assert.True(play.Get<Animator>("CampaignButton").GetBool("FadeOut"));

            List<TimePeriods> periods = new List<TimePeriods>();
            // By 21 seconds the credits are reset to zero and the menu fades back in. The handler
            // is attached only now, so the final NotEmpty shows the backdrop changes period again
            // within 8 seconds after the credits.
            play.Do("wait 16");
            TimeManager.Instance.TimeChanging += (period, type) => periods.Add(period);
            Assert.Equal(0f, credits.localPosition.y);
            Assert.True(play.Get<Animator>("CampaignButton").GetBool("FadeIn"));
            Assert.True(play.Get<Animator>("Title").GetBool("exists"));
            play.Do("wait 8");
            Assert.NotEmpty(periods);
        }
    }

    [Fact]
    public void SocialLinksOpenAndQuitSavesTheBindings()
    {
        using (Play play = new Play())
        {
            // Each social button is checked through the OpenURL entry it leaves in the log.
            play.ToMenu().Do("call MenuCanvas TwitterButtonPressed", "call MenuCanvas DiscordButtonPressed");
            Assert.True(play.Logged("[OpenURL] https://twitter.com/ExampleStudio"));
            Assert.True(play.Logged("[OpenURL] http://discord.gg/EXAMPLE"));

            // Cancelling hides the quit panel without a quit request. Confirming requests the quit
            // and writes Key_Bindings.xml under DataPath, so the bindings are saved on quit.
            play.Do("call MenuCanvas QuitButtonPressed");
            Assert.True(play.Find("QuitPanel").activeSelf);
            play.Do("call MenuCanvas CancelQuitPressed");
            Assert.False(play.Find("QuitPanel").activeSelf);
            Assert.False(EngineHost.QuitRequested);

            play.Do("call MenuCanvas QuitButtonPressed", "call MenuCanvas ConfirmQuitPressed");
            Assert.True(EngineHost.QuitRequested);
            Assert.True(File.Exists(Path.Combine(play.DataPath, "Key_Bindings.xml")));
        }
    }

    [Fact]
    public void RestartRebuildsEachPersistentObjectOnce()
    {
        using (Play play = new Play())
        {
            // Choosing dropdown entry 0 (1280 wide) and confirming it reloads MainMenu. Each
            // persistent object must then exist exactly once, and each singleton's Instance must
            // be the object found by name. A reload that duplicated or replaced them fails here.
            // Unlike exiting from a level, this restart plays the intro camera again.
            play.ToMenu().Do("call MenuCanvas OptionsButtonPressed", "set ResolutionDropdown 0", "call MenuCanvas ConfirmOptions", "call MenuCanvas VideoConfirmationButton", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1280, Screen.currentResolution.width);
            foreach (string name in new[] { "KeybindController", "AudioManager", "LevelData", "MenuCanvas", "EventSystem", "GameStartChecker(Clone)" })
                Assert.Single(EngineHost.Objects, o => o.name == name);
            Assert.Same(play.Get<InputManager>("KeybindController"), InputManager.Instance);
            Assert.Same(play.Get<MainMenuManagerUI>("MenuCanvas"), MainMenuManagerUI.Instance);
            Assert.Same(play.Get<LevelData>("LevelData"), LevelData.Instance);
            Assert.True(play.Find("Animated Camera").activeSelf);
        }
    }
}
