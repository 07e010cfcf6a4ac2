using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The "mainmenu" scene and the two prefabs it loads from Resources, built as the Unity editor
/// would have saved them: the objects the menu scripts look up by name, their components, the
/// inspector references and the button wiring. (Inside this class "Build" is the scene method,
/// so the helpers are reached as global::Build.)
/// </summary>
static class MainMenuScene
{
    /// <summary>The version string of this build, compared with the version stored in each save.</summary>
    const string GameVersion = "1.0";

    /// <summary>Length in seconds of every menu animation clip.</summary>
    const float ClipLength = 0.25f;

    /// <summary>The persistent data manager and the load slot button (also used by the pause menu).</summary>
    public static void RegisterPrefabs()
    {
        GameObject manager = global::Build.Prefab("PersistentDataManager", "Core/Data Management/PersistentDataManager");
        PersistentDataScript data = manager.AddComponent<PersistentDataScript>();
        // Unity serializes strings as "", never null.
        data.regionName = "";
        data.cityName = "";
        data.godName = "";
        data.religionName = "";
        data.saveSlot = "";
        data.gameDifficulty = "";
        data.currentGameVersion = "";

        Engine.RegisterTag("Save Slot");
        GameObject slot = global::Build.Prefab("loadSlotButton", "UI/GUI/Main Menu/loadSlotButton");
        slot.tag = "Save Slot";
        slot.AddComponent<Image>();
        LoadSlotScript slotScript = slot.AddComponent<LoadSlotScript>();
        // Pressing the slot is a pointer-down on it, which LoadSlotScript handles itself.
        EventTrigger hover = slot.AddComponent<EventTrigger>();
        AddTrigger(hover, EventTriggerType.PointerEnter, data => slotScript.CheckGameVersion());
        AddTrigger(hover, EventTriggerType.PointerExit, data => slotScript.ExitCheckGameVersionHover());
        // The summary label must be the first Text under the slot.
        global::Build.Text("SlotText", slot.transform);
        global::Build.Button("DeleteButton", slot.transform, slotScript.DeleteSave);
    }

    /// <summary>Builds the scene; Awake runs for all of it once this returns.</summary>
    public static void Build()
    {
        GameObject controllerObj = global::Build.Obj("MainMenuController");
        MainMenuController controller = controllerObj.AddComponent<MainMenuController>();
        GameStartGenerator generator = controllerObj.AddComponent<GameStartGenerator>();
        controller.gameVersion = GameVersion;

        GameObject names = global::Build.Obj("NamesDatabase");
        names.AddComponent<NamesDatabase>();
        generator.namesDatabaseObj = names;

        Transform canvas = global::Build.Obj("Canvas").transform;

        GameObject logo = global::Build.Obj("Logo", canvas);
        logo.AddComponent<Image>();
        Animation logoAnimation = logo.AddComponent<Animation>();
        logoAnimation.AddClip("mainMenuLogoTransition", ClipLength, null);
        logoAnimation.AddClip("mainMenuLogoTransitionBack", ClipLength, null);

        global::Build.Text("BuildInfoAndMusicText", canvas, "Build " + GameVersion);

        MainOption("NewGameButton", "NewGameButtonText", "New Game", canvas, controller.StartMenuTransition);
        MainOption("LoadGameButton", "LoadGameButtonText", "Load Game", canvas, controller.StartMenuTransitionLoad);
        MainOption("OptionsButton", "OptionsButtonText", "Options", canvas, controller.StartMenuTransitionOptions);
        MainOption("QuitGameButton", "QuitGameButtonText", "Quit", canvas, controller.QuitGame);

        // New Game panel.
        Transform subMenu = Panel("SubMenuBack", canvas);
        NameField("godNameInputField", "godNameText", subMenu);
        NameField("religionNameInputField", "religionNameText", subMenu);
        NameField("townNameInputField", "townNameText", subMenu);
        GameObject difficulty = global::Build.Obj("DifficultyDropdown", subMenu);
        Dropdown dropdown = difficulty.AddComponent<Dropdown>();
        foreach (string option in new[] { "Easy", "Medium", "Hard", "Very Hard" })
        {
            dropdown.options.Add(new Dropdown.OptionData(option));
        }
        difficulty.AddComponent<DifficultySelector>();
        global::Build.Text("InvalidEntryText", subMenu, "Please give a name in every field").enabled = false;
        global::Build.Button("RandomizeButton", subMenu, controller.RandomizeStartInfo);
        global::Build.Button("StartButton", subMenu, controller.StartNewGame);
        global::Build.Button("newReturnArrowButton", subMenu, controller.StartMenuTransitionReturnToMain);

        // Load panel: the slot buttons go under LoadSlotList.
        Transform loadMenu = Panel("LoadMenuBack", canvas);
        controller.scrollBarForLoadSlots = global::Build.Obj("LoadSlotList", loadMenu);
        global::Build.Button("loadReturnArrowButton", loadMenu, controller.StartMenuTransitionReturnToMain);

        // Options panel.
        Transform optionsMenu = Panel("OptionsMenuBack", canvas);
        OptionsMenuScript options = optionsMenu.gameObject.AddComponent<OptionsMenuScript>();
        Slider volume = global::Build.Obj("mainVolumeSlider", optionsMenu).AddComponent<Slider>();
        volume.minValue = 0;
        volume.maxValue = 1;
        global::Build.Button("ApplyButton", optionsMenu, options.ApplySettings);
        global::Build.Button("optionsReturnArrowButton", optionsMenu, controller.StartMenuTransitionReturnToMain);
    }

    /// <summary>One of the four main buttons with its animated label as child.</summary>
    static void MainOption(string buttonName, string labelName, string caption, Transform parent, UnityAction onClick)
    {
        Button button = global::Build.Button(buttonName, parent, onClick);
        button.gameObject.AddComponent<EventTrigger>();
        Text label = global::Build.Text(labelName, button.transform, caption);
        Animation animation = label.gameObject.AddComponent<Animation>();
        animation.AddClip("menuOptionsFadeOutTextYellow", ClipLength, null);
        animation.AddClip("menuOptionsFadeInYellow", ClipLength, null);
    }

    /// <summary>A submenu panel, hidden, whose fade clips leave its alpha at 1 or 0.</summary>
    static Transform Panel(string name, Transform parent)
    {
        GameObject panel = global::Build.Obj(name, parent);
        global::Build.Group(panel, false);
        Animation animation = panel.AddComponent<Animation>();
        animation.AddClip("menuOptionsFadeIn", ClipLength, go => go.GetComponent<CanvasGroup>().alpha = 1);
        animation.AddClip("menuOptionsFadeOut", ClipLength, go => go.GetComponent<CanvasGroup>().alpha = 0);
        return panel.transform;
    }

    /// <summary>An InputField whose text component is its first (and only) Text child.</summary>
    static void NameField(string name, string textName, Transform parent)
    {
        GameObject field = global::Build.Obj(name, parent);
        field.AddComponent<Image>();
        Text text = global::Build.Text(textName, field.transform);
        InputField input = field.AddComponent<InputField>();
        input.textComponent = text;
    }

    /// <summary>An EventTrigger entry that calls a method of the slot on the given pointer event.</summary>
    static void AddTrigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }
}
