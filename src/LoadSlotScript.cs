/*
 * Drives one saved-game button in a load list, in both the main menu scene and the game scene.
 * Init finds that scene's controller, reads the slot's header values through ES2 and writes a
 * summary into the button label. A click asks the controller to load the slot, and DeleteSave
 * removes the slot and has the controller rebuild the buttons. Init must run first, because each
 * other method switches on currentScene and uses the controller Init found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadSlotScript : MonoBehaviour, IPointerDownHandler {

    public GameObject mainMenuController, coreGameController;

    public string currentScene;

    public PersistentDataScript persDataController;

    public Text saveSlotName;

    public Color loadButtonColor;

    /// <summary>
    /// This is the slot folder name: reads and deletes add "/" to it, while loads pass it with a
    /// trailing backslash.
    /// </summary>
    public string loadSlotNumber;
    public string godName, religionName, regionName, cityName, gameDifficulty, saveName, currentVersion;

    // Use this for initialization
    void Start () {
        loadButtonColor = gameObject.GetComponent<Image>().color;
    }

    public void Init()
    {
        // Only "mainmenu" and "mainscene" are handled, so in any other scene neither controller is
        // set and the switch-based methods do nothing.
        currentScene = SceneManager.GetActiveScene().name;
        switch (currentScene)
        {
            case "mainmenu":
                mainMenuController = GameObject.Find("MainMenuController");
                break;
            case "mainscene":
                coreGameController = GameObject.Find("Core Controller");
                break;
        }
        
        saveSlotName = this.gameObject.GetComponentInChildren<Text>();

        // ES2Reader reads values in sequence, so these six reads must keep the order in which the
        // values were written.
        using (ES2Reader gameDataReader = ES2Reader.Create(loadSlotNumber + "/Game Data Manager"))
        {
            godName = gameDataReader.Read<string>();
            religionName = gameDataReader.Read<string>();
            regionName = gameDataReader.Read<string>();
            cityName = gameDataReader.Read<string>();
            gameDifficulty = gameDataReader.Read<string>();
            currentVersion = gameDataReader.Read<string>();
            // For example, god "A", religion "B", region "C", city "D" and difficulty "Hard" give
            // "A and B", then a new line with "Region: C | City: D | Hard".
            saveName = godName + " and " + religionName + "\nRegion: " + regionName + " | City: " + cityName + " | " + gameDifficulty;
        }

        saveSlotName.text = saveName;
    }

    public void DeleteSave()
    {
        if (ES2.Exists(loadSlotNumber + "/") == true)
        {
            ES2.Delete(loadSlotNumber + "/");
            switch (currentScene)
            {
                case "mainmenu":
                    mainMenuController.GetComponent<MainMenuController>().RecreateLoadSlotButtons();
                    break;
                case "mainscene":
                    coreGameController.GetComponent<CoreControllerScript>().RecreateLoadSlotButtons();
                    break;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        switch (currentScene)
        {
            case "mainmenu":
                mainMenuController.GetComponent<MainMenuController>().StartLoadGame(loadSlotNumber + "\\");
                break;
            case "mainscene":
                coreGameController.GetComponent<CoreControllerScript>().PauseStartLoadGame(loadSlotNumber + "\\");
                break;
        }
    }

    public void CheckGameVersion()
    {
        switch (currentScene)
        {
            case "mainmenu":
                // A version mismatch turns the button red and replaces its label with a warning,
                // but the slot can still be clicked to load.
                if (currentVersion != mainMenuController.GetComponent<MainMenuController>().gameVersion)
                {
                    gameObject.GetComponent<Image>().color = Color.red;
                    GetComponentInChildren<Text>().text = "THIS SAVE'S VERSION IS DIFFERENT THAN THE CURRENT - ERRORS MAY OCCUR - CLICK TO PROCEED";
                }
                else
                {
                    Debug.Log("The version is the same");
                }
                break;
            case "mainscene":
                if (currentVersion != coreGameController.GetComponent<CoreControllerScript>().gameVersion)
                {
                    gameObject.GetComponent<Image>().color = Color.red;
                    GetComponentInChildren<Text>().text = "THIS SAVE'S VERSION IS DIFFERENT THAN THE CURRENT - ERRORS MAY OCCUR - CLICK TO PROCEED";
                }
                break;
        }
    }

    public void ExitCheckGameVersionHover()
    {
        // Rerunning Init rereads the save header and restores the summary text that the warning
        // replaced; the colour saved in Start is then put back.
        Init();
        gameObject.GetComponent<Image>().color = loadButtonColor;
    }
}
