/*
 * Builds every runtime template in code and keeps it in a static dictionary, so that the scene
 * builder can fetch templates by Resources path or by key through Get. RegisterAll must run before
 * those lookups. It fills the shared fields icon, radius, puff and settler first, because the
 * building, ghost and house builders copy them into script fields. Scenery, the settler, the
 * buildings and the disasters then follow in that order. Make is the single entry point: it
 * creates each root through Build.Prefab, which also registers it with Resources when a path is
 * given, and records it in the dictionary. Set uses reflection to fill the fields that several
 * building scripts declare alike.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The game's runtime prefabs, built in code as the Unity editor would have saved them
/// (shared/scenes/prefabs.md): scenery, buildings and their ghosts and checkers, the settler,
/// effects, disasters and god powers. Art is blank placeholder meshes, materials and sprites.
/// Z-up models keep height on local +Z, so colliders of rotated models are cubes.
/// </summary>
static class Prefabs
{
    /// <summary>Layer of every Building-tagged template (EventGenerator's fire linecast mask).</summary>
    const int BuildingLayer = 11;
    /// <summary>Layer of the settlers, the one layer of ObjectClickCode.peopleClickableLayer.</summary>
    public const int PeopleLayer = 8;
    /// <summary>Radius of the lumberyard, mine and quarry, and the radius sprite's scale for it (a 1-unit sprite).</summary>
    const float WorkRadius = 20f;

    /// <summary>
    /// Maps a Resources path, a key or a bare name to its template; a later Make with the same
    /// string overwrites the earlier entry silently.
    /// </summary>
    static readonly Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();
    /// <summary>
    /// Assigned at the start of RegisterAll and null before then, so BuildSettler, Buildings and
    /// Ghost may only run after those first lines.
    /// </summary>
    static GameObject icon, radius, puff, settler;

    /// <summary>A template by Resources path or by one of the scene builder's keys.</summary>
    public static GameObject Get(string key)
    {
        // The dictionary is checked first, because keys such as "Fire" or "Ghost/home1" exist only
        // here and never under Resources.
        if (all.TryGetValue(key, out GameObject prefab)) return prefab;
        // Falls back to Resources.Load and throws instead of returning null, so a wrong key fails
        // while the scene is being wired rather than later on use.
        return Resources.Load<GameObject>(key) ?? throw new KeyNotFoundException("No prefab " + key);
    }

    public static void RegisterAll()
    {
        // Registered before any template below assigns one of them as its tag, so each tag exists
        // when it is set.
        foreach (string tag in new[] { "Person", "Building", "Road", "Tree", "Stone", "Ore", "Mountain", "Grass", "IgnoreOutsideCollisions" })
        {
            Engine.RegisterTag(tag);
        }

        // Small shared sprites and effects.
        icon = SpriteTemplate("selectionIcon");
        // This icon is handed to every Building<T> script as selectionIcon.
        icon.AddComponent<CameraFacingBillboard>();
        radius = SpriteTemplate("workRadius");
        // Has no path or key, so it is stored only under "buildPuff" and reaches the scripts
        // through their demolishPuff and buildPuffParticles fields.
        puff = Make("buildPuff");
        Particles(puff);
        puff.AddComponent<BuildPuffCode>();
        GameObject chat = SpriteTemplate("chatIcon");
        chat.AddComponent<CameraFacingBillboard>();
        // Registered under its Resources path, so a Resources.Load of "GameEffects/hoseEffect1"
        // returns this template.
        GameObject hose = Make("hoseEffect1", "GameEffects/hoseEffect1");
        Particles(hose);
        hose.AddComponent<HoseSprayCode>();

        // BuildSettler must precede Buildings, since each house copies the settler field into
        // settlerToSpawn.
        Scenery();
        BuildSettler(chat);
        Buildings();
        Disasters();
    }

    // ---- scenery ----

    static void Scenery()
    {
        // Pieces numbers its names from 1: trees1 to trees4 under "Scenery/Vegetation/Pine/", each
        // with a 2-unit cube collider and tagged Tree.
        GameObject[] trees = Pieces<treeCode>("trees", "Scenery/Vegetation/Pine/", 4, "Tree", 2f);
        GameObject[] stones = Pieces<stoneCode>("stone", "Scenery/Stone/", 4, "Stone", 1.5f);
        GameObject[] ores = Pieces<oreCode>("ore", "Scenery/Ore/", 2, "Ore", 1f);
        GameObject[] mountains = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Awake scales a mountain by 25-35, so a half-unit cube becomes 12-18 units wide.
            // The Rigidbody lets resting trees, stones and ore get their Mountain callback.
            GameObject m = Make("mountain" + (i + 1), "Scenery/Mountains/mountain" + (i + 1));
            // Mountains are tagged but, unlike the buildings, stay on the default layer.
            m.tag = "Mountain";
            Looks(m, "mountainRock");
            Box(m, Vector3.one * 0.5f);
            Body(m);
            m.AddComponent<mountainCode>();
            mountains[i] = m;
        }
        // Ground patches get only a model and groundTextureCode: no tag, collider or Rigidbody.
        GameObject[] grounds = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject g = Make("groundTexture" + (i + 1), "Scenery/Ground Texturing/groundTexture" + (i + 1));
            Looks(g, "groundPatch" + (i + 1));
            g.AddComponent<groundTextureCode>();
            grounds[i] = g;
        }

        // The three spawners have no path or key, so they are stored under their names and reach
        // the generator as templates through its fields.
        GameObject forest = Make("forestSpawner");
        ForestGen forestGen = forest.AddComponent<ForestGen>();
        forestGen.treeSpawnMin = 3;
        forestGen.treeSpawnMax = 8;
        forestGen.tree1 = trees[0];
        forestGen.tree2 = trees[1];
        forestGen.tree3 = trees[2];
        forestGen.tree4 = trees[3];

        GameObject oreSpawner = Make("oreSpawner");
        MetalOreGen oreGen = oreSpawner.AddComponent<MetalOreGen>();
        oreGen.oreSpawnMin = 2;
        oreGen.oreSpawnMax = 5;
        oreGen.ore1 = ores[0];
        oreGen.ore2 = ores[1];

        GameObject stoneSpawner = Make("stoneSpawner");
        StoneGen stoneGen = stoneSpawner.AddComponent<StoneGen>();
        stoneGen.stoneSpawnMin = 2;
        stoneGen.stoneSpawnMax = 5;
        stoneGen.stone1 = stones[0];
        stoneGen.stone2 = stones[1];
        stoneGen.stone3 = stones[2];
        stoneGen.stone4 = stones[3];

        // Path null and key "EnvGenerator", so Make stores it under "EnvGenerator", the key
        // MainScene reads into envGenObject.
        GameObject holder = Make("EnvGenerator", null, "EnvGenerator");
        EnvGenerator env = holder.AddComponent<EnvGenerator>();
        env.forestSpawnMin = 20;
        env.forestSpawnMax = 151;
        env.oreSpawnMin = 2;
        env.oreSpawnMax = 12;
        env.stoneSpawnMin = 5;
        env.stoneSpawnMax = 12;
        env.mountainSpawnMin = 2;
        env.mountainSpawnMax = 21;
        env.groundTextureSpawnMin = 40;
        env.groundTextureSpawnMax = 81;
        env.forest = forest;
        env.oreSpawner = oreSpawner;
        env.stoneSpawner = stoneSpawner;
        env.mountain1 = mountains[0];
        env.mountain2 = mountains[1];
        env.mountain3 = mountains[2];
        env.groundTexture1 = grounds[0];
        env.groundTexture2 = grounds[1];
        env.groundTexture3 = grounds[2];
        env.groundTexture4 = grounds[3];
    }

    /// <summary>Trees, stones or ore: a tagged model with a cube collider on the root.</summary>
    static GameObject[] Pieces<T>(string name, string folder, int count, string tag, float size) where T : MonoBehaviour
    {
        // With name "stone" and count 4 this gives stone1 to stone4 at "Scenery/Stone/stone1" and
        // so on, with materials stoneMaterial1 to stoneMaterial4; array index i holds name number
        // i + 1.
        GameObject[] pieces = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            GameObject p = Make(name + (i + 1), folder + name + (i + 1));
            p.tag = tag;
            Looks(p, name + "Material" + (i + 1));
            Box(p, Vector3.one * size);
            p.AddComponent<T>();
            pieces[i] = p;
        }
        return pieces;
    }

    // ---- the settler ----

    static void BuildSettler(GameObject chat)
    {
        // Its layer must be PeopleLayer, because MainScene builds the click mask from this
        // template's layer.
        settler = Make("settler1", "People/settler1");
        settler.tag = "Person";
        settler.layer = PeopleLayer;
        settler.AddComponent<SphereCollider>().radius = 1f;
        Mesh villager = new Mesh { name = "settlerMesh" };
        settler.AddComponent<MeshFilter>().sharedMesh = villager;
        // Three slots in the order shirt, skin, pants.
        settler.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("settlerShirt"), Mat("settlerSkin"), Mat("settlerPants") };
        NavMeshAgent agent = settler.AddComponent<NavMeshAgent>();
        agent.speed = 3.5f;
        // The agent starts disabled on the template.
        agent.enabled = false;
        // The clip's events: DisableThis at its start and DeleteSettler at its end.
        settler.AddComponent<Animation>().AddClip("settlerDeath", 1f, go => Engine.Send(go, "DeleteSettler"), go => Engine.Send(go, "DisableThis"));
        settler.AddComponent<SettlerNames>();

        // settlerMesh is the same Mesh object that the MeshFilter holds; the other meshes and the
        // materials are separate per job and colour.
        SettlerCore core = settler.AddComponent<SettlerCore>();
        core.hp = 100f;
        core.settlerMesh = villager;
        core.shopOwnerMesh = new Mesh { name = "shopOwnerMesh" };
        core.farmerMesh = new Mesh { name = "farmerMesh" };
        core.priestMesh = new Mesh { name = "priestMesh" };
        core.skinMat = Mat("skin");
        core.shopApronMat = Mat("shopApron");
        core.farmerHatMat = Mat("farmerHat");
        core.priestClothesMat = Mat("priestClothes");
        core.shirtColor1 = Mat("shirtRed");
        core.shirtColor2 = Mat("shirtBlue");
        core.shirtColor3 = Mat("shirtGreen");
        core.pantColor1 = Mat("pantsBrown");
        core.pantColor2 = Mat("pantsGrey");
        core.pantColor3 = Mat("pantsBlack");
        core.playerFollowerMat = Mat("playerFollower");
        core.enemyFollowerMat = Mat("enemyFollower");
        core.neutralFollowerMat = Mat("neutralFollower");

        settler.AddComponent<WanderCode>().wanderLimitFromCore = 20f;
        settler.AddComponent<ChattingCode>().chatIcon = chat;
        // Each of the seven job scripts is added disabled; AddComponent(Type) returns a Component,
        // hence the cast to Behaviour to reach enabled.
        foreach (Type job in new[] { typeof(PriestScript), typeof(ShopkeeperScript), typeof(WellWorkerScript), typeof(ForesterScript),
            typeof(MinerScript), typeof(StoneMasonScript), typeof(FarmerScript) })
        {
            ((Behaviour)settler.AddComponent(job)).enabled = false;
        }
    }

    // ---- buildings, their ghosts and the city's checkers ----

    static void Buildings()
    {
        // Indexed alongside home1 to home3, so home1 is titled "Small House" and home3 "Large
        // House".
        string[] houseNames = { "Small House", "House", "Large House" };
        GameObject[] homes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string name = "home" + (i + 1);
            // For i = 1: name "home2", path "Buildings/Residential/home2", footprint 6, 50 wood,
            // 20 stone, title "House".
            homes[i] = Building<HouseCode>(name, "Buildings/Residential/" + name, 6, 50, 20, houseNames[i],
                "Houses settlers. Two or three people move in.");
            homes[i].GetComponent<HouseCode>().settlerToSpawn = settler;
        }

        // obstacle: false leaves the farm without a NavMeshObstacle.
        GameObject farm = Building<FarmCode>("farm1", "Buildings/Raw Materials/Farms/farm1", 10, 60, 10, "Farm",
            "Farmers grow crops here, harvested into food.", obstacle: false);
        // The crop is a child of the farm template, so it is copied with every farm.
        GameObject crop = Build.Obj("crop", farm.transform);
        Looks(crop, "crop");
        FarmCode farmCode = farm.GetComponent<FarmCode>();
        farmCode.childPlantObject = crop;
        farmCode.targetPlantScaleSize = 1f;

        // meshCollider adds the disabled hull; work sets the radius sprite and its scale on the
        // script and hands the sprite to the ghost.
        GameObject lumberyard = Building<LumberyardCode>("lumberyard1", "Buildings/Raw Materials/Lumberyard/lumberyard1", 8, 80, 20,
            "Lumberyard", "Foresters cut the trees around it into wood.", meshCollider: true, work: true);
        lumberyard.GetComponent<LumberyardCode>().lumberyardRadius = WorkRadius;
        GameObject mine = Building<MetalMineCode>("metalMine1", "Buildings/Raw Materials/Metal Mine/metalMine1", 8, 100, 60,
            "Metal Mine", "Miners dig the ore around it into metal.", work: true);
        mine.GetComponent<MetalMineCode>().metalMineRadius = WorkRadius;
        GameObject quarry = Building<StoneQuarryCode>("StoneQuarry", "Buildings/Raw Materials/Stone Quarry/StoneQuarry", 10, 100, 20,
            "Stone Quarry", "Stonemasons cut the rocks around it into stone.", work: true);
        quarry.GetComponent<StoneQuarryCode>().stoneQuarryRadius = WorkRadius;
        GameObject well = Building<wellCode>("smallWell1", "Buildings/City Services/Wells/smallWell1", 4, 40, 60,
            "Small Well", "Well workers put out fires.");
        // The two shop models share costs, texts and a storage cap of 50; the market's cap is 150.
        GameObject shop1 = Building<ShopCode>("shop1", "Buildings/Commercial/shop1", 6, 80, 40, "Shop",
            "A shopkeeper earns gold from the population and trades goods.");
        GameObject shop2 = Building<ShopCode>("shop2", "Buildings/Commercial/shop2", 6, 80, 40, "Shop",
            "A shopkeeper earns gold from the population and trades goods.");
        shop1.GetComponent<ShopCode>().marketStorageCap = 50;
        shop2.GetComponent<ShopCode>().marketStorageCap = 50;
        GameObject market = Building<MarketCode>("market1", "Buildings/Commercial/market1", 10, 150, 100, "Market",
            "Merchants earn gold and trade goods in bulk.", meshCollider: true);
        market.GetComponent<MarketCode>().marketStorageCap = 150;
        GameObject temple = Building<SmallTempleCode>("smallTemple1", "Buildings/Religious/smallTemple1", 8, 120, 150,
            "Small Temple", "Priests strengthen the faith of your believers.");
        temple.GetComponent<SmallTempleCode>().faithModifier = 1.5f;

        // Roads skip Building<T>: tagged Road, left on the default layer, no NavMeshObstacle or
        // hp, and a stone cost of 5 only.
        foreach (string road in new[] { "roadStraight", "roadLeftTurn", "roadRightTurn" })
        {
            GameObject r = Make(road, "Buildings/Infrastructure/Dirt Roads/" + road);
            r.tag = "Road";
            Looks(r, "dirtRoad");
            Box(r, Vector3.one * 4);
            // Unlike Building<T>'s hull, this one is also made convex; both start disabled.
            Hull(r).convex = true;
            dirtRoadCode code = r.AddComponent<dirtRoadCode>();
            code.demolishPuff = puff;
            code.stoneCost = 5;
            // Stored as "Ghost/roadStraight" and so on, the keys MainScene's road Items request.
            Ghost(road, r, 4, 0, 5, "Dirt Road", "A road for your settlers.", onRoad: true);
        }

        // The start: the ring places the plaza, which carries the city's growth.
        GameObject plaza = Make("mainPlaza", "Buildings/Infrastructure/Plazas/mainPlaza");
        // The plaza takes the Building tag and layer by hand, but gets neither costs nor a ghost,
        // since the ring places it.
        plaza.tag = "Building";
        plaza.layer = BuildingLayer;
        Looks(plaza, "plazaStone");
        Box(plaza, Vector3.one * 12);
        Hull(plaza);
        plaza.AddComponent<NavMeshObstacle>().size = Vector3.one * 12;
        plaza.AddComponent<plazaCode>();
        CityCore city = plaza.AddComponent<CityCore>();
        city.buildingRate = 10;
        // Each checker probes a square of the given footprint: 6 for houses and shops, 8 for the
        // temple.
        city.house1Checker = Checker(homes[0], 6);
        city.house2Checker = Checker(homes[1], 6);
        city.house3Checker = Checker(homes[2], 6);
        city.shop1Checker = Checker(shop1, 6);
        city.shop2Checker = Checker(shop2, 6);
        city.smallChurch1Checker = Checker(temple, 8);

        // Registered under its Resources path; its radius-8 sphere and Rigidbody let it report
        // collisions.
        GameObject ring = SpriteTemplate("mainPlazaCollisionChecker", "Buildings/Starting Location/mainPlazaCollisionChecker");
        ring.AddComponent<SphereCollider>().radius = 8;
        Body(ring);
        landerIndicatorCode lander = ring.AddComponent<landerIndicatorCode>();
        lander.startingBuilding = plaza;
        // Unity serializes arrays as empty, never null.
        lander.hideableUI = new GameObject[0];
    }

    /// <summary>
    /// A Building-tagged template on layer 11: model with two material slots (slot 1 the roof),
    /// a cube BoxCollider of the footprint, an optional (disabled) MeshCollider where its
    /// ChangeObjectModel needs one, a NavMeshObstacle, then its XCode script with hp, costs, texts, icon and puff.
    /// Also builds its build-menu ghost "Ghost/name".
    /// </summary>
    static GameObject Building<T>(string name, string path, float footprint, float wood, float stone, string title, string info,
        bool meshCollider = false, bool obstacle = true, bool work = false) where T : MonoBehaviour
    {
        GameObject go = Make(name, path);
        go.tag = "Building";
        go.layer = BuildingLayer;
        // Slot 0 is named name + "Walls" and slot 1 name + "Roof", e.g. farm1Walls and farm1Roof.
        Looks(go, name + "Walls", name + "Roof");
        Box(go, Vector3.one * footprint);
        if (meshCollider) Hull(go);
        if (obstacle) go.AddComponent<NavMeshObstacle>().size = Vector3.one * footprint;
        T code = go.AddComponent<T>();
        // Every T must declare hp, buildingName, woodCost, stoneCost, selectionIcon and
        // demolishPuff as public fields, or Set throws; the value's type must match the field's
        // for SetValue to accept it.
        Set(code, "hp", 100f);
        Set(code, "buildingName", title);
        Set(code, "buildingInfo", info, optional: true);
        Set(code, "woodCost", wood);
        Set(code, "stoneCost", stone);
        Set(code, "selectionIcon", icon);
        Set(code, "demolishPuff", puff);
        Set(code, "roofColor1", Mat("roofRed"), optional: true);
        Set(code, "roofColor2", Mat("roofBlue"), optional: true);
        Set(code, "roofColor3", Mat("roofGreen"), optional: true);
        if (work)
        {
            Set(code, "workRadiusAnimation", radius);
            // 2 × 20 = 40 scales the 1-unit sprite to the work circle's diameter.
            Set(code, "workRadiusScaleCorrector", 2 * WorkRadius);
        }
        Ghost(name, go, footprint, wood, stone, title, info, work ? radius : null);
        return go;
    }

    /// <summary>The build menu's ghost: follows the cursor, tints red or green, places the building.</summary>
    static void Ghost(string name, GameObject building, float footprint, float wood, float stone, string title, string info,
        GameObject workRadius = null, bool onRoad = false)
    {
        // Path null, so the ghost is kept only under "Ghost/" + name, and Build.Prefab registers
        // nothing with Resources.
        GameObject ghost = Make(name + "Ghost", null, "Ghost/" + name);
        Looks(ghost, name + "GhostWalls", name + "GhostRoof");
        Box(ghost, Vector3.one * footprint);
        Body(ghost);
        placeStartPlazaCode code = ghost.AddComponent<placeStartPlazaCode>();
        code.buildingToPlace = building;
        code.buildPuffParticles = puff;
        code.workRadiusIfNecessary = workRadius;
        // Set to 40 even when workRadius is null.
        code.workRadiusScaleCorrector = 2 * WorkRadius;
        code.woodCost = wood;
        code.stoneCost = stone;
        code.canPlaceOnRoad = onRoad;
        code.defaultTitleHoverText = title;
        // For the farm this gives the info text, a line break, then "Cost: 60 wood, 10 stone".
        code.defaultSubHoverText = info + "\nCost: " + wood + " wood, " + stone + " stone";
    }

    /// <summary>
    /// A city checker: a Y-up probe that builds its structure if nothing is in the way after 0.5 s.
    /// It collides but sits on the "Ignore Raycast" layer 2, so clicks go through it.
    /// </summary>
    static GameObject Checker(GameObject structure, float footprint)
    {
        // No path or key, so it is stored under its name, e.g. "home1Checker".
        GameObject checker = Make(structure.name + "Checker");
        checker.layer = 2;
        // Ten units tall, so it also meets taller objects standing in the footprint.
        Box(checker, new Vector3(footprint, 10, footprint));
        Body(checker);
        CollisionCheckerCode code = checker.AddComponent<CollisionCheckerCode>();
        code.structureToBuild = structure;
        // The checker's field points at its own template.
        code.collisionChecker = checker;
        code.rotationCorrector = -90;
        return checker;
    }

    // ---- disasters and god powers ----

    static void Disasters()
    {
        // Stored only under "Fire", not under its name "fire".
        GameObject fire = Make("fire", null, "Fire");
        fire.AddComponent<SphereCollider>().radius = 8;
        Body(fire);
        Particles(fire);
        // fireObject points at the fire template itself.
        fire.AddComponent<fireControllerScript>().fireObject = fire;

        GameObject swarm = Make("locustSwarm", null, "LocustSwarm");
        Particles(swarm);
        swarm.AddComponent<locustSwarmControllerScript>();

        // Keyed only by name; the meteor reaches it through meteorScript.meteorExplosion.
        GameObject explosion = Make("meteorExplosion");
        Particles(explosion);
        meteorExplosion blast = explosion.AddComponent<meteorExplosion>();
        blast.blastRadius = 15;
        blast.damageDealt = 50;
        blast.effectDuration = 3;

        GameObject meteor = Make("meteor");
        Looks(meteor, "meteorRock");
        meteor.AddComponent<Light>();
        meteor.AddComponent<SphereCollider>().radius = 1;
        // The only Body call with gravity on.
        Body(meteor, true);
        meteor.AddComponent<meteorScript>().meteorExplosion = explosion;

        // Stored under "MeteorTarget", the key MainScene gives GodPowerController.
        GameObject meteorTarget = SpriteTemplate("meteorTarget", null, "MeteorTarget");
        meteorTarget.AddComponent<SphereCollider>().radius = 2;
        Body(meteorTarget);
        meteorTargetIndicator meteorAim = meteorTarget.AddComponent<meteorTargetIndicator>();
        meteorAim.meteorToSpawn = meteor;
        meteorAim.hideableUI = new GameObject[0];

        GameObject rain = Make("rain");
        // The trigger sphere has radius 20 and the tag IgnoreOutsideCollisions.
        rain.tag = "IgnoreOutsideCollisions";
        SphereCollider area = rain.AddComponent<SphereCollider>();
        area.radius = 20;
        area.isTrigger = true;
        Particles(rain);
        // A 2-second fadeOut state whose callback sends SelfDestruct to the rain object.
        rain.AddComponent<Animator>().AddState("fadeOut", true, "fadeOut", 2f, go => Engine.Send(go, "SelfDestruct"));
        rain.AddComponent<rainPowerCode>().maxRainDuration = 20;
        rain.AddComponent<rainEffectCode>();

        GameObject rainTarget = SpriteTemplate("rainTarget", null, "RainTarget");
        rainTarget.AddComponent<SphereCollider>().radius = 2;
        Body(rainTarget);
        rainTargetIndicator rainAim = rainTarget.AddComponent<rainTargetIndicator>();
        rainAim.rainToSpawn = rain;
        rainAim.hideableUI = new GameObject[0];
    }

    // ---- small helpers ----

    /// <summary>A template root, registered under its Resources path (if any) and kept under its path and key.</summary>
    static GameObject Make(string name, string path = null, string key = null)
    {
        // Build.Prefab registers with Resources only when path is non-null.
        GameObject go = Build.Prefab(name, path);
        // Stored under path, else key, else name. Make("trees1", "Scenery/Vegetation/Pine/trees1")
        // uses the path only, and Make("buildPuff") uses the name only.
        all[path ?? key ?? name] = go;
        // With both a path and a key the template is reachable under both; with only a key this
        // repeats the line above.
        if (key != null) all[key] = go;
        return go;
    }

    /// <summary>
    /// Every call makes a new material, so two templates using "roofRed" hold distinct instances.
    /// </summary>
    static Material Mat(string name) => new Material { name = name };

    /// <summary>A blank model: a named mesh and one named material per slot.</summary>
    static void Looks(GameObject go, params string[] materials)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = go.name + "Mesh" };
        Material[] slots = new Material[materials.Length];
        // Slot order follows argument order, one material per name.
        for (int i = 0; i < slots.Length; i++) slots[i] = Mat(materials[i]);
        go.AddComponent<MeshRenderer>().sharedMaterials = slots;
    }

    static GameObject SpriteTemplate(string name, string path = null, string key = null)
    {
        GameObject go = Make(name, path, key);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return go;
    }

    /// <summary>
    /// A MeshCollider on the model's mesh, for ChangeObjectModel to read and write. It is disabled:
    /// the stand-in's mesh collider is a unit box, so the footprint BoxCollider does the colliding.
    /// </summary>
    static MeshCollider Hull(GameObject go)
    {
        MeshCollider hull = go.AddComponent<MeshCollider>();
        // Reads the MeshFilter that Looks adds, so Looks must run on the object first.
        hull.sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;
        hull.enabled = false;
        return hull;
    }

    /// <summary>
    /// The size is the collider's full edge lengths, e.g. Vector3.one * 6 for a 6-unit footprint.
    /// </summary>
    static void Box(GameObject go, Vector3 size) { go.AddComponent<BoxCollider>().size = size; }

    /// <summary>A Rigidbody so that collision messages flow; only the meteor falls.</summary>
    static void Body(GameObject go, bool gravity = false) { go.AddComponent<Rigidbody>().useGravity = gravity; }

    /// <summary>
    /// MainModule is a struct, but its setters write through to the ParticleSystem, so setting
    /// duration on the copy still takes effect.
    /// </summary>
    static void Particles(GameObject go)
    {
        ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
        main.duration = 1f;
    }

    /// <summary>
    /// Sets an inspector field that several unrelated building scripts declare alike; an optional
    /// one (buildingInfo, roof colours) is skipped where the script lacks it.
    /// </summary>
    static void Set(object target, string field, object value, bool optional = false)
    {
        // Finds only public instance fields, not properties or non-public fields.
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
        // A missing required field throws naming the type and field; a missing optional one leaves
        // f null, and the next line then does nothing.
        if (f == null && !optional) throw new MissingFieldException(target.GetType().Name, field);
        f?.SetValue(target, value);
    }
}
