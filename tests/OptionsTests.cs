/*
 * Exercises the options screen through the Play harness: the Video, Audio, Other and Control
 * pages, the prompt shown when leaving a page with unsaved edits, and the resolution countdown. It
 * also checks that confirmed values reach PlayerPrefs, QualitySettings, the player and the saved
 * Key_Bindings.xml, while cancelled values do not. Several tests end a run with "quit" and begin a
 * new one with Start, so saved bindings are read back as on a fresh launch. Every test enters
 * options from the main menu through InOptions.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Harness path of the first keybind row. The tests show its primary binding is "Move Forward",
    /// W by default.
    /// </summary>
    const string FirstRow = "KeybindList/KeybindInfoPanel(Clone)#1";

    /// <summary>
    /// The page name is concatenated into the MenuCanvas method name, so it must be Video, Audio,
    /// Other or Control.
    /// </summary>
    static Play InOptions(Play play, string page)
    {
        return play.ToMenu().Do("call MenuCanvas OptionsButtonPressed", "call MenuCanvas ActuallySelect" + page + "Options");
    }

    [Fact]
    public void VideoChangesPromptOnLeavingAndApplyOnConfirm()
    {
        using (Play play = new Play())
        {
            // Switching pages with an unsaved anti-aliasing edit raises the changes prompt and
            // keeps the Video panel open.
            InOptions(play, "Video").Do("set AntiAliasingDropdown 3", "call MenuCanvas ActuallySelectAudioOptions");
            Assert.True(play.Find("ChangesMadePanel").activeSelf);
            Assert.True(play.Find("VideoPanel").activeSelf);

            // Cancelling the switch keeps the edit, so ConfirmOptions applies it: dropdown index 3
            // yields antiAliasing 8. No countdown panel opens for this change.
            play.Do("call MenuCanvas CancelSwitchingOptions", "call MenuCanvas ConfirmOptions");
            Assert.False(play.Find("ChangesMadePanel").activeSelf);
            Assert.Equal(8, QualitySettings.antiAliasing);
            Assert.False(play.Find("ConfirmationPanel").activeSelf);
        }
    }

    [Fact]
    public void NewResolutionRevertsWhenTheCountdownRunsOut()
    {
        using (Play play = new Play())
        {
            // Dropdown index 2 applies 2560 wide at once but opens the countdown panel.
            InOptions(play, "Video").Do("set ResolutionDropdown 2", "call MenuCanvas ConfirmOptions");
            Assert.Equal(2560, Screen.currentResolution.width);
            Assert.True(play.Find("ConfirmationPanel").activeSelf);

            // With no answer, the text reads 16 at 5.5 seconds and 0 sixteen seconds later. The
            // resolution is then back at 1920 and the panel's animator is in "Dissapear".
            play.Do("wait 5.5");
            Assert.Equal("Reverting To Original Settings In 16", play.Get<TextMeshProUGUI>("RevertText").text);
            play.Do("wait 16");
            Assert.Equal("Reverting To Original Settings In 0", play.Get<TextMeshProUGUI>("RevertText").text);
            Assert.Equal(1920, Screen.currentResolution.width);
            Assert.Equal("Dissapear", play.Get<Animator>("ConfirmationPanel").currentState);
        }
    }

    [Fact]
    public void AudioVolumeSetsTheFootstepVolume()
    {
        using (Play play = new Play())
        {
            // Slider values are stored in PlayerPrefs as given. A footstep volume of 0.4 shows the
            // SFX value of 40 is divided by 100. Holding W for half a second plays the footstep
            // twice.
            InOptions(play, "Audio").Do("set SFXVolumeSlider 40", "set MusicVolumeSlider 70", "call MenuCanvas ConfirmOptions");
            Assert.Equal(40f, PlayerPrefs.GetFloat("SFXVolume"));
            Assert.Equal(70f, PlayerPrefs.GetFloat("MusicVolume"));

            play.ToLevel().Do("hold W 0.5");
            AudioSource footsteps = play.Get<AudioSource>("AudioManager/Footsteps");
            Assert.Equal(2, footsteps.timesPlayed);
            Assert.Equal(0.4f, footsteps.volume, 3);
        }
    }

    [Fact]
    public void OtherOptionsAreKeptOnlyWhenConfirmed()
    {
        using (Play play = new Play())
        {
            // CancelOptions leaves both prefs at 1, and reopening the page shows the toggle on
            // again, so the cancelled edits are gone from the page too.
            InOptions(play, "Other").Do("set HintsToggle false", "set IntroAnimationDropdown 2", "call MenuCanvas CancelOptions");
            Assert.Equal(1, PlayerPrefs.GetInt("HintsEnabled"));
            Assert.Equal(1, PlayerPrefs.GetInt("IntroAnimationSetting"));

            play.Do("wait 2", "call MenuCanvas OptionsButtonPressed", "call MenuCanvas ActuallySelectOtherOptions");
            Assert.True(play.Get<UnityEngine.UI.Toggle>("HintsToggle").isOn);
            play.Do("set HintsToggle false", "set HintsTimeSlider 6", "call MenuCanvas ConfirmOptions");
            Assert.Equal(0, PlayerPrefs.GetInt("HintsEnabled"));
            Assert.Equal(6f, PlayerPrefs.GetFloat("HintsAppearTime"));
        }
    }

    [Fact]
    public void MouseSensitivityTurnsThePlayer()
    {
        using (Play play = new Play())
        {
            // At sensitivity 10, a horizontal move of 9 yaws the player 90 degrees, and a vertical
            // move of -3 pitches the camera to 30. That is ten degrees per unit, with downward
            // movement giving a positive x angle.
            InOptions(play, "Control").Do("set MouseSensitivitySlider 10", "call MenuCanvas ConfirmOptions");
            Assert.Equal(10f, PlayerPrefs.GetFloat("MouseSensitivity"));

            play.ToLevel().Do("mouse 9 0", "mouse 0 -3");
            Assert.Equal(90f, play.Find("Player(Clone)").transform.rotation.eulerAngles.y, 1);
            Assert.Equal(30f, play.Find("PlayerCamera").transform.localEulerAngles.x, 1);
        }
    }

    [Fact]
    public void LeavingAPageAsksOnlyWhenSomethingDiffers()
    {
        using (Play play = new Play())
        {
            // With no edits the page switches straight away.
            InOptions(play, "Audio").Do("call MenuCanvas ActuallySelectOtherOptions");
            Assert.False(play.Find("ChangesMadePanel").activeSelf);
            Assert.True(play.Find("OtherPanel").activeSelf);

            // Moving the slider to 30 and back to 100 raises no prompt, so the prompt compares
            // values rather than noting that something was touched.
            play.Do("call MenuCanvas ActuallySelectAudioOptions", "set SFXVolumeSlider 30", "set SFXVolumeSlider 100", "call MenuCanvas ActuallySelectControlOptions");
            Assert.False(play.Find("ChangesMadePanel").activeSelf);

            // A rebinding counts as a change. ConfirmSwitchingOptions moves on to Video and drops
            // the unsaved binding, leaving Move Forward on W.
            play.Do("click " + FirstRow + "/EditPrimaryKeyButton", "key J", "call MenuCanvas ActuallySelectVideoOptions");
            Assert.True(play.Find("ChangesMadePanel").activeSelf);
            play.Do("call MenuCanvas ConfirmSwitchingOptions");
            Assert.True(play.Find("VideoPanel").activeSelf);
            Assert.Equal(KeyCode.W, InputManager.Instance.GetKeyBind("Move Forward"));
        }
    }

    [Fact]
    public void RebindingMovesThePlayerWithTheNewKeyAfterARestart()
    {
        using (Play play = new Play())
        {
            // While the row waits for a key its edit button is not interactable. The next key
            // pressed becomes the binding and is shown on the row.
            InOptions(play, "Control").Do("click " + FirstRow + "/EditPrimaryKeyButton");
            Assert.False(play.Get<UnityEngine.UI.Button>(FirstRow + "/EditPrimaryKeyButton").interactable);
            play.Do("key J");
            Assert.Equal("J", play.Get<TextMeshProUGUI>(FirstRow + "/KeybindKeyText").text);
            // Confirm and quit save the file, and Start("Level1") begins a new run that reads it.
            // After six seconds W no longer moves the player along z, but J does.
            play.Do("call MenuCanvas ConfirmOptions", "quit");

            play.Start("Level1");
            play.Do("wait 6", "hold W 0.3");
            Assert.Equal(0f, play.Find("Player(Clone)").transform.position.z, 2);
            play.Do("hold J 0.3");
            Assert.True(play.Find("Player(Clone)").transform.position.z > 1f);
        }
    }

    [Fact]
    public void CancelPutsTheOldBindingBack()
    {
        using (Play play = new Play())
        {
            // Cancel restores W in memory, and the file written on quit holds W as the current
            // main key.
            InOptions(play, "Control").Do("click " + FirstRow + "/EditPrimaryKeyButton", "key J", "call MenuCanvas CancelOptions");
            Assert.Equal(KeyCode.W, InputManager.Instance.GetKeyBind("Move Forward"));

            play.Do("call MenuCanvas QuitButtonPressed", "call MenuCanvas ConfirmQuitPressed");
            Assert.Contains("<keyMainCurrent>W</keyMainCurrent>", File.ReadAllText(Path.Combine(play.DataPath, "Key_Bindings.xml")));
        }
    }

    [Fact]
    public void DeletingTheBindingsFileRestartsWithTheDefaults()
    {
        using (Play play = new Play())
        {
            // After the restart J is read back from the file. DeleteKeybindingFile then removes
            // the file and reloads MainMenu within a second, with the default W and still a single
            // KeybindController.
            InOptions(play, "Control").Do("click " + FirstRow + "/EditPrimaryKeyButton", "key J", "call MenuCanvas ConfirmOptions", "quit");
            play.Start();
            Assert.Equal(KeyCode.J, InputManager.Instance.GetKeyBind("Move Forward"));

            InOptions(play, "Control").Do("call MenuCanvas DeleteKeybindingFile", "wait 1");
            Assert.False(File.Exists(Path.Combine(play.DataPath, "Key_Bindings.xml")));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(KeyCode.W, InputManager.Instance.GetKeyBind("Move Forward"));
            Assert.Single(EngineHost.Objects, o => o.name == "KeybindController");
        }
    }
}
