/*
 * Drives every menu screen of the game from one persistent object: the main menu with its intro
 * camera, level select, credits and quit prompts, the in-level pause menu and HUD text, and a
 * four-page options menu. Scene loads come in through LevelChanged, which sets inMainMenu and then
 * lets SetupStuff lay out the panels for that context; almost every later method branches on that
 * flag. Each options page reads live values into an original copy and a temp copy, and its sliders
 * and dropdowns edit only the temp. ConfirmOptions or CancelOptions then decide whether the temp
 * is written to PlayerPrefs, QualitySettings or the key binding list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuManagerUI : MonoBehaviour
{
    /// <summary>
    /// Keeps one instance: a second copy destroys its own GameObject, so the static Instance keeps
    /// pointing at the first one and at its inspector references.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }
    
    private void Start()
    {
        // Subscribing here means every later scene load reaches LevelChanged; OnDestroy removes
        // the handler so a destroyed menu is not called back.
        SceneManager.sceneLoaded += LevelChanged;
    }

    private void LevelChanged(Scene scene, LoadSceneMode mode)
    {
        // InitialLoad returns before anything else, so neither the cursor nor any panel is changed
        // while that scene loads.
        if(scene.name == "InitialLoad")
        {
            return;
        }
        if (scene.name != "MainMenu")
        {
            inMainMenu = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            inMainMenu = true;
            // The two cameras are looked up by exact GameObject name on each main menu load,
            // because the earlier scene's cameras are gone. A main menu scene must contain objects
            // with exactly these names, since Find returning null makes the GetComponent call
            // throw.
            animatedCamera = GameObject.Find("Animated Camera").GetComponent<Camera>();

            staticCamera = GameObject.Find("Static Camera").GetComponent<Camera>();
        }

        // Runs after inMainMenu is set, because SetupStuff picks its whole panel layout from that
        // flag.
        SetupStuff();
    }

    private void SetupPlayerPrefs()
    {
        // Writes a default only for keys that are missing, so values the player already saved
        // survive every main menu load; ResetToDefaultOptions uses the same 60 and 5 for the two
        // mouse values.
        if (!PlayerPrefs.HasKey("IntroAnimationSetting"))
        {
            PlayerPrefs.SetInt("IntroAnimationSetting", 1);
        }
        if (!PlayerPrefs.HasKey("MouseFOV"))
        {
            PlayerPrefs.SetFloat("MouseFOV", 60f);
        }
        if (!PlayerPrefs.HasKey("MouseSensitivity"))
        {
            PlayerPrefs.SetFloat("MouseSensitivity", 5f);
        }
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", 100f);
        }
        if (!PlayerPrefs.HasKey("SFXVolume"))
        {
            PlayerPrefs.SetFloat("SFXVolume", 100f);
        }
        if (!PlayerPrefs.HasKey("HintsAppearTime"))
        {
            PlayerPrefs.SetFloat("HintsAppearTime", 3f);
        }
        if (!PlayerPrefs.HasKey("HintsEnabled"))
        {
            PlayerPrefs.SetInt("HintsEnabled", 1);
        }
    }

    private void Update()
    {
        // The pause key is ignored in the main menu and, when a LevelSpawner exists, once its
        // level is finished.
        if (inMainMenu)
        {
            return;
        }
        if (LevelSpawner.Instance != null)
        {
            if (LevelSpawner.Instance.levelFinished)
            {
                return;
            }
        }
            
        if (InputManager.Instance.CheckKeyDown("Pause Menu"))
        {
            // The two fading flags are held for one second by the wait coroutines, so presses
            // during a fade are dropped instead of reversing it halfway.
            if (!fadingInEscapeMenu && !fadingOutEscapeMenu)
            {
                if (escapeMenuActive)
                {
                        
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                    // Closing: the cursor is locked again, and the buttons and title fade out at
                    // speeds 3 and 5 before the HUD text comes back.
                    FadeOutCurrentMenu(true, 3f, 5f);
                    escapeMenuActive = false;
                    StartCoroutine(fadingOutEscapeMenuWait());
                    ShowTimeChangingText();
                }
                else
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    // Opening: forceFadeIn sets each escape button animator's FadeIn flag at speed
                    // 4 and the title appears at speed 3, while the HUD and time text are hidden
                    // behind the menu.
                    FadeInCurrentMenu(4f, true, 3f, true);
                    escapeMenuActive = true;
                    StartCoroutine(fadingInEscapeMenuWait());
                    HideTimeChangingText();
                    HidePlayerUI();
                }
                // The panel is set active in both branches; hiding the menu is left to the fade
                // animations, so the panel object itself stays on.
                escapeMenuPanel.SetActive(true);
            }
        }
    }

    public void ShowTimeChangingText()
    {
        // In a level the panel, the grandparent of the time text and the pickup hint are shown.
        // The hint is rebuilt from the current binding, so a rebind appears the next time this
        // runs. In the main menu the same call hides both instead.
        if (!inMainMenu)
        {
            timechangingPanel.SetActive(true);
            timeChangingText.transform.parent.parent.gameObject.SetActive(true);
            pickupVoxelText.text = Util.KeycodeToString(InputManager.Instance.GetKeyBind("Pickup Plant")) + " To Pickup Plant";
        }
        else
        {
            HideTimeChangingText();
            HidePlayerUI();
        }
    }

    public void HideTimeChangingText()
    {
        // Hides the object two levels above the text rather than the text itself, matching what
        // ShowTimeChangingText turns on.
        timeChangingText.transform.parent.parent.gameObject.SetActive(false);
    }
    
    public void HidePlayerUI()
    {
        timechangingPanel.SetActive(false);
    }

    public void SetTimeChangingText(string txt)
    {
        // Showing first means each text update also brings the panel back outside the main menu,
        // and hides it in the main menu.
        ShowTimeChangingText();
        timeChangingText.text = txt;
    }

    private IEnumerator fadingOutEscapeMenuWait()
    {
        fadingOutEscapeMenu = true;
        yield return new WaitForSeconds(1f);
        // Clearing the selected UI object once the fade ends keeps a button in the hidden menu
        // from holding keyboard or controller focus.
        EventSystem.current.SetSelectedGameObject(null);
        fadingOutEscapeMenu = false;
    }

    private IEnumerator fadingInEscapeMenuWait()
    {
        // Blocks the pause key for one second while the menu fades in; Update checks this flag.
        fadingInEscapeMenu = true;
        yield return new WaitForSeconds(1f);
        fadingInEscapeMenu = false;
    }

    private void SetupStuff()
    {
        // Main menu layout: settings defaults are written first, because the intro choice below
        // reads IntroAnimationSetting from PlayerPrefs.
        if (inMainMenu)
        {
            SetupPlayerPrefs();
            confirmationPanel.SetActive(false);
            creditsGO.SetActive(true);
            blurGO.SetActive(true);
            optionsPanel.SetActive(false);
            // The blur size starts at zero so a blur left by an earlier menu or scene does not
            // carry over.
            blurMat.SetFloat("_Size", 0f);
            quitPanel.SetActive(false);
            buttonsPanel.SetActive(true);
            escapeMenuPanel.SetActive(false);
            titleAnimator.gameObject.SetActive(false);
            optionsChangesMadePanel.SetActive(false);
            levelCompletePanel.SetActive(false);
            timechangingPanel.SetActive(false);
            LevelSelectPanel.SetActive(true);
            LevelSelectVisuals.SetActive(true);

            GameObject game = GameObject.FindGameObjectWithTag("GameStart");
            // IntroAnimationSetting picks the camera: 1 plays the intro only while no
            // GameStart-tagged object is found, 2 always plays it, and any other value such as 0
            // skips it. Example: with 1, the first main menu load finds nothing and plays the
            // intro. The GameStartChecker prefab is then instantiated below, so a later load skips
            // the intro while that object still exists.
            if ((game == null && PlayerPrefs.GetInt("IntroAnimationSetting") == 1) || PlayerPrefs.GetInt("IntroAnimationSetting") == 2)
            {
                animatedCamera.gameObject.SetActive(true);
                staticCamera.gameObject.SetActive(false);
                usingAnimatedCamera = true;

                // Time changes stop during the intro; waitALil restarts them after _Time seconds
                // and then enables the objects held back here.
                if (inMainMenu)
                    MainMenuTimeManager.Instance.StopChangingTime();

                foreach (GameObject go in thingsToEnable)
                {
                    go.SetActive(false);
                }
                foreach (GameObject go in introAnimationRequirements)
                {
                    go.gameObject.SetActive(true);
                }
                StartCoroutine(waitALil(_Time));
            }
            else
            {
                Debug.Log("We are loading the main menu quickly");
                // Null entries in this list are skipped. On this quick path thingsToEnable are
                // shown at once, and the menu fades in at speed 4 without forcing FadeIn or the
                // title.
                foreach (GameObject go in introAnimationRequirements)
                {
                    if (go != null)
                    {
                        go.gameObject.SetActive(false);
                    }
                }
                usingAnimatedCamera = false;
                animatedCamera.gameObject.SetActive(false);
                staticCamera.gameObject.SetActive(true);
                foreach (GameObject go in thingsToEnable)
                {
                    go.SetActive(true);
                }
                FadeInCurrentMenu(4f,false, 4f, false);
            }

            // Instantiated after the intro decision, so the check above saw the state from before
            // this load.
            if (game == null)
            {
                Instantiate(Util.getOtherPrefab("GameStartChecker"));
            }
        }
        else
        {
            // In a level every main menu panel is turned off, including credits and level select,
            // while the blur object stays on with size zero for the pause and options menus.
            confirmationPanel.SetActive(false);
            creditsGO.SetActive(false);
            blurGO.SetActive(true);
            optionsPanel.SetActive(false);
            blurMat.SetFloat("_Size", 0f);
            quitPanel.SetActive(false);
            buttonsPanel.SetActive(false);
            LevelSelectPanel.SetActive(false);
            LevelSelectVisuals.SetActive(false);
        }
    }

    public void NextLevelButtonPressed()
    {
        // Hides the panel before LevelData starts the next level.
        levelCompletePanel.SetActive(false);
        LevelData.Instance.LoadNextLevel();
    }

    public void MainMenuLevelCompleteButtonPressed()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        levelCompletePanel.SetActive(false);
        SceneManager.LoadScene("MainMenu");
    }

    public void ConfirmSwitchingOptions()
    {
        
        // Runs when the player accepts discarding edits, which drops the current page's temp
        // values. Leaving the controls page also needs an undo, because a reset to defaults
        // changes the runtime binding list and PlayerPrefs directly.
        optionsChangesMadePanel.SetActive(false);
        if (currentMenu == OptionsMenus.Controls)
        {
            InputManager.Instance.runtimeKeyBindInfoList = oldList;
            SetControlOptions(originalControlSettings);
        }
        // menuToGoTo was stored by the method that opened the prompt; each Select method rereads
        // the originals and temps for its page.
        switch (menuToGoTo)
        {
            case OptionsMenus.Video:
                SelectVideoOptions();
                break;
            case OptionsMenus.Audio:
                SelectAudioOptions();
                break;
            case OptionsMenus.Controls:
                SelectControlOptions();
                break;
            case OptionsMenus.Other:
                SelectOtherOptions();
                break;
            default:
                break;
        }
    }

    public void TwitterButtonPressed()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }
    public void DiscordButtonPressed()
    {
        Application.OpenURL("http://discord.gg/EXAMPLE");
    }

    public void CancelSwitchingOptions()
    {
        // Only hides the prompt: currentMenu and the temp edits stay, so the player keeps editing
        // the same page.
        optionsChangesMadePanel.SetActive(false);
    }

    private void OnDestroy()
    {
        // The blur size is zeroed on destruction so the material does not keep a blurred value.
        if (blurMat != null)
        {
            blurMat.SetFloat("_Size", 0f);
        }   
        
        SceneManager.sceneLoaded -= LevelChanged;
    }

    /// <summary>
    /// Same as closing with the pause key, except that the fading flags are not checked here.
    /// </summary>
    public void ResumeGameButtonPressed()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        escapeMenuActive = false;
        FadeOutCurrentMenu(true, 3f, 5f);
        StartCoroutine(fadingOutEscapeMenuWait());
        ShowTimeChangingText();
    }

    public void ExitToMenuButtonPressed()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        escapeMenuActive = false;
        FadeOutCurrentMenu(true, 3f, 5f);
        // Loading the main menu makes LevelChanged unlock the cursor as well and SetupStuff
        // rebuild the main menu layout.
        SceneManager.LoadScene("MainMenu");
        StartCoroutine(fadingOutEscapeMenuWait());
    }

    public void FadeOutBlur(float time)
    {
        StartCoroutine(FadeBlur(0f, time));
    }

    public void HideEscapeMenu()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // The cursor is locked even when the menu was not open; the fade and HUD restore run only
        // if it was.
        if (escapeMenuActive)
        {
            FadeOutCurrentMenu(true, 3f, 5f);
            StartCoroutine(fadingOutEscapeMenuWait());
            ShowTimeChangingText();
            escapeMenuActive = false;
        }
    }

    public void InLevelOptionsButtonPressed()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        OptionsButtonPressed();
        // OptionsButtonPressed already runs the same fade; in a level FadeOutCurrentMenu hides the
        // title whatever titleAsWell says.
        FadeOutCurrentMenu(false, 1f, 1f);
    }

    public void HideLevelSelectPanel()
    {
        // Starts the panel's leave animation and brings the HUD text back; in the main menu
        // ShowTimeChangingText hides it instead.
        LevelSelectPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        ShowTimeChangingText();
    }

    private IEnumerator restartTime(float time)
    {
        yield return new WaitForSeconds(time);
        // inMainMenu is read after the wait, so time changes restart only if the main menu is
        // still current.
        if (inMainMenu)
            MainMenuTimeManager.Instance.ContinueChangingTime();
    }

    public IEnumerator FadeBlur(float valueToGoTo, float _time)
    {
        // Starts from the material's current size, so a fade started mid-fade continues from where
        // the last one left it. t rises by deltaTime/_time each frame: with _time 2 at 60 frames a
        // second it grows about 0.0083 per frame and the loop runs about 120 frames. Several
        // FadeBlur coroutines can run at once, each writing the same property every frame.
        float size = blurMat.GetFloat("_Size");
        for (float t = 0f; t < 1f; t += Time.deltaTime / _time)
        {
            float newSize = Mathf.Lerp(size, valueToGoTo, t);
            blurMat.SetFloat("_Size", newSize);
            yield return null;
        }
    }

    public void ResetOptionsButtonBackgroundSelectedThingy()
    {
        // Zeroes only the alpha of every tab background and keeps its colour; the Select methods
        // then raise the chosen tab to 0.08.
        foreach (Image image in optionsBackgroundColours)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
        }
    }

    public void ResetOptionsPanels()
    {
        controlsPanel.SetActive(false);
        videoPanel.SetActive(false);
        otherOptionsPanel.SetActive(false);
        audioOptionsPanel.SetActive(false);
    }

    /// <summary>
    /// Decides whether leaving the current page needs the discard prompt by comparing the ToString
    /// text of the temp and original settings, so a change counts only where it alters that text.
    /// The controls page also compares the runtime key list with the oldList snapshot.
    /// </summary>
    public bool doWeShowConfirmChangesPanel()
    {
        switch (currentMenu)
        {
            case OptionsMenus.Video:
                if (tempVideoSettings.ToString() != originalVideoSettings.ToString())
                {
                    return true;
                }
                return false;
            case OptionsMenus.Audio:
                if (tempAudioSettings.ToString() != originalAudioSettings.ToString())
                {
                    return true;
                }
                return false;
            case OptionsMenus.Controls:
                if (tempControlSettings.ToString() != originalControlSettings.ToString() || InputManager.Instance.runtimeKeyBindInfoList.ToString() != oldList.ToString())
                {
                    return true;
                }
                return false;
            case OptionsMenus.Other:
                if (tempOtherSettings.ToString() != originalOtherSettings.ToString())
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Each of the four methods of this kind follows one pattern: with unsaved edits it records the
    /// target in menuToGoTo and shows the prompt, leaving the switch to ConfirmSwitchingOptions;
    /// otherwise it switches at once.
    /// </summary>
    public void ActuallySelectVideoOptions()
    {
        if (doWeShowConfirmChangesPanel())
        {
            menuToGoTo = OptionsMenus.Video;
            optionsChangesMadePanel.SetActive(true);
        }
        else
        {
            SelectVideoOptions();
        }
    }
    public void ActuallySelectAudioOptions()
    {
        if (doWeShowConfirmChangesPanel())
        {
            menuToGoTo = OptionsMenus.Audio;
            optionsChangesMadePanel.SetActive(true);
        }
        else
        {
            SelectAudioOptions();
        }


    }

    public void ActuallySelectControlOptions()
    {
        if (doWeShowConfirmChangesPanel())
        {
            menuToGoTo = OptionsMenus.Controls;
            optionsChangesMadePanel.SetActive(true);
        }
        else
        {
            SelectControlOptions();
        }
    }
    public void ActuallySelectOtherOptions()
    {
        if (doWeShowConfirmChangesPanel())
        {
            menuToGoTo = OptionsMenus.Other;
            optionsChangesMadePanel.SetActive(true);
        }
        else
        {
            SelectOtherOptions();
        }
    }

    /// <summary>
    /// Enums are stored as ints so they line up with dropdown rows and can be cast back in
    /// SetVideoOptions; needConfirmation is left at its default.
    /// </summary>
    public VideoSettings GetCurrentVideoSettings()
    {
        return new VideoSettings
        {
            AntiAliasing = QualitySettings.antiAliasing,
            fullscreenMode = (int)Screen.fullScreenMode,
            res = Screen.currentResolution,
            anistropicFilteringQuality = (int)QualitySettings.anisotropicFiltering,
            textureQuality = QualitySettings.masterTextureLimit,
            shadowQuality = (int)QualitySettings.shadowResolution,
            vSyncCount = QualitySettings.vSyncCount
        };
    }
    /// <summary>
    /// Runs 0.1 seconds after the video page opens and copies the temp fullscreen mode into the
    /// original, so whatever mode the temp holds by then counts as unchanged and does not by itself
    /// ask for confirmation or the discard prompt.
    /// </summary>
    private IEnumerator fixFullscreenmode()
    {
        yield return new WaitForSeconds(0.1f);
        originalVideoSettings.fullscreenMode = tempVideoSettings.fullscreenMode;

    }
    

    public void SelectVideoOptions()
    {

        //So here we just copy the LAST fullscreen mode setting. Since fullscreen mode is weird and terrible

        ResetOptionsPanels();
        videoPanel.SetActive(true);
        ResetOptionsButtonBackgroundSelectedThingy();
        // Two separate reads give temp and original their own values, so edits to temp leave the
        // original for comparing and reverting.
        tempVideoSettings = GetCurrentVideoSettings();
        originalVideoSettings = GetCurrentVideoSettings();
        StartCoroutine(fixFullscreenmode());
        // Index 0 is the Video tab; the other pages use 1 to 3 in OptionsMenus order.
        optionsBackgroundColours[0].color = new Color(optionsBackgroundColours[0].color.r, optionsBackgroundColours[0].color.g, optionsBackgroundColours[0].color.b, 0.08f);
        resetToDefaultButton.SetActive(false);
        currentMenu = OptionsMenus.Video;
        resolutionDropdown.gameObject.SetActive(false);
        resolutionDropdown.ClearOptions();
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        int index = 0;
        int currentResolutionIndex = 0;
        // Each entry is added to possibleResolutions in dropdown order, so
        // ResolutionDropdownChanged can turn a dropdown row back into a Resolution.
        foreach (Resolution resolution in Screen.resolutions)
        {
            Debug.Log("Detecting Possible Resolution: " + resolution.width + "X" + resolution.height + "@" + resolution.refreshRate + "Mhz");
            options.Add(new TMP_Dropdown.OptionData(resolution.width + "X" + resolution.height + "@" + resolution.refreshRate + "Mhz"));
            // The dropdown is preselected only on an exact width, height and refresh rate match;
            // if none matches, currentResolutionIndex stays 0 and the first listed resolution is
            // shown.
            if (Screen.currentResolution.height == resolution.height)
            {
                if (Screen.currentResolution.width == resolution.width)
                {
                    if (Screen.currentResolution.refreshRate == resolution.refreshRate)
                    {
                        Debug.Log("Setting value of dropdown for resolution to be current resolution");
                        Debug.Log(resolution.width + "X" + resolution.height + "@" + resolution.refreshRate + "Mhz, VALUE:" + index);
                        currentResolutionIndex = index;
                    }
                }
            }
            possibleResolutions.Add(resolution);
            index++;
        }
        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.gameObject.SetActive(true);
        // Maps sample counts to dropdown rows: 0 to 0, 2 to 1, 4 to 2, 8 to 3. Example: 4x MSAA
        // gives QualitySettings.antiAliasing 4, so the dropdown shows row 2. Any other count
        // leaves the dropdown on its previous row.
        int antiAliasing = QualitySettings.antiAliasing;
        if (antiAliasing != 0)
        {
            if (antiAliasing != 2)
            {
                if (antiAliasing != 4)
                {
                    if (antiAliasing == 8)
                    {
                        antiAliasingDropdown.value = 3;
                    }
                }
                else
                {
                    antiAliasingDropdown.value = 2;
                }
            }
            else
            {
                antiAliasingDropdown.value = 1;
            }
        }
        else
        {
            antiAliasingDropdown.value = 0;
        }
        fullscreenDropdown.gameObject.SetActive(false);
        // The enum value is used directly as the row, so the dropdown's rows must follow
        // FullScreenMode order.
        fullscreenDropdown.value = (int)Screen.fullScreenMode;
        fullscreenDropdown.gameObject.SetActive(true);
        // Cleared after the dropdown assignments, so opening the page never by itself asks for the
        // timed confirmation, even if those assignments fire change handlers.
        tempVideoSettings.needConfirmation = false;
        shadowDropdown.value = (int)QualitySettings.shadowResolution;
        // Values above the three rows are clamped: a vSyncCount of 4 shows row 2, and a
        // masterTextureLimit of 3 also shows row 2.
        vsyncDropdown.value = Mathf.Clamp(QualitySettings.vSyncCount, 0, 2);
        anistropicDropdown.value = (int)QualitySettings.anisotropicFiltering;
        textureDropdown.value = Mathf.Clamp(QualitySettings.masterTextureLimit, 0, 2);
    }
    
    public void textureQualityDropdownChanged(int id)
    {
        // Dropdown and slider handlers only edit the temp copy; nothing reaches QualitySettings
        // until ConfirmOptions calls SetVideoOptions.
        tempVideoSettings.textureQuality = id;
    }
    public void anistropicFilteringDropdownChanged(int id)
    {
        tempVideoSettings.anistropicFilteringQuality = id;
    }
    public void VSyncDropdownChanged(int id)
    {
        tempVideoSettings.vSyncCount = id;
    }

    public void ResolutionDropdownChanged(int id)
    {
        // Only resolution and fullscreen changes set needConfirmation, and choosing the original
        // value again does not clear it.
        tempVideoSettings.res = possibleResolutions[id];
        if (tempVideoSettings.res.ToString() != originalVideoSettings.res.ToString())
        {
            tempVideoSettings.needConfirmation = true;
        }
    }

    public void AntiAliasingDropdownChanged(int id)
    {
        // Inverse of the mapping in SelectVideoOptions: row 3 stores 8 samples, and an unknown row
        // leaves the value unchanged.
        switch (id)
        {
            case 0:
            tempVideoSettings.AntiAliasing = 0;
            break;
            case 1:
            tempVideoSettings.AntiAliasing = 2;
            break;
            case 2:
            tempVideoSettings.AntiAliasing = 4;
            break;
            case 3:
            tempVideoSettings.AntiAliasing = 8;
            break;
        }
    }

    public void VideoConfirmationButton()
    {
        // Keep button: stopping the countdown first prevents a later revert. From the main menu
        // the game then goes back through InitialLoad with persistent objects destroyed.
        if (confirmationBoxCoroutine != null)
            StopCoroutine(confirmationBoxCoroutine);

        confirmationPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        StartCoroutine(FadeBlur(0f, 2f));
        if(inMainMenu)
            FadeInCurrentMenu(4f, true, 1f, true);

        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            SceneManager.LoadScene("InitialLoad");
            DontDestroyOnLoadManager.DestroyAll();
        }
        if(inMainMenu)
            MainMenuTimeManager.Instance.ContinueChangingTime();
    }

    public void VideoConfirmationCancelButton()
    {
        if (confirmationBoxCoroutine != null)
            StopCoroutine(confirmationBoxCoroutine);

        // Reverting uses originalVideoSettings, whose needConfirmation is never set true in this
        // code, so the revert does not open the confirmation again.
        SetVideoOptions(originalVideoSettings);
        confirmationPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        StartCoroutine(FadeBlur(0f, 2f));
        FadeInCurrentMenu(4f, true, 1f, true);
        if (inMainMenu)
            MainMenuTimeManager.Instance.ContinueChangingTime();
    }

    public void FullscreenDropdownChanged(int id)
    {
        tempVideoSettings.fullscreenMode = id;
        if (tempVideoSettings.fullscreenMode != originalVideoSettings.fullscreenMode)
        {
            tempVideoSettings.needConfirmation = true;
        }
    }

    public void ShadowDropdownChanged(int id)
    {
        tempVideoSettings.shadowQuality = id;
    }

    public void SetVideoOptions(VideoSettings optionsToSet)
    {

        // Resolution and fullscreen mode are applied in one call with the stored refresh rate; the
        // other fields are cast back from the int values that GetCurrentVideoSettings and the
        // dropdown handlers store.
        Screen.SetResolution(optionsToSet.res.width, optionsToSet.res.height, (FullScreenMode)optionsToSet.fullscreenMode, optionsToSet.res.refreshRate);
        QualitySettings.antiAliasing = optionsToSet.AntiAliasing;
        QualitySettings.shadowResolution = (ShadowResolution)optionsToSet.shadowQuality;
        QualitySettings.vSyncCount = optionsToSet.vSyncCount;
        QualitySettings.masterTextureLimit = optionsToSet.textureQuality;
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering) optionsToSet.anistropicFilteringQuality;


        // When confirmation is needed, the panel appears and a countdown from 20 starts; its
        // handle goes into confirmationBoxCoroutine so the keep and cancel buttons can stop it.
        if (optionsToSet.needConfirmation)
        {
            confirmationPanel.SetActive(true);
            confirmationPanel.GetComponent<Animator>().SetTrigger("Appear");
            confirmationBoxCoroutine = StartCoroutine(confirmationBoxForVideo(20));
        }
    }

    public void SetControlOptions(ControlSettings optionsToSet)
    {
        PlayerPrefs.SetFloat("MouseSensitivity", optionsToSet.mouseSensitivity);
        PlayerPrefs.SetFloat("MouseFOV", optionsToSet.mouseFOV);
    }

    /// <summary>
    /// Each call waits one second, shows the count, then starts a new call with one less and stores
    /// it as the current handle, so StopCoroutine always targets the running step. Starting at 20,
    /// the text shows 20 down to 0 and the revert happens at the 0 step, about 21 seconds after the
    /// settings were applied.
    /// </summary>
    private IEnumerator confirmationBoxForVideo(int secondsLeft)
    {
        yield return new WaitForSeconds(1f);
        revertionText.text = "Reverting To Original Settings In " + secondsLeft;
        if (secondsLeft <= 0)
        {
            // Same revert as the cancel button, except that main menu time changes are not
            // restarted here.
            SetVideoOptions(originalVideoSettings);
            confirmationPanel.GetComponent<Animator>().SetTrigger("Dissapear");
            StartCoroutine(FadeBlur(0f, 2f));
            FadeInCurrentMenu(4f, true, 1f, true);
        }
        else
        {
            confirmationBoxCoroutine = StartCoroutine(confirmationBoxForVideo(secondsLeft - 1));
        }
    }

    public void SelectAudioOptions()
    {
        ResetOptionsPanels();
        ResetOptionsButtonBackgroundSelectedThingy();
        optionsBackgroundColours[1].color = new Color(optionsBackgroundColours[1].color.r, optionsBackgroundColours[1].color.g, optionsBackgroundColours[1].color.b, 0.08f);
        resetToDefaultButton.SetActive(false);
        currentMenu = OptionsMenus.Audio;
        audioOptionsPanel.SetActive(true);
        SetAudioOptionsStuff();
    }

    public AudioSettings getAudioSettingsStuff()
    {
        return new AudioSettings
        {
            musicVolume = PlayerPrefs.GetFloat("MusicVolume"),
            sfxVolume = PlayerPrefs.GetFloat("SFXVolume")
        };
    }

    public void SetAudioOptionsStuff()
    {
        // Read twice so that slider edits change only the temp, while the original stays for the
        // discard check.
        originalAudioSettings = getAudioSettingsStuff();
        tempAudioSettings = getAudioSettingsStuff();

        sfxVolumeSlider.value = originalAudioSettings.sfxVolume;
        musicVolumeSlider.value = originalAudioSettings.musicVolume;
    }

    public void MusicSliderValueChanged(float value)
    {
        tempAudioSettings.musicVolume = value;
    }

    public void HintsTimeSliderValueChanged(float value)
    {
        tempOtherSettings.hintsAppearTime = value;
    }

    public void SFXSliderValueChanged(float value)
    {
        tempAudioSettings.sfxVolume = value;
    }

    public void SetAudioOptions(AudioSettings options)
    {
        PlayerPrefs.SetFloat("SFXVolume", options.sfxVolume);
        PlayerPrefs.SetFloat("MusicVolume", options.musicVolume);
    }

    public ControlSettings getControlSettingsStuff()
    {
        return new ControlSettings
        {
            mouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity"),
            mouseFOV = PlayerPrefs.GetFloat("MouseFOV")
        };
    }

    public void SelectControlOptions(bool resetToDefaultJusthappened=false)
    {
        // After a reset to defaults the settings from before it are kept, as oldList is, so
        // cancelling or discarding the page can write them back.
        if (!resetToDefaultJusthappened)
            originalControlSettings = getControlSettingsStuff();
        // temp is always reread, so after ResetToDefaultOptions the sliders show the defaults just
        // written while originalControlSettings still holds the earlier values.
        tempControlSettings = getControlSettingsStuff();

        mouseSensitivitySlider.value = tempControlSettings.mouseSensitivity;
        mouseFOVSlider.value = tempControlSettings.mouseFOV;

        ResetOptionsPanels();
        controlsPanel.SetActive(true);
        ResetOptionsButtonBackgroundSelectedThingy();
        optionsBackgroundColours[2].color = new Color(optionsBackgroundColours[2].color.r, optionsBackgroundColours[2].color.g, optionsBackgroundColours[2].color.b, 0.08f);
        resetToDefaultButton.SetActive(true);
        currentMenu = OptionsMenus.Controls;
        RegisterControls(resetToDefaultJusthappened);
    }

    /// <summary>
    /// Raised by ConfirmOptions after the controls page saves the mouse settings, so listeners can
    /// reread them from PlayerPrefs; it carries no arguments.
    /// </summary>
    public event MouseSensitivityUpdatedAction MouseSensitivityUpdated;

    private void RegisterControls(bool resetToDefaultJusthappened)
    {
        // The list is rebuilt from scratch on each visit: earlier rows and headings are removed by
        // name and the first heading is added back.
        Util.DeleteChildGameObject(KeybindListParent, "KeybindInfoPanel");
        Util.DeleteChildGameObject(KeybindListParent, "KeybindHeading");
        Instantiate(Util.getUIPrefab("FirstKeybindHeading"), KeybindListParent.transform);

        KeybindInfoList list = InputManager.Instance.runtimeKeyBindInfoList;

        if (!resetToDefaultJusthappened)
        {
            // A new snapshot is started only on a normal visit; after a reset oldList keeps the
            // bindings from before the reset.
            oldList = new KeybindInfoList();

        }

        List<KeybindInfo> tempList = new List<KeybindInfo>();
        foreach (KeybindInfo keyInfo in list.keybindings)
        {
            GameObject Panel = Instantiate(Util.getUIPrefab("KeybindInfoPanel"), KeybindListParent.transform);

            TextMeshProUGUI keybindNameText = null;
            TextMeshProUGUI keybindPrimaryKeyText = null;
            TextMeshProUGUI keybindSecondaryKeyText = null;
            Button editPrimaryKeyButton = null;
            Button editSecondaryKeyButton = null;
            Button resettoDefaultButton = null;

            // Copies each binding field by field into a new KeybindInfo, so the snapshot holds
            // separate objects; ResetToDefaultOptions later changes the runtime entries in place
            // without touching these copies.
            KeybindInfo newInfo = new KeybindInfo();
            newInfo.keyAltCurrent = keyInfo.keyAltCurrent;
            newInfo.keyAltDefault = keyInfo.keyAltDefault;
            newInfo.keyMainCurrent = keyInfo.keyMainCurrent;
            newInfo.keyMainDefault = keyInfo.keyMainDefault;
            newInfo.XMLName = keyInfo.XMLName;

            tempList.Add(newInfo);

            // Child controls are found by exact name among the panel's direct children; renaming
            // one in the prefab leaves its variable null.
            foreach (Transform child in Panel.transform)
            {
                if (child.name == "KeybindNameText")
                {
                    keybindNameText = child.GetComponent<TextMeshProUGUI>();
                }
                else if (child.name == "KeybindKeyText")
                {
                    keybindPrimaryKeyText = child.GetComponent<TextMeshProUGUI>();
                }
                else if (child.name == "EditPrimaryKeyButton")
                {
                    editPrimaryKeyButton = child.GetComponent<Button>();
                }
                else if (child.name == "KeybindAlternateKeyText")
                {
                    keybindSecondaryKeyText = child.GetComponent<TextMeshProUGUI>();
                }
                else if (child.name == "EditAlternativeKeyButton")
                {
                    editSecondaryKeyButton = child.GetComponent<Button>();
                }
                else if (child.name == "ResetToDefaultButton")
                {
                    resettoDefaultButton = child.GetComponent<Button>();
                }
            }

            // A missing control logs an error and returns at once, leaving later bindings without
            // a row.
            if (keybindNameText == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            if (keybindPrimaryKeyText == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            if (editPrimaryKeyButton == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            if (keybindSecondaryKeyText == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            if (editSecondaryKeyButton == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            if (resettoDefaultButton == null)
            {
                Debug.LogError("ERROR NULL");
                return;
            }
            keybindNameText.text = keyInfo.XMLName;
            keybindPrimaryKeyText.text = Util.KeycodeToString(keyInfo.keyMainCurrent);
            keybindSecondaryKeyText.text = Util.KeycodeToString(keyInfo.keyAltCurrent);
            // Each delegate captures this iteration's keyInfo, button and text, so every row's
            // buttons act on their own binding; the final bool picks the alternate key.
            editPrimaryKeyButton.onClick.AddListener(delegate ()
            {
                InputManager.Instance.InitiateWaitForKeyPress(keyInfo.XMLName, editPrimaryKeyButton, keybindPrimaryKeyText, false);
            });
            editSecondaryKeyButton.onClick.AddListener(delegate ()
            {
                InputManager.Instance.InitiateWaitForKeyPress(keyInfo.XMLName, editSecondaryKeyButton, keybindSecondaryKeyText, true);
            });
            // The row's reset button gets two listeners, restoring the main key and then the
            // alternate key to their defaults.
            resettoDefaultButton.onClick.AddListener(delegate ()
            {
                InputManager.Instance.ResetKeyToDefault(keyInfo.XMLName, keyInfo.keyMainDefault, keybindPrimaryKeyText, false);
            });
            resettoDefaultButton.onClick.AddListener(delegate ()
            {
                InputManager.Instance.ResetKeyToDefault(keyInfo.XMLName, keyInfo.keyAltDefault, keybindSecondaryKeyText, true);
            });
        }

        if (!resetToDefaultJusthappened)
        {
            oldList.keybindings = tempList;
        }
        

    }



    public void SelectOtherOptions()
    {
        ResetOptionsPanels();
        ResetOptionsButtonBackgroundSelectedThingy();
        otherOptionsPanel.SetActive(true);
        optionsBackgroundColours[3].color = new Color(optionsBackgroundColours[3].color.r, optionsBackgroundColours[3].color.g, optionsBackgroundColours[3].color.b, 0.08f);
        resetToDefaultButton.SetActive(false);
        currentMenu = OptionsMenus.Other;
        SetupOtherOptions();
    }

    public void IntroAnimationDropdownChanged(int id)
    {
       tempOtherSettings.introAnimationSetting = id;
    }
    

    public OtherSettings getOtherSettingsStuff()
    {
        return new OtherSettings
        {
            introAnimationSetting = PlayerPrefs.GetInt("IntroAnimationSetting"),
            hintsEnabled = PlayerPrefs.GetInt("HintsEnabled"),
            hintsAppearTime = PlayerPrefs.GetFloat("HintsAppearTime")
        };

        
    }

    private void SetupOtherOptions()
    {
        originalOtherSettings = getOtherSettingsStuff();
        tempOtherSettings = getOtherSettingsStuff();

        bool hintsEnabled = false;

        // PlayerPrefs stores the toggle as 1 or 0; only 1 counts as on.
        if(originalOtherSettings.hintsEnabled == 1)
        {
            hintsEnabled = true;
        }
        hintsToggle.isOn = hintsEnabled;
        // The stored setting is used as the row directly, so the rows must follow the 0, 1, 2
        // meanings read in SetupStuff.
        introAnimationDropdown.value = originalOtherSettings.introAnimationSetting;
        hintsTimeSlider.value = originalOtherSettings.hintsAppearTime;
    }
    public void hintsToggleChanged(bool value)
    {
        int newValue = 0;
        if(value == true)
        {
            newValue = 1;
        }
        else
        {
            newValue = 0;
        }
        tempOtherSettings.hintsEnabled = newValue;
    }

    public void mouseFOVSliderChanged()
    {
        // Reads the slider itself rather than an argument; nothing is saved until ConfirmOptions.
        tempControlSettings.mouseFOV = mouseFOVSlider.value;
    }

    public void mouseSensitivitySliderChanged()
    {
        tempControlSettings.mouseSensitivity = mouseSensitivitySlider.value;
    }

    public void CancelOptions()
    {
        // Leaves every temp copy unapplied; the video, audio and other pages need no undo because
        // their edits only lived in temp.
        StartCoroutine(FadeBlur(0f, 2f));
        FadeInCurrentMenu(4f, true, 1f, true);

        optionsPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        if (inMainMenu)
            MainMenuTimeManager.Instance.ContinueChangingTime();

        if(currentMenu == OptionsMenus.Controls)
        {
            // Cancelling from the controls page puts the snapshot back as the runtime list, which
            // undoes rebinds made on this visit, and the mouse settings from before a reset.
            InputManager.Instance.runtimeKeyBindInfoList = oldList;
            SetControlOptions(originalControlSettings);
        }
    }

    private void SetOtherOptions(OtherSettings settings)
    {
        PlayerPrefs.SetInt("IntroAnimationSetting", settings.introAnimationSetting);
        PlayerPrefs.SetInt("HintsEnabled", settings.hintsEnabled);
        PlayerPrefs.SetFloat("HintsAppearTime", settings.hintsAppearTime);   
    }

    public void DeleteKeybindingFile()
    {
        keybindingDeleteFileText.text = "Deleting File...";
        // Deletes the saved bindings file if present; the restart follows only from the main menu,
        // where all persistent objects are destroyed and InitialLoad is loaded.
        if (File.Exists(Application.persistentDataPath + "/Key_Bindings.xml"))
        {
            File.Delete(Application.persistentDataPath + "/Key_Bindings.xml");
        }
        keybindingDeleteFileText.text = "Deleted File";
        keybindingDeleteFileText.text = "Restarting Game...";
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            DontDestroyOnLoadManager.DestroyAll();
            SceneManager.LoadScene("InitialLoad");
        }
    }

    public void ConfirmOptions()
    {
        optionsPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        // Video confirmation waits for the countdown or a button press before the menu returns, so
        // the time, blur and fade steps run here only when no confirmation is needed; otherwise
        // the confirmation buttons or the countdown run them.
        if (currentMenu == OptionsMenus.Video)
        {
            SetVideoOptions(tempVideoSettings);
            if (!tempVideoSettings.needConfirmation)
            {
                if (inMainMenu)
                    MainMenuTimeManager.Instance.ContinueChangingTime();
                StartCoroutine(FadeBlur(0f, 2f));
                FadeInCurrentMenu(4f, true, 1f, true);
            }
            
        }
        else if (currentMenu == OptionsMenus.Other)
        {
            if (inMainMenu)
                MainMenuTimeManager.Instance.ContinueChangingTime();
            SetOtherOptions(tempOtherSettings);

            StartCoroutine(FadeBlur(0f, 2f));
            FadeInCurrentMenu(4f, true, 1f, true);
        }
        else if (currentMenu == OptionsMenus.Controls)
        {
            if (inMainMenu)
                MainMenuTimeManager.Instance.ContinueChangingTime();
            SetControlOptions(tempControlSettings);
            StartCoroutine(FadeBlur(0f, 2f));
            FadeInCurrentMenu(4f, true, 1f, true);
            // Raised after the new values are in PlayerPrefs; the null check skips it when no
            // listener is registered.
            if (MouseSensitivityUpdated != null)
            {
                MouseSensitivityUpdated();
            }
        }
        else if (currentMenu == OptionsMenus.Audio)
        {
            if (inMainMenu)
                MainMenuTimeManager.Instance.ContinueChangingTime();
            SetAudioOptions(tempAudioSettings);
            StartCoroutine(FadeBlur(0f, 2f));
            FadeInCurrentMenu(4f, true, 1f, true);
        }
        else
        {
            if (inMainMenu)
                MainMenuTimeManager.Instance.ContinueChangingTime();
            StartCoroutine(FadeBlur(0f, 2f));
            FadeInCurrentMenu(4f, true, 1f, true);
        }
    }

    public void ResetToDefaultOptions()
    {
        // Defaults match SetupPlayerPrefs: FOV 60 and sensitivity 5. They go straight to
        // PlayerPrefs and every runtime binding is set back in place; SelectControlOptions(true)
        // then redraws the page while keeping originalControlSettings and oldList, so cancelling
        // can still restore the earlier values.
        tempControlSettings.mouseFOV = 60f;
        tempControlSettings.mouseSensitivity = 5f;
        SetControlOptions(tempControlSettings);
        foreach (KeybindInfo keyInfo in InputManager.Instance.runtimeKeyBindInfoList.keybindings)
        {
            keyInfo.keyAltCurrent = keyInfo.keyAltDefault;
            keyInfo.keyMainCurrent = keyInfo.keyMainDefault;
        }
        SelectControlOptions(true);
    }

    public void CampaignButtonPressed()
    {
        // The camera moves from where it is now to 10 units below the static camera's position.
        // With the animated camera, its Animator is turned off and its rotation copied first, so
        // the animation no longer drives the transform.
        Camera cam = getCurrentCamera();
        Debug.Log("Cam" + cam.name);
        Vector3 endPos;
        endPos = staticCamera.transform.position;
        endPos.y -= 10;
        if (usingAnimatedCamera)
        {
            cam.GetComponent<Animator>().enabled = false;
            cam.transform.rotation = staticCamera.transform.rotation;
        }

        if(inMainMenu)
            MainMenuTimeManager.Instance.StopChangingTime();

        // The menu fades at speed 2 and level select slides in after two seconds, while the
        // three-second camera move is still running.
        StartCoroutine(moveCameraPosition(cam.transform.position, endPos, cam, 3f));
        FadeOutCurrentMenu(true, 2f, 2f);
        StartCoroutine(slideInLevelSelectPanel());
        if (InventoryModelHolder.Instance != null)
        {
            InventoryModelHolder.Instance.UpdateVisualsForInventory();
        }
        

    }
    private IEnumerator slideInLevelSelectPanel()
    {
        yield return new WaitForSeconds(2f);
        LevelSelectPanel.GetComponent<Animator>().SetTrigger("Appear");
        LevelSelectPanel.SetActive(true);
    }

    public Camera getCurrentCamera()
    {
        Camera currentCamera = null;
        if (usingAnimatedCamera)
        {
            currentCamera = animatedCamera;
        }
        else
        {
            currentCamera = staticCamera;
        }
        return currentCamera;
    }

    public void CloseLevelSelectMenuButtonPressed()
    {
        
        LevelSelectPanel.GetComponent<Animator>().SetTrigger("Dissapear");
        Camera cam = null;
        if(usingAnimatedCamera)
        {
            cam = animatedCamera;
        }
        else
        {
            cam = staticCamera;
        }

        // Returns by going 10 units up from the camera's current position rather than to a stored
        // point: after a finished descent from a static camera at y 5, the camera sits at -5 and
        // comes back to 5.
        Vector3 endPos;
        endPos = cam.transform.position;
        endPos.y += 10;

        if(inMainMenu)
        MainMenuTimeManager.Instance.ContinueChangingTime();
        StartCoroutine(moveCameraPosition(cam.transform.position, endPos, cam, 3f)); 
        FadeInCurrentMenu(2f, true, 1f, true);
    }

    private IEnumerator moveCameraPosition(Vector3 startPos, Vector3 endPos, Camera cam, float timeToMove)
    {
        // t is raised before each Lerp, so the last frame reaches t of 1 or more and Vector3.Lerp
        // clamps to endPos. With timeToMove 3 at 60 frames a second the move takes about 180
        // frames. A destroyed camera is skipped, but the loop still runs to its end.
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / timeToMove;
            if (cam != null)
            {
                cam.transform.position = Vector3.Lerp(startPos, endPos, t);
            }
            yield return null;
        }
    }

    public void OptionsButtonPressed()
    {

        if(inMainMenu)
            MainMenuTimeManager.Instance.StopChangingTime();

        // Blur rises to size 8 over two seconds, and the options menu always opens on the Video
        // page.
        StartCoroutine(FadeBlur(8f, 2f));
        optionsPanel.SetActive(true);
        FadeOutCurrentMenu(false, 1f, 1f);
        optionsPanel.GetComponent<Animator>().SetTrigger("Appear");
        SelectVideoOptions();
    }

    public void ConfirmQuitPressed()
    {
        if (inMainMenu)
            MainMenuTimeManager.Instance.StopChangingTime();

        quitPanel.SetActive(false);
        Application.Quit();
    }

    public void CancelQuitPressed()
    {
        if (inMainMenu)
            MainMenuTimeManager.Instance.ContinueChangingTime();

        quitPanel.SetActive(false);
        // The quit prompt hid buttonsPanel; FadeInCurrentMenu turns it back on and sets speed 8
        // without forcing FadeIn.
        FadeInCurrentMenu(8f, false, 1f, true);
        StartCoroutine(FadeBlur(0f, 2f));
    }

    public void CreditsButtonPressed()
    {
        if (inMainMenu)
            MainMenuTimeManager.Instance.StopChangingTime();

        StartCoroutine(FadeBlur(8f, 2f));
        FadeOutCurrentMenu(true, 1f, 1f);
        CreditsScroll.Instance.StartCredits();
    }

    public void QuitButtonPressed()
    {
        quitPanel.SetActive(true);
        buttonsPanel.SetActive(false);
        StartCoroutine(FadeBlur(8f, 2f));
    }

    /// <summary>
    /// The FadeOut bool and Speed float drive every button animator. titleAsWell is checked only in
    /// the main menu, and the hide trigger is set only while the title animator reports exists.
    /// </summary>
    private void FadeOutCurrentMenu(bool titleAsWell = true, float speedMultiplier = 1f, float titleSpeedMultiplier = 1f)
    {
        if (inMainMenu)
        {
            foreach (Animator animator in buttonsPanelAnimators)
            {
                animator.SetBool("FadeOut", true);
                animator.SetFloat("Speed", speedMultiplier);
            }
            if (titleAsWell && titleAnimator.GetBool("exists"))
            {
                titleAnimator.SetFloat("Speed", titleSpeedMultiplier);
                titleAnimator.SetTrigger("hide");
            }
        }
        else
        {
            foreach (Animator animator in escapeButtonPanelAnimators)
            {
                animator.SetBool("FadeOut", true);
                animator.SetFloat("Speed", speedMultiplier);
            }
            if (titleAnimator.GetBool("exists"))
            {
                titleAnimator.SetFloat("Speed", titleSpeedMultiplier);
                titleAnimator.SetTrigger("hide");
            }
        }
    }

    private void FadeOutTitle()
    {
        if (titleAnimator.GetBool("exists"))
        {
            titleAnimator.SetTrigger("hide");
        }
    }

    /// <summary>
    /// Turns the right panel on before fading, since QuitButtonPressed and scene setup can switch
    /// it off. Without forceFadeIn only Speed changes; the title's appear trigger is set only when
    /// doTitle is true and exists is false.
    /// </summary>
    public void FadeInCurrentMenu(float speedMultiplier = 1f, bool forceFadeIn = false, float titleSpeedMultiplier = 1f, bool doTitle = true)
    {
        if (!inMainMenu)
        {
            escapeMenuPanel.SetActive(true);
            foreach (Animator animator in escapeButtonPanelAnimators)
            {
                if (forceFadeIn)
                {
                    animator.SetBool("FadeIn", true);
                }
                animator.SetFloat("Speed", speedMultiplier);
            }
            if (doTitle && !titleAnimator.GetBool("exists"))
            {
                titleAnimator.SetFloat("Speed", titleSpeedMultiplier);
                titleAnimator.SetTrigger("appear");
            }
        }
        else
        {

            buttonsPanel.SetActive(true);
            foreach (Animator animator in buttonsPanelAnimators)
            {
                if (forceFadeIn)
                {
                    animator.SetBool("FadeIn", true);
                }
                animator.SetFloat("Speed", speedMultiplier);
            }
            if (doTitle && !titleAnimator.GetBool("exists"))
            {
                titleAnimator.SetFloat("Speed", titleSpeedMultiplier);
                titleAnimator.SetTrigger("appear");
            }
        }
    }

    public void FadeInTitleFast(float speedMutliplier = 1f)
    {
        if (!titleAnimator.GetBool("exists"))
        {
            titleAnimator.SetFloat("Speed", speedMutliplier);
            titleAnimator.SetTrigger("appear");
        }
    }

    /// <summary>
    /// Waits the intro length, then enables the held-back objects; SetupStuff passes only _Time, so
    /// speedUp stays false and no fade starts here.
    /// </summary>
    private IEnumerator waitALil(float _Time, bool speedUp = false, float speedMultiplier = 2f)
    {
        yield return new WaitForSeconds(_Time);

        foreach (GameObject go in thingsToEnable)
        {
            go.SetActive(true);
        }

        if (speedUp)
            FadeInCurrentMenu(speedMultiplier, false, 1f, true);

        if(inMainMenu)
        MainMenuTimeManager.Instance.ContinueChangingTime();
    }
    
    /// <summary>
    /// Seconds the intro plays before waitALil enables thingsToEnable and restarts time changes.
    /// </summary>
    public float _Time = 7f;

    private static MainMenuManagerUI instance;

    /// <summary>
    /// Page now shown in the options menu; it picks which temp and original pair
    /// doWeShowConfirmChangesPanel compares and what Confirm and Cancel apply.
    /// </summary>
    private OptionsMenus currentMenu;

    /// <summary>
    /// Page that the discard prompt switches to if the player accepts.
    /// </summary>
    private OptionsMenus menuToGoTo;

    public Animator titleAnimator;

    private Camera staticCamera;

    private Camera animatedCamera;

    /// <summary>
    /// Which camera CampaignButtonPressed and CloseLevelSelectMenuButtonPressed move; set each time
    /// the main menu is laid out.
    /// </summary>
    public bool usingAnimatedCamera = true;

    /// <summary>
    /// Objects hidden while the intro plays and shown after it, or at once when it is skipped.
    /// </summary>
    public List<GameObject> thingsToEnable;

    /// <summary>
    /// Objects shown only while the intro plays.
    /// </summary>
    public List<GameObject> introAnimationRequirements;

    public GameObject quitPanel;

    public GameObject buttonsPanel;

    public GameObject optionsPanel;

    public GameObject LevelSelectPanel;

    public Text pickupVoxelText;

    public List<Animator> buttonsPanelAnimators;

    public List<Animator> escapeButtonPanelAnimators;
    
    public Material blurMat;

    public GameObject blurGO;

    public GameObject resetToDefaultButton;

    /// <summary>
    /// Tab backgrounds in OptionsMenus order: 0 Video, 1 Audio, 2 Controls, 3 Other.
    /// </summary>
    public Image[] optionsBackgroundColours;

    public GameObject levelCompletePanel;

    public GameObject controlsPanel;

    public GameObject videoPanel;

    public TMP_Dropdown resolutionDropdown;

    public TMP_Dropdown antiAliasingDropdown;

    public TMP_Dropdown fullscreenDropdown;

    public TMP_Dropdown shadowDropdown;

    public TMP_Dropdown vsyncDropdown;

    public TMP_Dropdown textureDropdown;

    public TMP_Dropdown anistropicDropdown;

    public Toggle hintsToggle;

    public TMP_Dropdown introAnimationDropdown;

    public Slider mouseFOVSlider;

    public Slider mouseSensitivitySlider;

    public Slider musicVolumeSlider;

    public Slider sfxVolumeSlider;
    public Slider hintsTimeSlider;

    public Text errorMessageText;

    public GameObject creditsGO;

    public GameObject LevelSelectVisuals;

    public GameObject nextLevelButton;

    /// <summary>
    /// Each page has a temp copy edited by its controls and an original read when the page opened;
    /// comparing the two drives the discard prompt, and the original is what cancelling or the
    /// countdown restores.
    /// </summary>
    private VideoSettings tempVideoSettings;
    private VideoSettings originalVideoSettings;
    private OtherSettings tempOtherSettings;
    private OtherSettings originalOtherSettings;
    private AudioSettings tempAudioSettings;
    private AudioSettings originalAudioSettings;
    private ControlSettings tempControlSettings;
    private ControlSettings originalControlSettings;

    public GameObject timechangingPanel;

    public TextMeshProUGUI timeChangingText;

    public GameObject optionsChangesMadePanel;

    public GameObject audioOptionsPanel;

    public GameObject otherOptionsPanel;

    public GameObject confirmationPanel;

    public TextMeshProUGUI revertionText;

    public GameObject KeybindListParent;

    public GameObject escapeMenuPanel;

    /// <summary>
    /// Snapshot of the key bindings taken on a normal controls visit; cancelling or discarding the
    /// page puts it back as the runtime list.
    /// </summary>
    public KeybindInfoList oldList;
    public TextMeshProUGUI keybindingDeleteFileText;

    /// <summary>
    /// Set by LevelChanged on each scene load; most methods branch on it to pick main menu or
    /// in-level panels.
    /// </summary>
    public bool inMainMenu = false;

    [HideInInspector]
    public bool escapeMenuActive = false;

    /// <summary>
    /// Held true for one second during pause menu fades so Update ignores the pause key.
    /// </summary>
    private bool fadingInEscapeMenu = false;

    private bool fadingOutEscapeMenu = false;
    /// <summary>
    /// Handle of the newest countdown step; confirmationBoxForVideo replaces it every second.
    /// </summary>
    private Coroutine confirmationBoxCoroutine;
    public static MainMenuManagerUI Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Filled in dropdown order by SelectVideoOptions and indexed by ResolutionDropdownChanged.
    /// </summary>
    private List<Resolution> possibleResolutions = new List<Resolution>();

    public enum OptionsMenus
    {
        Video,

        Audio,

        Controls,

        Other
    }

    public delegate void MouseSensitivityUpdatedAction();
}
