/*
 * Stores the global game state and drives saving and loading. Start finds the Core Controller
 * object, takes its persistent data script, and starts a coroutine. While gameIsRunning is true,
 * that coroutine polls the static toSave and toLoad flags every 0.1 seconds. When a flag is set,
 * it runs this class's Save or Load, then the entity manager's, then clears the flag. Save and
 * Load exchange a fixed sequence of values with the slot's Game Data Manager file, so both must
 * keep the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameDataManagerScript : MonoBehaviour
{
    public CoreControllerScript coreController;

    public PersistentDataScript persDataManager;
    /// <summary>
    /// Not assigned in this class; SaveLoadCheck needs it to hold an EntityManagementScript.
    /// </summary>
    public GameObject entityManager;

    void Start()
    {
        coreController = GameObject.Find("Core Controller").GetComponent<CoreControllerScript>();
        persDataManager = GameObject.Find("Core Controller").GetComponent<CoreControllerScript>().persDataScript;

        // The loop runs only while gameIsRunning is true. Once it turns false, the coroutine ends
        // and this class does not start it again.
        StartCoroutine(SaveLoadCheck());
    }

    public void Save()
    {
        using (ES2Writer w = ES2Writer.Create(CoreControllerScript.saveSlotNumber + "Game Data Manager"))
        {
            //Saving Global Values

            w.Write(persDataManager.godName);
            w.Write(persDataManager.religionName);
            w.Write(persDataManager.regionName);
            w.Write(persDataManager.cityName);
            w.Write(persDataManager.gameDifficulty);
            w.Write(persDataManager.currentGameVersion);
            w.Write(GlobalResources.globalFood);
            w.Write(GlobalResources.globalGold);
            w.Write(GlobalResources.globalWood);
            w.Write(GlobalResources.globalStone);
            w.Write(GlobalResources.globalMetal);
            w.Write(GlobalResources.globalScience);
            w.Write(GlobalResources.globalWillpower);
            w.Write(GlobalResources.foodConsumptionRate);
            w.Write(Camera.main.transform.position);
            w.Write(Camera.main.transform.rotation);
            w.Save();
        }
    }

    public void Load()
    {
        using (ES2Reader r = ES2Reader.Create(CoreControllerScript.saveSlotNumber + "Game Data Manager"))
        {
            persDataManager.godName = r.Read<string>();
            persDataManager.religionName = r.Read<string>();
            persDataManager.regionName = r.Read<string>();
            persDataManager.cityName = r.Read<string>();
            persDataManager.gameDifficulty = r.Read<string>();
            // The stored version must still be read so the resource floats after it line up; it is
            // kept in a local and not applied.
            string currentGameVersion = r.Read<string>();
            GlobalResources.globalFood = r.Read<float>();
            GlobalResources.globalGold = r.Read<float>();
            GlobalResources.globalWood = r.Read<float>();
            GlobalResources.globalStone = r.Read<float>();
            GlobalResources.globalMetal = r.Read<float>();
            GlobalResources.globalScience = r.Read<float>();
            GlobalResources.globalWillpower = r.Read<float>();
            GlobalResources.foodConsumptionRate = r.Read<float>();
            Camera.main.transform.position = r.Read<Vector3>();
            Camera.main.transform.rotation = r.Read<Quaternion>();
        }
    }

    IEnumerator SaveLoadCheck()
    {
        while (CoreControllerScript.gameIsRunning == true)
        {
            if (CoreControllerScript.toSave == true)
            {
                Debug.Log("TO SAVE WAS TRUE, SO SAVING");
                // If both flags are set in one pass, the save runs before the load.
                Save();
                entityManager.GetComponent<EntityManagementScript>().Save();
                CoreControllerScript.toSave = false;
            }
            if (CoreControllerScript.toLoad == true)
            {
                // WaitForSeconds below counts scaled time, so with a timeScale of 0 the loop would
                // stall at its yield; loading restores normal speed first.
                Time.timeScale = 1f;
                Load();
                entityManager.GetComponent<EntityManagementScript>().Load();
                CoreControllerScript.toLoad = false;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
