using UnityEngine;

/// <summary>
/// This object survives scene changes, so the settings chosen before a map loads are still there
/// after it loads.
/// </summary>
public class PersistentDataScript : MonoBehaviour
{
    public bool toCreateNewSaveSlot;
    public bool toCreateStartingIndicator = true; 
    ////////////////////////////////////////
    /// 
    ///// These are Game Setting Creation variables which determine the nature of the game being loaded onto 
    ///// a selected save slot.
    //// 
    /// 
    public bool genNewMap;
    public string regionName;
    public string cityName;
    public string godName;
    public string religionName;
    public string saveSlot;
    public string gameDifficulty;
    public string currentGameVersion;
    public bool isLoading;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

   }
