using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The "mainscene" scene (shared/scenes/mainscene.md §1-§4), built as the Unity editor would have
/// saved it: the managers, the camera, the ground, the in-game and pause UI, the build bar, the god
/// powers and the trade window, with their inspector fields and button wiring. Runtime prefabs come
/// from Prefabs.
/// </summary>
static class MainScene
{
    /// <summary>Length in seconds of the pause menu's Animator states.</summary>
    const float StateLength = 0.25f;

    /// <summary>Builds the scene; Awake runs for all of it once this returns.</summary>
    public static void Build()
    {
        foreach (string tag in new[] { "MainCamera", "Person", "Building", "Road", "Tree", "Stone", "Ore", "Mountain", "Grass", "IgnoreOutsideCollisions", "Save Slot" })
        {
            Engine.RegisterTag(tag);
        }

        // Managers. CoreControllerScript and EventGenerator must share this object; scripts with
        // coroutines stay here, out of InGameUICanvas, which F7 deactivates. GodPowerController
        // spawns its targets at this object's x/z, so it stays at the origin.
        GameObject coreObj = global::Build.Obj("Core Controller");
        CoreControllerScript core = coreObj.AddComponent<CoreControllerScript>();
        EventGenerator events = coreObj.AddComponent<EventGenerator>();
        GameDataManagerScript data = coreObj.AddComponent<GameDataManagerScript>();
        coreObj.AddComponent<GlobalResources>();
        coreObj.AddComponent<GlobalInfluenceController>();
        TimeController time = coreObj.AddComponent<TimeController>();
        coreObj.AddComponent<GlobalInputController>();
        GodPowerController godPowers = coreObj.AddComponent<GodPowerController>();
        demolishController demolish = coreObj.AddComponent<demolishController>();
        FollowerHighlight highlight = coreObj.AddComponent<FollowerHighlight>();
        DemoScene demoScene = coreObj.AddComponent<DemoScene>();
        ObjectClickCode clicks = coreObj.AddComponent<ObjectClickCode>();

        // Unity serializes strings as "" and arrays as empty, never null.
        core.gameVersion = "";
        core.saveSlots = new GameObject[0];
        core.envGenObject = Prefabs.Get("EnvGenerator");
        events.AllBuildings = new GameObject[0];
        events.currentDifficulty = "";
        // Used only when no difficulty was chosen ("Normal"): the "Medium" interval.
        events.minSecondsToWait = 240;
        events.maxSecondsToWait = 600;
        events.fireObject = Prefabs.Get("Fire");
        events.swarmObject = Prefabs.Get("LocustSwarm");
        godPowers.meteorTarget = Prefabs.Get("MeteorTarget");
        godPowers.rainTarget = Prefabs.Get("RainTarget");
        demolish.normalCursor = new Texture2D { name = "normalCursor" };
        demolish.demoCursor = new Texture2D { name = "demoCursor" };
        highlight.allBelievers = new GameObject[0];
        // Selects settlers under a click; buildings select themselves through their own OnMouseDown.
        LayerMask clickable = 1 << Prefabs.Get("People/settler1").layer;
        typeof(ObjectClickCode).GetField("peopleClickableLayer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clicks, clickable);

        GameObject entityManager = global::Build.Obj("EntityManager");
        entityManager.AddComponent<EntityManagementScript>();
        data.entityManager = entityManager;

        global::Build.Obj("EventManager").AddComponent<EventManagerScript>();

        GameObject soundObj = global::Build.Obj("inGameSoundController");
        inGameSoundControllerScript sounds = soundObj.AddComponent<inGameSoundControllerScript>();
        sounds.source = soundObj.AddComponent<AudioSource>();
        sounds.menuOpenClip1 = new AudioClip("menuOpen1");
        sounds.buildingPoofClip = new AudioClip("buildingPoof");
        sounds.warningNotificationClip = new AudioClip("warningNotification");
        sounds.demolishClip = new AudioClip("demolish");
        sounds.jobsOpenedClip = new AudioClip("jobsOpened");
        sounds.jobsClosedClip = new AudioClip("jobsClosed");
        sounds.saleClip = new AudioClip("sale");

        // The only camera: orthographic, high above the map centre, looking straight down.
        GameObject cameraObj = global::Build.Obj("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.transform.position = new Vector3(0, 100, 0);
        cameraObj.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera camera = cameraObj.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 40;
        CamController camSettings = cameraObj.AddComponent<CamController>();
        camSettings.panLimit = new Vector2(100, 100);
        camSettings.panSpeed = 20;
        camSettings.panBorderThickness = 10;
        camSettings.scrollSpeed = 20;
        camSettings.minY = 10;
        camSettings.maxY = 100;
        CameraController camControl = cameraObj.AddComponent<CameraController>();
        camControl.cam = camera;
        camControl.panLimit = new Vector2(100, 100);
        cameraObj.AddComponent<RTS_Cam.RTS_Camera>();
        cameraObj.AddComponent<TargetSelector>().targetsTag = "Person";

        GameObject lightObj = global::Build.Obj("Directional Light");
        lightObj.transform.rotation = Quaternion.Euler(50, -30, 0);
        time.sunDirectionalLight = lightObj.AddComponent<Light>();

        // Untagged ground whose top is y = 0: it stops the meteor and ends RTS camera following.
        GameObject ground = global::Build.Obj("Ground");
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.center = new Vector3(0, -0.5f, 0);
        groundBox.size = new Vector3(1000, 1, 1000);

        BuildInGameUI(core, godPowers, demolish, highlight, demoScene);
        BuildInfoUI();
        BuildPauseUI(core);
    }

    /// <summary>InGameUICanvas: the HUD, the event notice, the build bar and the power buttons (F7 hides all of it).</summary>
    static void BuildInGameUI(CoreControllerScript core, GodPowerController godPowers, demolishController demolish, FollowerHighlight highlight, DemoScene demoScene)
    {
        GameObject canvas = global::Build.Obj("InGameUICanvas");
        global::Build.Group(canvas, true);

        Transform bar = global::Build.Obj("ResourceBar", canvas.transform).transform;
        foreach (string name in new[] { "showGold", "showFood", "showStone", "showWood", "showMetal", "showScience",
            "showGlobalPop", "showInfluence", "showInfluenceNumber", "showWillpowerGain", "showFollowers" })
        {
            global::Build.Text(name, bar);
        }
        // Hovering the food figure shows the title, then "Consuming X Food/Sec" refreshed every 0.2 s.
        GameObject food = bar.Find("showFood").gameObject;
        Hover(food, "Food", "");
        uiSubTextModifierScript foodInfo = food.AddComponent<uiSubTextModifierScript>();
        foodInfo.TitleHoverText = "Food";
        foodInfo.SubHoverText = "";
        foodInfo.uiIdentifier = "Food";

        Transform influence = global::Build.Obj("InfluencePanel", canvas.transform).transform;
        foreach (string name in new[] { "showIndustryInfluence", "showScienceInfluence", "showOrderInfluence", "showFaithInfluence", "showCultureInfluence", "showDateAndTime" })
        {
            global::Build.Text(name, influence);
        }
        // EventGenerator's notifier shows and hides these two itself.
        global::Build.Text("showEvents", canvas.transform);
        global::Build.Obj("warningIcon", canvas.transform).AddComponent<Image>();

        // Build bar: each category button opens its menu; each item button spawns its ghost.
        Transform buildBar = global::Build.Obj("BuildBar", canvas.transform).transform;
        Transform menu = Category("HousingButton", "HousingMenu", "Housing", "Homes for your settlers.", buildBar);
        Item("HouseButton", menu, "House", "A home for two or three settlers.", "home1", "home2", "home3");
        menu = Category("ResourcesButton", "ResourcesMenu", "Raw Materials", "Farms, lumberyards, mines and quarries.", buildBar);
        Item("FarmButton", menu, "Farm", "Farmers grow food here.", "farm1");
        Item("LumberyardButton", menu, "Lumberyard", "Foresters cut wood from the trees around it.", "lumberyard1");
        Item("MetalMineButton", menu, "Metal Mine", "Miners dig metal from the ore around it.", "metalMine1");
        Item("StoneQuarryButton", menu, "Stone Quarry", "Stonemasons cut stone from the rocks around it.", "StoneQuarry");
        menu = Category("ServicesButton", "ServicesMenu", "City Services", "Wells and their workers.", buildBar);
        Item("WellButton", menu, "Well", "Well workers fight fires.", "smallWell1");
        menu = Category("CommerceButton", "CommerceMenu", "Commerce", "Shops and markets.", buildBar);
        Item("ShopButton", menu, "Shop", "Shopkeepers earn gold and trade goods.", "shop1", "shop2");
        Item("MarketButton", menu, "Market", "Merchants earn gold and trade goods.", "market1");
        menu = Category("ReligionButton", "ReligionMenu", "Religion", "Temples and their priests.", buildBar);
        Item("TempleButton", menu, "Small Temple", "Priests spread your faith.", "smallTemple1");
        menu = Category("RoadsButton", "RoadsMenu", "Roads", "Dirt roads.", buildBar);
        Item("RoadStraightButton", menu, "Straight Road", "A straight dirt road.", "roadStraight");
        Item("RoadLeftTurnButton", menu, "Left Turn", "A dirt road turning left.", "roadLeftTurn");
        Item("RoadRightTurnButton", menu, "Right Turn", "A dirt road turning right.", "roadRightTurn");

        Transform powers = global::Build.Obj("PowerBar", canvas.transform).transform;
        Hover(global::Build.Button("MeteorButton", powers, godPowers.CreateMeteor).gameObject, "Meteor", "Costs 2000 willpower. Click on the map to drop it.");
        Hover(global::Build.Button("RainButton", powers, godPowers.CreateRain).gameObject, "Rain", "Costs 800 willpower. Grows farms and puts out fires.");
        Hover(global::Build.Button("DemolishButton", powers, demolish.ClickOnDemolish).gameObject, "Demolish", "Click on a building to tear it down.");
        Hover(global::Build.Button("HighlightButton", powers, highlight.BeginHighlight).gameObject, "Followers", "Shows who believes in which god.");

        // DemoScene adds these buttons' listeners itself.
        Transform cameraBar = global::Build.Obj("CameraBar", canvas.transform).transform;
        demoScene.btn45 = global::Build.Button("Pitch45Button", cameraBar);
        demoScene.btn90 = global::Build.Button("Pitch90Button", cameraBar);
    }

    /// <summary>
    /// The info panel, the trade window and the tooltip: outside InGameUICanvas, because buildings
    /// and settlers spawned later look them up by name, which F7 must not prevent.
    /// </summary>
    static void BuildInfoUI()
    {
        Transform canvas = global::Build.Obj("InfoCanvas").transform;
        global::Build.Text("globalInfoMainText", canvas);
        global::Build.Text("globalInfoSubText", canvas);
        // The code only fades this hint in and out.
        global::Build.Text("jobCreationText", canvas, "Press E to open a job, Q to close one").color = new Color(1, 1, 1, 0);

        GameObject box = global::Build.Obj("marketTradeBox", canvas);
        global::Build.Group(box, false);
        TradeMenuControllerScript trade = box.AddComponent<TradeMenuControllerScript>();
        EventTrigger boxHover = box.AddComponent<EventTrigger>();
        AddTrigger(boxHover, EventTriggerType.PointerEnter, trade.OnTradeButtonHover);
        AddTrigger(boxHover, EventTriggerType.PointerExit, trade.OnTradeButtonHoverExit);

        // Shown and made interactable by the selected market or shop. Hovering it keeps the click
        // from deselecting that building.
        Button tradeButton = global::Build.Button("tradeButton", canvas, trade.OpenTradeMenu);
        tradeButton.GetComponent<Image>().enabled = false;
        tradeButton.interactable = false;
        EventTrigger tradeHover = tradeButton.gameObject.AddComponent<EventTrigger>();
        AddTrigger(tradeHover, EventTriggerType.PointerEnter, trade.OnTradeButtonHover);
        AddTrigger(tradeHover, EventTriggerType.PointerExit, trade.OnTradeButtonHoverExit);

        TradeRow(box.transform, trade, "Food", trade.SellFood, trade.BuyFood,
            trade.OnFoodSellButtonHover, trade.OnFoodSellButtonHoverExit, trade.OnFoodBuyButtonHover, trade.OnFoodBuyButtonHoverExit);
        TradeRow(box.transform, trade, "Wood", trade.SellWood, trade.BuyWood,
            trade.OnWoodSellButtonHover, trade.OnWoodSellButtonHoverExit, trade.OnWoodBuyButtonHover, trade.OnWoodBuyButtonHoverExit);
        TradeRow(box.transform, trade, "Stone", trade.SellStone, trade.BuyStone,
            trade.OnStoneSellButtonHover, trade.OnStoneSellButtonHoverExit, trade.OnStoneBuyButtonHover, trade.OnStoneBuyButtonHoverExit);
        TradeRow(box.transform, trade, "Metal", trade.SellMetal, trade.BuyMetal,
            trade.OnMetalSellButtonHover, trade.OnMetalSellButtonHoverExit, trade.OnMetalBuyButtonHover, trade.OnMetalBuyButtonHoverExit);
        GuardHover(global::Build.Button("CloseTradeButton", box.transform, trade.CloseTradeMenu).gameObject, trade);

        // The sell and buy tooltip: hidden until a sell or buy button is hovered.
        GameObject tooltip = global::Build.Obj("mouseHoverInfo", canvas);
        global::Build.Group(tooltip, false);
        mouseTextFollow follow = tooltip.AddComponent<mouseTextFollow>();
        follow.xOffset = 15;
        follow.yOffset = 15;
        global::Build.Text("mouseHoverInfoText", tooltip.transform);
    }

    /// <summary>PauseCanvas (hidden): the pause menu and its load panel.</summary>
    static void BuildPauseUI(CoreControllerScript core)
    {
        GameObject canvas = global::Build.Obj("PauseCanvas");
        global::Build.Group(canvas, false);

        GameObject logo = global::Build.Obj("Logo", canvas.transform);
        logo.AddComponent<Image>();
        Animator logoAnimator = logo.AddComponent<Animator>();
        logoAnimator.AddState("logoSlideLeft", true, "logoSlideLeft", StateLength, null);
        logoAnimator.AddState("logoSlideCenter", true, "logoSlideCenter", StateLength, null);
        core.logo = logo;

        global::Build.Button("ResumeButton", canvas.transform, core.PauseGame);
        // The controller's fields are the labels; their Button and EventTrigger sit on the parent.
        core.saveGameButton = PauseOption("SaveGameButton", "SaveGameButtonText", "Save Game", canvas.transform, core.PauseSaveGame);
        core.loadGameButton = PauseOption("LoadGameButton", "LoadGameButtonText", "Load Game", canvas.transform, core.PauseLoadGame);
        core.quitGameButton = PauseOption("QuitGameButton", "QuitGameButtonText", "Quit Game", canvas.transform, core.PauseQuitGame);
        global::Build.Button("MainMenuButton", canvas.transform, core.ReturnToMainMenu);

        // The load panel has no CanvasGroup: only its Animator shows it.
        GameObject loadMenu = global::Build.Obj("LoadMenuBack", canvas.transform);
        Animator loadAnimator = loadMenu.AddComponent<Animator>();
        loadAnimator.AddState("isVisible", true, "loadMenuFadeIn", StateLength, null);
        loadAnimator.AddState("isVisible", false, "loadMenuFadeOut", StateLength, null);
        core.loadMenuBack = loadMenu;
        Transform scrollView = global::Build.Obj("LoadSlotScrollView", loadMenu.transform).transform;
        core.scrollBarForLoadSlots = global::Build.Obj("LoadSlotContent", scrollView);
        core.loadReturnButton = global::Build.Button("LoadReturnButton", loadMenu.transform, core.StartMenuTransitionReturnToMain).gameObject;
    }

    /// <summary>A pause menu button with an (empty) EventTrigger and its label child; returns the label.</summary>
    static GameObject PauseOption(string buttonName, string labelName, string caption, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = global::Build.Button(buttonName, parent, onClick);
        button.gameObject.AddComponent<EventTrigger>();
        return global::Build.Text(labelName, button.transform, caption).gameObject;
    }

    /// <summary>A build category button and its (inactive) menu; returns the menu.</summary>
    static Transform Category(string buttonName, string menuName, string title, string info, Transform bar)
    {
        Button button = global::Build.Button(buttonName, bar);
        BuildMenuClick click = button.gameObject.AddComponent<BuildMenuClick>();
        button.onClick.AddListener(click.ToggleMenuShow);
        Hover(button.gameObject, title, info);
        GameObject menu = global::Build.Obj(menuName, bar);
        menu.SetActive(false);
        click.menuToShow = menu;
        return menu.transform;
    }

    /// <summary>A build item button that spawns one of the given buildings' ghosts.</summary>
    static void Item(string buttonName, Transform menu, string title, string info, params string[] buildings)
    {
        Button button = global::Build.Button(buttonName, menu);
        SpawnCollisionChecker spawner = button.gameObject.AddComponent<SpawnCollisionChecker>();
        button.onClick.AddListener(spawner.SpawnCollisionObject);
        spawner.collisionChecker1 = Prefabs.Get("Ghost/" + buildings[0]);
        spawner.collisionChecker2 = buildings.Length > 1 ? Prefabs.Get("Ghost/" + buildings[1]) : null;
        spawner.collisionChecker3 = buildings.Length > 2 ? Prefabs.Get("Ghost/" + buildings[2]) : null;
        // The ghosts are modelled lying on their side, as the buildings are.
        spawner.rotationCorrector = -90;
        spawner.menuToHide = menu.gameObject;
        Hover(button.gameObject, title, info);
    }

    /// <summary>One trade line: price, storage, quantity field and the sell and buy buttons.</summary>
    static void TradeRow(Transform box, TradeMenuControllerScript trade, string good, UnityEngine.Events.UnityAction sell, UnityEngine.Events.UnityAction buy,
        Action sellEnter, Action sellExit, Action buyEnter, Action buyExit)
    {
        Transform row = global::Build.Obj(good + "Resource", box).transform;
        global::Build.Text("Trade" + good + "Price", row);
        global::Build.Text("Trade" + good + "CapacityText", row).color = Color.white;

        GameObject field = global::Build.Obj(good + "InputField", row);
        field.AddComponent<Image>();
        Text fieldText = global::Build.Text(good + "InputText", field.transform);
        field.AddComponent<InputField>().textComponent = fieldText;
        GuardHover(field, trade);

        GameObject sellButton = global::Build.Button(good + "SellButton", row, sell).gameObject;
        AddTrigger(GuardHover(sellButton, trade), EventTriggerType.PointerEnter, sellEnter);
        AddTrigger(sellButton.GetComponent<EventTrigger>(), EventTriggerType.PointerExit, sellExit);
        GameObject buyButton = global::Build.Button(good + "BuyButton", row, buy).gameObject;
        AddTrigger(GuardHover(buyButton, trade), EventTriggerType.PointerEnter, buyEnter);
        AddTrigger(buyButton.GetComponent<EventTrigger>(), EventTriggerType.PointerExit, buyExit);
    }

    /// <summary>
    /// An EventTrigger that, as the trade box's own does, keeps a click on this element from
    /// deselecting the market or shop (the player's pointer enters only the named element).
    /// </summary>
    static EventTrigger GuardHover(GameObject go, TradeMenuControllerScript trade)
    {
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        AddTrigger(trigger, EventTriggerType.PointerEnter, trade.OnTradeButtonHover);
        AddTrigger(trigger, EventTriggerType.PointerExit, trade.OnTradeButtonHoverExit);
        return trigger;
    }

    /// <summary>A UIHoverCode with its title and text.</summary>
    static void Hover(GameObject go, string title, string info)
    {
        UIHoverCode hover = go.AddComponent<UIHoverCode>();
        hover.TitleHoverText = title;
        hover.SubHoverText = info;
    }

    /// <summary>An EventTrigger entry that calls a method on the given pointer event.</summary>
    static void AddTrigger(EventTrigger trigger, EventTriggerType type, Action call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(eventData => call());
        trigger.triggers.Add(entry);
    }
}
