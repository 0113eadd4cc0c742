/*
 * Builds every scene and prefab of the game in code and hands the builders to EngineHost by scene
 * name or by path under Resources. Small helpers make the parts that recur: named objects placed
 * under a parent, box colliders, coloured models and voxel blocks of each kind. Each builder sets
 * the fields the scripts read directly, and it also wires UI listeners to MainMenuManagerUI
 * methods. GameHost can then reach all of these by name. Both levels share one layout, and
 * SlotMover moves the level select voxels between five slot positions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes and the prefabs under Resources in code, as Unity would load them from
/// the project's assets, with every field the scripts read set. Art is left out: models, meshes and
/// sprites are blank objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Brown colours block models and land tops, Green colours plants and grass tops, and DeadBrown
    /// is given to land and dirt as deadColor.
    /// </summary>
    static readonly Color Brown = new Color(0.45f, 0.3f, 0.15f);
    static readonly Color Green = new Color(0.3f, 0.7f, 0.2f);
    static readonly Color DeadBrown = new Color(0.35f, 0.3f, 0.2f);

    public static void Register()
    {
        EngineHost.RegisterScene("InitialLoad", BuildInitialLoad);
        EngineHost.RegisterScene("MainMenu", BuildMainMenu);
        // Both levels share one layout and differ only in ID, starting period and pickup
        // animation.
        EngineHost.RegisterScene("Level1", () => BuildLevel("1", TimePeriods.Period1, AnimateType.Bob));
        EngineHost.RegisterScene("Level2", () => BuildLevel("2", TimePeriods.Period2, AnimateType.Spin));
        EngineHost.RegisterScene("Benchmark03", () => Make("Benchmark").AddComponent<TMPro.Examples.Benchmark03>());

        // Paths are relative to Resources. The names of the icon and particle prefabs match the
        // names that items and TileParticle refer to.
        Prefab("Other/Player", BuildPlayer);
        Prefab("Other/InventoryController", BuildInventoryController);
        Prefab("Other/NotificationCanvas", BuildNotificationCanvas);
        Prefab("Other/TimeManager", () => Make<TimeManager>("TimeManager").gameObject);
        Prefab("Other/DebugCanvas", BuildDebugCanvas);
        Prefab("Other/GameStartChecker", BuildGameStartChecker);
        Prefab("Other/AudioManager", BuildAudioManager);
        Prefab("Other/KeybindController", BuildKeybindController);
        Prefab("Other/ItemRenderer", BuildItemRenderer);
        Prefab("UI/SpawnCanvas", () => Fading("SpawnCanvas", 5f));
        Prefab("UI/MainMenuCanvasFadeIn", () => Fading("MainMenuCanvasFadeIn", 3f));
        Prefab("UI/LevelSelectVoxel", BuildLevelSelectVoxel);
        Prefab("UI/FirstKeybindHeading", () => Make("FirstKeybindHeading"));
        Prefab("UI/KeybindInfoPanel", BuildKeybindInfoPanel);
        // Only SeedOne is built without a VoxelDieEffect.
        Prefab("Voxels/SeedOne", () => Plant<Seed1VoxelBlock>(VoxelBlockType.SeedOne, false).gameObject);
        Prefab("Voxels/HedgeOne", () => Plant<OneStepVoxelGrowScript>(VoxelBlockType.HedgeOne, true).gameObject);
        Prefab("Voxels/Grass", () => Plant<MultiStepGrowVoxelScript>(VoxelBlockType.Grass, true).gameObject);
        Prefab("Voxels/MushroomOne", BuildMushroom);
        // Each loop pass has its own icon variable, so each lambda builds the object for its own
        // name.
        foreach (string icon in new[] { "SeedOneItemPivot", "HedgeOneItemPivot", "MushroomOneItemPivot" })
            Prefab("InventoryModelIcons/" + icon, () => Make(icon));
        Prefab("Particles/BigBrownParticle", () => Fading("BigBrownParticle", 2f));
    }

    static void Prefab(string path, System.Func<GameObject> build)
    {
        EngineHost.RegisterPrefab(path, build);
    }

    /// <summary>
    /// Parenting keeps local coordinates, so x, y and z are relative to the parent, and are world
    /// coordinates when there is none. For example, a Head made at 1.6 sits 1.6 above the player.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Returns the new component, not its GameObject.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// May be called more than once on one object; Falling adds a second, trigger box this way.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Painted(string name, GameObject parent, Color color, float y = 0)
    {
        GameObject go = Make(name, parent, 0, y, 0);
        // Each call makes its own material, so colours never share one material between objects.
        Material material = new Material();
        material.SetColor("_Color", color);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    static GameObject Fading(string name, float seconds)
    {
        GameObject go = Make(name);
        // The object carries an AutoKill set to the given number of seconds.
        go.AddComponent<AutoKill>().timeUntilDestruction = seconds;
        return go;
    }

    // ---- Level scenes ----

    static void BuildLevel(string id, TimePeriods startPeriod, AnimateType pickupAnimation)
    {
        // The level is a 5 by 5 floor (x from -2 to 2, z from -1 to 3) at height 0. The spawn
        // point is one unit above the centre block.
        LevelSpawner spawner = Make<LevelSpawner>("LevelSpawner");
        spawner.LevelID = id;
        spawner.periodToStartIn = startPeriod;
        Make("Spawnpoint", null, 0, 1, 0).tag = "Spawnpoint";

        for (int x = -2; x <= 2; x++)
        {
            for (int z = -1; z <= 3; z++)
            {
                // && binds tighter than ||, so the holes are x -1..1 on row z 1 and x 0 on row z
                // 3. The four special blocks below fill exactly those holes, leaving 21 floor
                // blocks.
                if (z == 1 && x >= -1 && x <= 1 || z == 3 && x == 0)
                    continue;
                Block("Floor", x, 0, z, VoxelBlockType.Grass);
            }
        }

        FertileLand(Block("FertileLand", 0, 0, 1, VoxelBlockType.FertileLand));
        FertileLandVoxelBlock seeded = FertileLand(Block("SeededLand", 1, 0, 1, VoxelBlockType.FertileLand));
        // This land starts with a SeedOne and is also set to fall.
        seeded.startOffWithSeed = true;
        seeded.seedToStartOffWith = VoxelBlockType.SeedOne;
        seeded.falls = true;
        // This dirt grows HedgeOne foliage.
        Dirt(Block("DirtBlock", -1, 0, 1, VoxelBlockType.Dirt), VoxelBlockType.HedgeOne);

        VoxelBlock falling = Falling("FallingBlock", 0, 3);
        falling.forceFall = true;
        // The block at the far row's hole is forced to fall in Period3. PlainFallingBlock sits
        // outside the floor at x -3.
        falling.periodToForceFall = TimePeriods.Period3;
        Falling("PlainFallingBlock", -3, 0);

        // The goal is a 1-unit trigger one unit above the corner block (2, 3), and the Signpost
        // below is placed at the same spot.
        GameObject goal = Make("Goal", null, 2, 1, 3);
        Box(goal, Vector3.zero, Vector3.one, true);
        goal.AddComponent<LevelFinishTrigger>();
        GameObject outOfBounds = Make("OutOfBounds", null, 0, -10, 0);
        // A 100 by 100 trigger slab ten units below the floor.
        Box(outOfBounds, Vector3.zero, new Vector3(100, 1, 100), true);
        outOfBounds.AddComponent<OutOfBoundsTrigger>();

        GameObject rotaty = Make("RotatyController");
        rotaty.AddComponent<RotatyController>().animationToUseForItems = pickupAnimation;
        // The pickup is a child of the RotatyController, so it sits 2 up and 1.5 forward from its
        // origin.
        GameObject pickup = Make("SeedPickup", rotaty, 0, 2f, 1.5f);
        pickup.tag = "ItemPickup";
        Box(pickup, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
        // Gives two seeds that plant SeedOne, using the SeedOneItemPivot icon prefab.
        pickup.AddComponent<ItemPickup>().itemToGive = Seeds("Conifer Tree", "SeedOneItemPivot", VoxelBlockType.SeedOne, 2);
        pickup.AddComponent<RotatyScript>();

        GameObject hint = Make("HintTrigger", null, 0, 1, 0);
        // A 1 by 2 by 1 trigger at the spawn point.
        Box(hint, Vector3.zero, new Vector3(1, 2, 1), true);
        hint.AddComponent<NotificationTrigger>().TextToNotifiy = "Press |<Time Forward>| to travel forwards in time";

        Make<StartTheThings>("StartTheThings").thingsToEnable = new List<GameObject> { Make("Signpost", null, 2, 1, 3) };
        TileParticle particles = Make<TileParticle>("TileParticle");
        // One spawn point half a unit up, and the single particle name matches the
        // Particles/BigBrownParticle prefab.
        particles.particleSpawnPositions = new[] { Make("ParticlePoint", particles.gameObject, 0, 0.5f, 0).transform };
        particles.particleNames = new[] { "BigBrownParticle" };
    }

    static VoxelBlock Block(string name, float x, float y, float z, VoxelBlockType type)
    {
        GameObject go = Make(name, null, x, y, z);
        // A solid unit cube centred on the block. Subclass components are added later to the same
        // object by FertileLand or Dirt.
        Box(go, Vector3.zero, Vector3.one, false);
        VoxelBlock block = go.AddComponent<VoxelBlock>();
        block.BlockType = type;
        block.model = Painted("Model", go, Brown).transform;
        return block;
    }

    // A block that falls when the player steps onto its top.
    static VoxelBlock Falling(string name, float x, float z)
    {
        VoxelBlock block = Block(name, x, 0, z, VoxelBlockType.Grass);
        block.canFall = true;
        // GetComponent runs before the second box is added, so this field always holds the solid
        // cube.
        block.boxColliderToEnableAndDisable = block.GetComponent<BoxCollider>();
        // A thin trigger 0.9 by 0.2 by 0.9 centred 0.6 up, so it spans heights 0.5 to 0.7, just
        // over the block's top face at 0.5.
        Box(block.gameObject, new Vector3(0, 0.6f, 0), new Vector3(0.9f, 0.2f, 0.9f), true);
        return block;
    }

    static FertileLandVoxelBlock FertileLand(VoxelBlock block)
    {
        FertileLandVoxelBlock land = block.gameObject.AddComponent<FertileLandVoxelBlock>();
        // The seed point and both tops sit on the top face, half a unit up.
        land.seedSpawnPoint = Make("SeedSpawnPoint", block.gameObject, 0, 0.5f, 0).transform;
        land.PlantedTop = Painted("PlantedTop", block.gameObject, Brown, 0.5f);
        land.RegularTopUnPlanted = Painted("UnplantedTop", block.gameObject, Brown, 0.5f);
        land.deadColor = DeadBrown;
        return land;
    }

    static DirtVoxelBlock Dirt(VoxelBlock block, VoxelBlockType foliage)
    {
        GameObject go = block.gameObject;
        DirtVoxelBlock dirt = go.AddComponent<DirtVoxelBlock>();
        dirt.getsFoliage = true;
        dirt.foliageToGet = foliage;
        GameObject spawnPoint = Make("FoliageSpawnPoint", go, 0, 0.5f, 0);
        // The foliage spawn point is tagged FoliageSpawn and sits on the top face.
        spawnPoint.tag = "FoliageSpawn";
        dirt.foliageSpawnPoint = spawnPoint.transform;
        dirt.deadColor = DeadBrown;
        // The grass model has an Animator and a green top at height 0.5.
        GameObject model = Make("UpdatedGrassTileModel", go);
        model.AddComponent<Animator>();
        Painted("Grass_Top", model, Green, 0.5f);
        return dirt;
    }

    static InventoryItem Seeds(string name, string icon, VoxelBlockType block, int amount)
    {
        InventoryItem item = new InventoryItem();
        item.ItemName = name;
        item.ItemIconName = icon;
        item.amount = amount;
        item.isSeed = true;
        item.seedBlock = block;
        return item;
    }

    static T Plant<T>(VoxelBlockType type, bool dies) where T : Component
    {
        // Named after the enum value, for example "SeedOne".
        GameObject go = Make(type.ToString());
        // The box is 0.8 by 1 by 0.8 from the ground up to one unit. It is a trigger only for
        // MushroomOne and solid for the other plants.
        Box(go, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1f, 0.8f), type == VoxelBlockType.MushroomOne);
        VoxelBlock block = go.AddComponent<VoxelBlock>();
        block.BlockType = type;
        block.rotateToRandom90Degree = false;
        block.ManMade = false;
        block.model = Painted("Model", go, Green).transform;
        go.AddComponent<Animator>();
        if (dies)
            go.AddComponent<VoxelDieEffect>();
        // T is added last, after the VoxelBlock, the Animator and any VoxelDieEffect, and it is
        // what the method returns.
        return go.AddComponent<T>();
    }

    static GameObject BuildMushroom()
    {
        GameObject go = Plant<MushroomOneVoxelBlock>(VoxelBlockType.MushroomOne, true).gameObject;
        go.AddComponent<SpecialPlantAudioScript>();
        return go;
    }

    // ---- Prefabs of the level ----

    static GameObject BuildPlayer()
    {
        GameObject player = Make("Player");
        player.tag = "Player";
        // A solid body box centred at 0.9 spans the feet at 0 up to 1.8. A small trigger box is
        // centred on the origin around the feet.
        Box(player, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), false);
        Box(player, Vector3.zero, new Vector3(0.3f, 0.2f, 0.3f), true);
        PlayerController controller = player.AddComponent<PlayerController>();
        // The camera sits under a Head child 1.6 up and is tagged MainCamera.
        controller.playerCam = Make<Camera>("PlayerCamera", Make("Head", player, 0, 1.6f, 0));
        controller.playerCam.gameObject.tag = "MainCamera";
        player.AddComponent<PlayerClick>();
        player.AddComponent<PlayerSetup>().timeWarperGO = Make("TimeWarper", player, 0.3f, 1.2f, 0.3f);
        return player;
    }

    static GameObject BuildInventoryController()
    {
        GameObject go = Make("InventoryController");
        // The player starts with two Red Mushroom seeds that plant MushroomOne.
        go.AddComponent<InventoryManager>().startingItems = new List<InventoryItem> { Seeds("Red Mushroom", "MushroomOneItemPivot", VoxelBlockType.MushroomOne, 2) };
        InventoryModelHolder holder = go.AddComponent<InventoryModelHolder>();
        // Three slots, each with an image and an amount text, sit under one panel. Item renderers
        // go under a parent 100 units below.
        holder.itemPanel = Make("ItemPanel", go);
        holder.leftImage = Make<RawImage>("LeftImage", holder.itemPanel);
        holder.centerImage = Make<RawImage>("CenterImage", holder.itemPanel);
        holder.rightImage = Make<RawImage>("RightImage", holder.itemPanel);
        holder.leftItemAmount = Make<Text>("LeftAmount", holder.itemPanel);
        holder.centerItemAmount = Make<Text>("CenterAmount", holder.itemPanel);
        holder.rightItemAmount = Make<Text>("RightAmount", holder.itemPanel);
        holder.rendererParent = Make("Renderers", go, 0, -100, 0);
        return go;
    }

    static GameObject BuildItemRenderer()
    {
        GameObject go = Make("ItemRenderer");
        Make<Camera>("ItemRendererCamera", go);
        return go;
    }

    static GameObject BuildNotificationCanvas()
    {
        GameObject go = Make("NotificationCanvas");
        NotificationController controller = go.AddComponent<NotificationController>();
        GameObject panel = Make("NotificationPanel", go);
        controller.notificationPanelAnimator = panel.AddComponent<Animator>();
        controller.notificationText = Make<TextMeshProUGUI>("NotificationText", panel);
        // Hidden text is the same white with alpha 0.
        controller.textOriginal = Color.white;
        controller.textHidden = new Color(1, 1, 1, 0);
        return go;
    }

    static GameObject BuildDebugCanvas()
    {
        GameObject go = Make("DebugCanvas");
        // The TMP text and the debug script share one object.
        Make<TextMeshProUGUI>("TimePeriodText", go).gameObject.AddComponent<TimePeriodDebugInfoText>();
        return go;
    }

    // ---- Objects that live across scenes ----

    static GameObject BuildGameStartChecker()
    {
        GameObject go = Make("GameStartChecker");
        go.tag = "GameStart";
        go.AddComponent<DontDestroyOnLoadManager>();
        return go;
    }

    static GameObject BuildAudioManager()
    {
        GameObject go = Make("AudioManager");
        go.AddComponent<DontDestroyOnLoadManager>();
        AudioManager audio = go.AddComponent<AudioManager>();
        // One footstep source and one looping music source.
        audio.footstepSource = Make<AudioSource>("Footsteps", go);
        AudioSource music = Make<AudioSource>("PlantMusic1", go);
        music.loop = true;
        audio.plantMusicSources = new[] { music };
        return go;
    }

    static GameObject BuildKeybindController()
    {
        GameObject go = Make("KeybindController");
        go.AddComponent<InputManager>();
        go.AddComponent<DontDestroyOnLoadManager>();
        return go;
    }

    static void BuildInitialLoad()
    {
        // The same builders as the KeybindController and AudioManager prefabs are reused here.
        BuildKeybindController();
        BuildAudioManager();
        GameObject levels = Make("LevelData");
        levels.AddComponent<DontDestroyOnLoadManager>();
        // Three entries, and the third is marked comingSoon.
        levels.AddComponent<LevelData>().levelInfo = new List<LevelInfo>
        {
            new LevelInfo { LevelName = "Spring Meadow", LevelSceneName = "Level1", description = "Plant your first seeds." },
            new LevelInfo { LevelName = "Summer Hills", LevelSceneName = "Level2", description = "It starts in summer." },
            new LevelInfo { LevelName = "Winter Peaks", LevelSceneName = "Level3", description = "Coming soon.", comingSoon = true }
        };
        BuildMenuCanvas();
        GameObject events = Make("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<DontDestroyOnLoadManager>();
        // Created last, after every other object of this scene exists.
        Make<InitialLoadManager>("InitialLoad");
    }

    static void BuildMenuCanvas()
    {
        GameObject canvas = Make("MenuCanvas");
        canvas.AddComponent<DontDestroyOnLoadManager>();
        MainMenuManagerUI ui = canvas.AddComponent<MainMenuManagerUI>();

        ui.titleAnimator = Make<Animator>("Title", canvas);
        // The appear and hide states carry TitleTextScripts that set "exists" to true and false.
        ui.titleAnimator.AddStateBehaviour("appear", new TitleTextScript { boolName = "exists", valueToSet = true });
        ui.titleAnimator.AddStateBehaviour("hide", new TitleTextScript { boolName = "exists", valueToSet = false });
        ui.thingsToEnable = new List<GameObject> { Make("MenuMusic", canvas), ui.titleAnimator.gameObject };
        ui.introAnimationRequirements = new List<GameObject> { Make("IntroOverlay", canvas) };
        ui.blurGO = Make("Blur", canvas);
        ui.blurMat = new Material();

        ui.buttonsPanel = Make("ButtonsPanel", canvas);
        ui.buttonsPanelAnimators = new List<Animator>();
        foreach (string button in new[] { "CampaignButton", "OptionsButton", "CreditsButton", "QuitButton" })
            ui.buttonsPanelAnimators.Add(Make<Animator>(button, ui.buttonsPanel));
        ui.quitPanel = Make("QuitPanel", canvas);
        ui.escapeMenuPanel = Make("EscapeMenuPanel", canvas);
        ui.escapeButtonPanelAnimators = new List<Animator>();
        foreach (string button in new[] { "ResumeButton", "OptionsButton", "ExitButton" })
            ui.escapeButtonPanelAnimators.Add(Make<Animator>(button, ui.escapeMenuPanel));
        ui.levelCompletePanel = Make("LevelCompletePanel", canvas);
        ui.nextLevelButton = Make<Button>("NextLevelButton", ui.levelCompletePanel).gameObject;
        // Hooked to NextLevelButtonPressed, so GameHost's click on this path runs it, but only
        // while the panel is active.
        ui.nextLevelButton.GetComponent<Button>().onClick.AddListener(ui.NextLevelButtonPressed);
        Make<Button>("MainMenuButton", ui.levelCompletePanel).onClick.AddListener(ui.MainMenuLevelCompleteButtonPressed);
        ui.creditsGO = Make("Credits", canvas);
        ui.creditsGO.AddComponent<CreditsScroll>().creditsText = Make<TextMeshProUGUI>("CreditsText", ui.creditsGO).transform;

        ui.timechangingPanel = Make("PlayerUI", canvas);
        ui.pickupVoxelText = Make<Text>("PickupText", ui.timechangingPanel);
        // Both texts start inactive. The error text is given its message in advance.
        ui.pickupVoxelText.gameObject.SetActive(false);
        ui.errorMessageText = Make<Text>("ErrorText", ui.timechangingPanel);
        ui.errorMessageText.text = "Seeds can only be planted in spring!";
        ui.errorMessageText.gameObject.SetActive(false);
        // Three nested objects: TimeChangingHolder, then TimeChangingBox, then TimeChangingText.
        ui.timeChangingText = Make<TextMeshProUGUI>("TimeChangingText", Make("TimeChangingBox", Make("TimeChangingHolder", canvas)));

        BuildOptions(ui, canvas);
        BuildLevelSelect(ui, canvas);
    }

    static void BuildOptions(MainMenuManagerUI ui, GameObject canvas)
    {
        ui.optionsPanel = Make("OptionsPanel", canvas);
        ui.optionsPanel.AddComponent<Animator>();
        ui.optionsBackgroundColours = new Image[4];
        string[] pages = { "Video", "Audio", "Controls", "Other" };
        for (int i = 0; i < 4; i++)
            ui.optionsBackgroundColours[i] = Make<Image>(pages[i] + "TabBackground", ui.optionsPanel);
        ui.resetToDefaultButton = Make("ResetToDefaultButton", ui.optionsPanel);
        ui.optionsChangesMadePanel = Make("ChangesMadePanel", canvas);
        ui.confirmationPanel = Make("ConfirmationPanel", canvas);
        ui.confirmationPanel.AddComponent<Animator>();
        ui.revertionText = Make<TextMeshProUGUI>("RevertText", ui.confirmationPanel);

        ui.videoPanel = Make("VideoPanel", ui.optionsPanel);
        // The resolution dropdown is created with no options.
        ui.resolutionDropdown = Dropdown(ui.videoPanel, "ResolutionDropdown", ui.ResolutionDropdownChanged);
        ui.antiAliasingDropdown = Dropdown(ui.videoPanel, "AntiAliasingDropdown", ui.AntiAliasingDropdownChanged, "Off", "2x", "4x", "8x");
        ui.fullscreenDropdown = Dropdown(ui.videoPanel, "FullscreenDropdown", ui.FullscreenDropdownChanged, "Exclusive", "Fullscreen Window", "Maximized", "Windowed");
        ui.shadowDropdown = Dropdown(ui.videoPanel, "ShadowDropdown", ui.ShadowDropdownChanged, "Low", "Medium", "High", "Very High");
        ui.vsyncDropdown = Dropdown(ui.videoPanel, "VSyncDropdown", ui.VSyncDropdownChanged, "Off", "Every Frame", "Every Second Frame");
        ui.textureDropdown = Dropdown(ui.videoPanel, "TextureDropdown", ui.textureQualityDropdownChanged, "Full", "Half", "Quarter");
        ui.anistropicDropdown = Dropdown(ui.videoPanel, "AnisotropicDropdown", ui.anistropicFilteringDropdownChanged, "Off", "On", "Forced");

        ui.audioOptionsPanel = Make("AudioPanel", ui.optionsPanel);
        ui.musicVolumeSlider = Slider(ui.audioOptionsPanel, "MusicVolumeSlider", 0, 100, ui.MusicSliderValueChanged);
        ui.sfxVolumeSlider = Slider(ui.audioOptionsPanel, "SFXVolumeSlider", 0, 100, ui.SFXSliderValueChanged);

        ui.controlsPanel = Make("ControlsPanel", ui.optionsPanel);
        // These listeners take no value, so the lambdas drop the slider's value.
        ui.mouseFOVSlider = Slider(ui.controlsPanel, "MouseFOVSlider", 30, 120, v => ui.mouseFOVSliderChanged());
        ui.mouseSensitivitySlider = Slider(ui.controlsPanel, "MouseSensitivitySlider", 0.1f, 20, v => ui.mouseSensitivitySliderChanged());
        ui.KeybindListParent = Make("KeybindList", ui.controlsPanel);
        ui.keybindingDeleteFileText = Make<TextMeshProUGUI>("DeleteFileText", ui.controlsPanel);

        ui.otherOptionsPanel = Make("OtherPanel", ui.optionsPanel);
        ui.introAnimationDropdown = Dropdown(ui.otherOptionsPanel, "IntroAnimationDropdown", ui.IntroAnimationDropdownChanged, "Never", "First Time", "Always");
        ui.hintsToggle = Make<Toggle>("HintsToggle", ui.otherOptionsPanel);
        ui.hintsToggle.onValueChanged.AddListener(ui.hintsToggleChanged);
        ui.hintsTimeSlider = Slider(ui.otherOptionsPanel, "HintsTimeSlider", 0, 10, ui.HintsTimeSliderValueChanged);
    }

    static TMP_Dropdown Dropdown(GameObject parent, string name, UnityEngine.Events.UnityAction<int> changed, params string[] options)
    {
        TMP_Dropdown dropdown = Make<TMP_Dropdown>(name, parent);
        // Options are added in order, so the value that set takes is an index. For example, 2 on
        // ShadowDropdown picks "High".
        foreach (string option in options)
            dropdown.options.Add(new TMP_Dropdown.OptionData(option));
        dropdown.onValueChanged.AddListener(changed);
        return dropdown;
    }

    static Slider Slider(GameObject parent, string name, float min, float max, UnityEngine.Events.UnityAction<float> changed)
    {
        Slider slider = Make<Slider>(name, parent);
        // The range comes from the caller: volume 0 to 100, FOV 30 to 120, sensitivity 0.1 to 20,
        // hint time 0 to 10.
        slider.minValue = min;
        slider.maxValue = max;
        slider.onValueChanged.AddListener(changed);
        return slider;
    }

    static void BuildLevelSelect(MainMenuManagerUI ui, GameObject canvas)
    {
        ui.LevelSelectPanel = Make("LevelSelectPanel", canvas);
        ui.LevelSelectPanel.AddComponent<Animator>();
        ui.LevelSelectVisuals = Make("LevelSelectVisuals", canvas);
        LevelSelectManager manager = ui.LevelSelectVisuals.AddComponent<LevelSelectManager>();
        // Five slots at x -4, -2, 0, 2 and 4, in the same order as SlotMover's array.
        manager.outerLeft = Make("OuterLeftSlot", ui.LevelSelectVisuals, -4, 0, 0).transform;
        manager.Left = Make("LeftSlot", ui.LevelSelectVisuals, -2, 0, 0).transform;
        manager.Center = Make("CenterSlot", ui.LevelSelectVisuals, 0, 0, 0).transform;
        manager.Right = Make("RightSlot", ui.LevelSelectVisuals, 2, 0, 0).transform;
        manager.outerRight = Make("OuterRightSlot", ui.LevelSelectVisuals, 4, 0, 0).transform;
        manager.levelNameText = Make<TextMeshProUGUI>("LevelNameText", ui.LevelSelectPanel);
        manager.levelDecriptionText = Make<TextMeshProUGUI>("LevelDescriptionText", ui.LevelSelectPanel);
        manager.completedTick = Make("CompletedTick", ui.LevelSelectPanel);
        manager.completedCross = Make("CompletedCross", ui.LevelSelectPanel);
        manager.comingSoonPanel = Make("ComingSoonPanel", ui.LevelSelectPanel);
    }

    static GameObject BuildLevelSelectVoxel()
    {
        GameObject go = Make("LevelSelectVoxel");
        Box(go, Vector3.zero, Vector3.one, false);
        Animator animator = go.AddComponent<Animator>();
        // The Left state moves one slot down and Right one slot up.
        animator.AddStateBehaviour("Left", new SlotMover { step = -1 });
        animator.AddStateBehaviour("Right", new SlotMover { step = 1 });
        Make<Animator>("Grass", go);
        return go;
    }

    static GameObject BuildKeybindInfoPanel()
    {
        GameObject go = Make("KeybindInfoPanel");
        Make<TextMeshProUGUI>("KeybindNameText", go);
        Make<TextMeshProUGUI>("KeybindKeyText", go);
        Make<Button>("EditPrimaryKeyButton", go);
        Make<TextMeshProUGUI>("KeybindAlternateKeyText", go);
        Make<Button>("EditAlternativeKeyButton", go);
        Make<Button>("ResetToDefaultButton", go);
        return go;
    }

    // ---- Main menu scene ----

    static void BuildMainMenu()
    {
        // Both cameras are at (0, 10, -10), and only the first has an Animator.
        Make("Animated Camera", null, 0, 10, -10).AddComponent<Camera>().gameObject.AddComponent<Animator>();
        Make<Camera>("Static Camera").transform.position = new Vector3(0, 10, -10);
        Make<TimeManager>("TimeManager");
        Make<MainMenuTimeManager>("MainMenuTimeManager");
        // A row of three blocks at height 6 and depth 4: dirt on the left, plain grass in the
        // middle and seeded land on the right.
        Dirt(Block("BackdropDirt", -1, 6, 4, VoxelBlockType.Dirt), VoxelBlockType.Grass);
        FertileLandVoxelBlock land = FertileLand(Block("BackdropLand", 1, 6, 4, VoxelBlockType.FertileLand));
        land.startOffWithSeed = true;
        land.seedToStartOffWith = VoxelBlockType.SeedOne;
        Block("BackdropBlock", 0, 6, 4, VoxelBlockType.Grass);
    }
}

/// <summary>
/// Stands in for the level select voxel's "Left" and "Right" animation clips: moves the voxel from
/// the slot its "Position" names to the next slot that way.
/// </summary>
public class SlotMover : StateMachineBehaviour
{
    /// <summary>
    /// The number of slots to move; -1 or 1 as set by BuildLevelSelectVoxel.
    /// </summary>
    public int step;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Found on the parent chain, so the voxel must be placed under LevelSelectVisuals.
        LevelSelectManager manager = animator.GetComponentInParent<LevelSelectManager>();
        Transform[] slots = { manager.outerLeft, manager.Left, manager.Center, manager.Right, manager.outerRight };
        // Adding 2 turns a Position from -2 to 2 into an index from 0 to 4. For example, Position
        // 0 with step 1 gives index 3, the Right slot. The clamp keeps moves past either end on
        // the outer slots.
        animator.transform.position = slots[Mathf.Clamp(animator.GetInteger("Position") + step + 2, 0, 4)].position;
    }
}
