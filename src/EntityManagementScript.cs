/*
 * Saves and rebuilds every world object: ground textures, trees, ore, stone, mountains, roads,
 * buildings and settlers. Each kind has its own public list, and everything goes into one entity
 * file per save slot. Save writes each list as a count followed by the records that each element's
 * own Save produces. Load reads the blocks back in the same order. For each record it instantiates
 * a prefab through the matching Create method, lets the new component read its record, and calls
 * ChangeObjectModel so the mesh fits the loaded name. GameDataManagerScript calls Save and Load
 * right after its own, so the block order must stay identical in both.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityManagementScript : MonoBehaviour
{
    // This lists all ground textures that are loaded in my game.

    public List<groundTextureCode> AllGroundTextures = new List<groundTextureCode>();

    // This lists all trees that are loaded in the game.

    public List<treeCode> AllTrees = new List<treeCode>();
    // This lists all ore that is loaded in the game.

    public List<oreCode> AllOre = new List<oreCode>();

    /// <summary>
    /// Save and Load go through these lists in declaration order. What matters is that the blocks
    /// in Save and Load stay in the same order as each other; the order of the fields themselves is
    /// not what the file depends on.
    /// </summary>
    public List<stoneCode> AllStone = new List<stoneCode>();

    public List<mountainCode> AllMountains = new List<mountainCode>();

    public List<dirtRoadCode> AllDirtRoads = new List<dirtRoadCode>();

    public List<plazaCode> AllPlazas = new List<plazaCode>();

    /// <summary>
    /// WellClassScript adds each well's wellCode component here in Awake and removes it when
    /// demolition finishes, so a demolished well drops out of the next save.
    /// </summary>
    public List<wellCode> AllWells = new List<wellCode>();

    public List<HouseCode> AllHouses = new List<HouseCode>();

    public List<FarmCode> AllFarms = new List<FarmCode>();
    public List<LumberyardCode> AllLumberyards = new List<LumberyardCode>();
    public List<MetalMineCode> AllMetalMines = new List<MetalMineCode>();
    public List<StoneQuarryCode> AllStoneQuarries = new List<StoneQuarryCode>();


    public List<ShopCode> AllShops = new List<ShopCode>();
    public List<MarketCode> AllMarkets = new List<MarketCode>();

    public List<SmallTempleCode> AllSmallTemples = new List<SmallTempleCode>();

    /// <summary>
    /// Settlers are the last block in the file, and Load creates them without calling
    /// ChangeObjectModel.
    /// </summary>
    public List<SettlerCore> AllSettlers = new List<SettlerCore>();


    void Start()
    {
    }

    /// <summary>
    /// Writes one block per list into the slot's entity file: an int count, then that many records.
    /// For example, 2 wells and no houses give …, 2, well A, well B, 0, …; the zero must still be
    /// written so Load finds the next count in the right place.
    /// </summary>
    public void Save()
    {
        // The file key joins the save slot number to a fixed name, so each slot keeps its own
        // entity file, separate from the Game Data Manager file written by GameDataManagerScript.
        using (ES2Writer w = ES2Writer.Create(CoreControllerScript.saveSlotNumber + "Entity Manager"))
        {

            // all GroundTextures
            w.Write(AllGroundTextures.Count);
            for (int i = 0; i < AllGroundTextures.Count; i++)
            {
                // Each element writes its own record. The class that Load creates for this block
                // must read back exactly the same values, or every later block is misread.
                AllGroundTextures[i].Save(w);
            }


            // all Trees

            w.Write(AllTrees.Count);
            for (int i = 0; i < AllTrees.Count; i++)
            {
                AllTrees[i].Save(w);
            }

            // all Oress

            w.Write(AllOre.Count);
            for (int i = 0; i < AllOre.Count; i++)
            {
                AllOre[i].Save(w);
            }

            // all Stone

            w.Write(AllStone.Count);
            for (int i = 0; i < AllStone.Count; i++)
            {
                AllStone[i].Save(w);
            }

            // all Mountains

            w.Write(AllMountains.Count);
            for (int i = 0; i < AllMountains.Count; i++)
            {
                AllMountains[i].Save(w);
            }

            // all DirtRoads

            w.Write(AllDirtRoads.Count);
            for (int i = 0; i < AllDirtRoads.Count; i++)
            {
                AllDirtRoads[i].Save(w);
            }

            // all Plazas

            w.Write(AllPlazas.Count);
            for (int i = 0; i < AllPlazas.Count; i++)
            {
                AllPlazas[i].Save(w);
            }

            // all Wells

            w.Write(AllWells.Count);
            for (int i = 0; i < AllWells.Count; i++)
            {
                AllWells[i].Save(w);
            }

            // all Houses

            w.Write(AllHouses.Count);
            for (int i = 0; i < AllHouses.Count; i++)
            {
                AllHouses[i].Save(w);
            }


            // all Farms

            w.Write(AllFarms.Count);
            for (int i = 0; i < AllFarms.Count; i++)
            {
                AllFarms[i].Save(w);
            }

            // all Lumberyards

            w.Write(AllLumberyards.Count);
            for (int i = 0; i < AllLumberyards.Count; i++)
            {
                AllLumberyards[i].Save(w);
            }

            // all Metal Mines

            w.Write(AllMetalMines.Count);
            for (int i = 0; i < AllMetalMines.Count; i++)
            {
                AllMetalMines[i].Save(w);
            }

            // all Stone Quarries

            w.Write(AllStoneQuarries.Count);
            for (int i = 0; i < AllStoneQuarries.Count; i++)
            {
                AllStoneQuarries[i].Save(w);
            }


            // all Shops

            w.Write(AllShops.Count);
            for (int i = 0; i < AllShops.Count; i++)
            {
                AllShops[i].Save(w);
            }

            // all Market

            w.Write(AllMarkets.Count);
            for (int i = 0; i < AllMarkets.Count; i++)
            {
                AllMarkets[i].Save(w);
            }

            // all Small Temple

            w.Write(AllSmallTemples.Count);
            for (int i = 0; i < AllSmallTemples.Count; i++)
            {
                AllSmallTemples[i].Save(w);
            }

            // all Settlers

            w.Write(AllSettlers.Count);
            for (int i = 0; i < AllSettlers.Count; i++)
            {
                AllSettlers[i].Save(w);
                Debug.Log("Saved settler number " + AllSettlers[i]);
            }
            // Commits everything written above to the slot's file; it comes last so every block is
            // included.
            w.Save();
        }
    }

    /// <summary>
    /// Rebuilds the world by reading the blocks in exactly the order Save wrote them. Each block
    /// starts with its count, and each record becomes a freshly instantiated prefab whose component
    /// reads its own fields. A single read out of place shifts every value after it.
    /// </summary>
    public void Load()
    {
        // Uses the same key as Save, so it opens the entity file of the current save slot.
        using (ES2Reader r = ES2Reader.Create(CoreControllerScript.saveSlotNumber + "Entity Manager"))
        {

            // all GroundTextures

            int countOfGroundTextures = r.Read<int>();

            // Example: a count of 3 creates three objects from groundTexture1. If one record holds
            // the name groundTexture3, Load renames that object and ChangeObjectModel then swaps
            // in groundTexture3's mesh and material. With a count of 0 the loop is skipped, and
            // the next read starts the trees block.
            for (int i = 0; i < countOfGroundTextures; i++)
            {
                // GroundTextureClassScript's Awake runs during this Instantiate: it adds the
                // object to AllGroundTextures and gives it a random scale, which the Load call
                // below overwrites with the saved one.
                GroundTextureClassScript newGroundTextureClass = CreateGroundTexture("groundTexture1");
                newGroundTextureClass.Load(r);
                // Must come after Load, because the model is chosen from transform.name, which
                // Load has only just set.
                newGroundTextureClass.ChangeObjectModel();
            }


            // all Trees

            int countOfTrees = r.Read<int>();

            for (int i = 0; i < countOfTrees; i++)
            {
                // Every tree starts from the trees1 prefab; the saved record then sets its name,
                // transform and model.
                TreeClassScript newTreeClass = CreateTree("trees1");
                newTreeClass.Load(r);
                newTreeClass.ChangeObjectModel();
            }

            // all Ores

            int countOfOre = r.Read<int>();

            for (int i = 0; i < countOfOre; i++)
            {
                OreClassScript newOreClass = CreateOre("ore1");
                newOreClass.Load(r);
                newOreClass.ChangeObjectModel();
            }

            // all Stone

            int countOfStone = r.Read<int>();

            for (int i = 0; i < countOfStone; i++)
            {
                StoneClassScript newStoneClass = CreateStone("stone1");
                newStoneClass.Load(r);
                newStoneClass.ChangeObjectModel();
            }

            // all Mountains

            int countOfMountains = r.Read<int>();

            for (int i = 0; i < countOfMountains; i++)
            {
                MountainClassScript newMountainClass = CreateMountain("mountain1");
                newMountainClass.Load(r);
                newMountainClass.ChangeObjectModel();
            }

            // all DirtRoads


            int countOfDirtRoads = r.Read<int>();

            for (int i = 0; i < countOfDirtRoads; i++)
            {
                DirtRoadClassScript newDirtRoadClass = CreateDirtRoad("roadStraight");
                newDirtRoadClass.Load(r);
                newDirtRoadClass.ChangeObjectModel();
            }

            // all Plazas

            int countOfPlazas = r.Read<int>();

            for (int i = 0; i < countOfPlazas; i++)
            {
                PlazaClassScript newPlazaClass = CreatePlaza("mainPlaza");
                newPlazaClass.Load(r);
                newPlazaClass.ChangeObjectModel();
            }

            // all Wells

            int countOfWells = r.Read<int>();

            for (int i = 0; i < countOfWells; i++)
            {
                // WellClassScript's Awake has already added this well to AllWells. Its Load reads
                // transform and job values, and ChangeObjectModel acts only when the loaded name
                // is smallWell1.
                WellClassScript newWellClass = CreateWell("smallWell1");
                newWellClass.Load(r);
                newWellClass.ChangeObjectModel();
            }

            // all Houses


            int countOfHouses = r.Read<int>();

            for (int i = 0; i < countOfHouses; i++)
            {
                HouseClassScript newHouseClass = CreateHouse("home1");
                newHouseClass.Load(r);
                newHouseClass.ChangeObjectModel();
            }

            // all Farms


            int countOfFarms = r.Read<int>();

            for (int i = 0; i < countOfFarms; i++)
            {
                FarmClassScript newFarmClass = CreateFarm("farm1");
                newFarmClass.Load(r);
                newFarmClass.ChangeObjectModel();
            }

            // all Lumberyards


            int countOfLumberyards = r.Read<int>();

            for (int i = 0; i < countOfLumberyards; i++)
            {
                LumberyardClassScript newLumberyardClass = CreateLumberyard("lumberyard1");
                newLumberyardClass.Load(r);
                newLumberyardClass.ChangeObjectModel();
            }

            // all Metal Mines


            int countOfMetalMines = r.Read<int>();

            for (int i = 0; i < countOfMetalMines; i++)
            {
                MetalMineClassScript newMetalMineClass = CreateMetalMine("metalMine1");
                newMetalMineClass.Load(r);
                newMetalMineClass.ChangeObjectModel();
            }

            // all Stone Quarries


            int countOfStoneQuarries = r.Read<int>();

            for (int i = 0; i < countOfStoneQuarries; i++)
            {
                StoneQuarryClassScript newStoneQuarryClass = CreateStoneQuarry("StoneQuarry");
                newStoneQuarryClass.Load(r);
                newStoneQuarryClass.ChangeObjectModel();
            }


            // all Shops

            int countOfShops = r.Read<int>();

            for (int i = 0; i < countOfShops; i++)
            {
                ShopClassScript newShopClass = CreateShop("shop2");
                newShopClass.Load(r);
                newShopClass.ChangeObjectModel();
            }

            // all Markets

            int countOfMarkets = r.Read<int>();
            for (int i = 0; i < countOfMarkets; i++)
            {
                MarketClassScript newMarketClass = CreateMarket("market1");
                newMarketClass.Load(r);
                newMarketClass.ChangeObjectModel();
            }

            // all Small Temples

            int countOfSmallTemples = r.Read<int>();
            for (int i = 0; i < countOfSmallTemples; i++)
            {
                // Small temples are handled through SmallTempleCode, the same type that
                // AllSmallTemples holds and CreateSmallTemple returns.
                SmallTempleCode newSmallTempleClass = CreateSmallTemple("smallTemple1");
                newSmallTempleClass.Load(r);
                newSmallTempleClass.ChangeObjectModel();
            }

            // all Settlers

            int countOfSettlers = r.Read<int>();
            for (int i = 0; i < countOfSettlers; i++)
            {
                // Settlers take no prefab name and get no ChangeObjectModel call after Load.
                SettlerClassScript newSettlerClass = CreateSettler();
                newSettlerClass.Load(r);
                Debug.Log("Loaded settler number " + AllSettlers[i]);
            }
        }
    }

    /// <summary>
    /// Each Create method loads a prefab from a Resources folder, instantiates a copy and returns
    /// the requested script on it. If the path is missing, Resources.Load returns null and
    /// Instantiate fails. If the prefab lacks the script, the method returns null and the caller's
    /// Load call throws.
    /// </summary>
    public GroundTextureClassScript CreateGroundTexture(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Ground Texturing/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<GroundTextureClassScript>();
    }

    /// <summary>
    /// Trees come only from the Pine folder, so the name passed in must be a prefab stored there.
    /// </summary>
    public TreeClassScript CreateTree(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Vegetation/Pine/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<TreeClassScript>();
    }
    public OreClassScript CreateOre(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Ore/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<OreClassScript>();
    }
    public StoneClassScript CreateStone(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Stone/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<StoneClassScript>();
    }
    public MountainClassScript CreateMountain(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Scenery/Mountains/" + modelName);
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<MountainClassScript>();
    }

    public DirtRoadClassScript CreateDirtRoad(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Infrastructure/Dirt Roads/roadStraight");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<DirtRoadClassScript>();
    }
    public PlazaClassScript CreatePlaza(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Infrastructure/Plazas/mainPlaza");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<PlazaClassScript>();
    }

    public WellClassScript CreateWell(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/City Services/Wells/smallWell1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<WellClassScript>();
    }

    public HouseClassScript CreateHouse(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Residential/home1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<HouseClassScript>();
    }

    public FarmClassScript CreateFarm(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Raw Materials/Farms/farm1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<FarmClassScript>();
    }
    public LumberyardClassScript CreateLumberyard(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Raw Materials/Lumberyard/lumberyard1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<LumberyardClassScript>();
    }
    public MetalMineClassScript CreateMetalMine(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Raw Materials/Metal Mine/metalMine1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<MetalMineClassScript>();

    }
    public StoneQuarryClassScript CreateStoneQuarry(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Raw Materials/Stone Quarry/StoneQuarry");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<StoneQuarryClassScript>();
    }

    public ShopClassScript CreateShop(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Commercial/shop2");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<ShopClassScript>();
    }
    public MarketClassScript CreateMarket(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Commercial/market1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<MarketClassScript>();
    }

    public SmallTempleCode CreateSmallTemple(string modelName)
    {
        var loadedModel = Resources.Load<GameObject>("Buildings/Religious/smallTemple1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<SmallTempleCode>();
    }

    /// <summary>
    /// Every settler is spawned from the same People/settler1 prefab.
    /// </summary>
    public SettlerClassScript CreateSettler()
    {
        var loadedModel = Resources.Load<GameObject>("People/settler1");
        GameObject instantiatedModel = Instantiate(loadedModel);
        return instantiatedModel.GetComponent<SettlerClassScript>();
    }
}
