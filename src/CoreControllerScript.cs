using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets up a new or loaded map, keeps the save slot, and runs pause, load menu and UI toggle; the
/// static flags are read by other scripts and reset in Awake on every scene load.
/// </summary>
public class CoreControllerScript : MonoBehaviour {
    public GameObject envGenObject;
    public GameObject persistentDataManager;
    public PersistentDataScript persDataScript;
    public string gameVersion;

    public static bool gameIsRunning; //This should be set to false when a player LOSES
    public static bool gameIsPaused;
    public static bool toCreateStartingIndicator;
    public static bool toSave;
    public static bool toLoad;
    public static string saveName;
    public static string saveSlotNumber;
    public GameObject[] saveSlots;


    //--This is the Main UI. If one of the following objects is null (except Build-Options, Start schould only fail for BuildOptions)
    //then there is no UI existent or something went wrong. I suggest to log an error then, so we can make sure this error won't create
    //any problems. This is just my advice to you guys :D
    public GameObject inGameUICanvas;
    public GameObject pauseMenuUICanvas;
    public CanvasGroup inGameUICanvasGroup;
    public CanvasGroup pauseMenuUICanvasGroup;
    public static bool showingBuildOptions;

    //--Pause Menu
    public GameObject logo;
    public GameObject saveGameButton;
    public GameObject loadGameButton;
    public GameObject quitGameButton;
    public GameObject loadMenuBack;
    public GameObject loadReturnButton;

    //Load Game Stuff
    public GameObject scrollBarForLoadSlots;
    public List<GameObject> allLoadSlotButtons = new List<GameObject>();

    //Info Boxes
    public GameObject inGameAudioController;

    void Awake () {
        //--An instance of the persistentManager is created before going into the scene.
        persistentDataManager = GameObject.Find("PersistentDataManager(Clone)");
        if(persistentDataManager == null) { //Creates an empty instance of "persistentDataManager" if not already present.
            GameObject persistentDataPrefab = Resources.Load<GameObject>("Core/Data Management/PersistentDataManager");
            GameObject persistentDataInstance = Instantiate(persistentDataPrefab);
            persDataScript = persistentDataInstance.GetComponent<PersistentDataScript>();
        } else { //The "if" is there so that the script can find any changes to "persDataScript" itself and doesn't need to launch an instance of it.
            persDataScript = persistentDataManager.GetComponent<PersistentDataScript>();
        }

        // A new map gets generated terrain, a start indicator and a fresh save slot; otherwise the
        // chosen slot is reused and loading is signalled.
        if (persDataScript.genNewMap) {
            GenNewMap();
            GenStartIndicator();
            saveSlotNumber = CreateSaveSlot();
        } else {
            saveSlotNumber = persDataScript.saveSlot;
            // FixedUpdate turns this into the static toLoad flag on the next physics step, when
            // the other objects already exist.
            persDataScript.isLoading = true;
        }

        inGameUICanvas = GameObject.Find("InGameUICanvas");
        inGameUICanvasGroup = inGameUICanvas.GetComponent<CanvasGroup>();
        pauseMenuUICanvas = GameObject.Find("PauseCanvas");
        pauseMenuUICanvasGroup = pauseMenuUICanvas.GetComponent<CanvasGroup>();

        //--Audio
        inGameAudioController = GameObject.Find("inGameSoundController");

        //--Setting out Hidden Variables
        showingBuildOptions = false; //This will be true if the player opens the BuildOptions with T
        gameIsPaused = false;
        gameIsRunning = true;
        toSave = false;
        toLoad = false;
        // Built from data that ReturnToMainMenu clears, so it only holds valid values between the
        // menu and this scene.
        saveName = persDataScript.cityName + " and the " + persDataScript.religionName;
        gameVersion = persDataScript.currentGameVersion; //This is set in the "VersionCode.cs" script.
    }

	// Use this for initialization
	void Start () {
        StartCoroutine(CheckForPause());
        StartCoroutine(CheckForButtonPresses());
    }

    void FixedUpdate() {
        if (persDataScript.isLoading) { //Tells every script to start loading in their specific data.
            toLoad = true;
            persDataScript.isLoading = false;
        }
    }

    public void GenNewMap() {
        Instantiate(envGenObject);
        persDataScript.genNewMap = false;
    }

    public void GenStartIndicator() {
        GameObject ringLocationPrefab = Resources.Load<GameObject>("Buildings/Starting Location/mainPlazaCollisionChecker");
        Instantiate(ringLocationPrefab);
    }

    public void PauseGame() {
        if (gameIsPaused == true) {
            Time.timeScale = 1f;
            gameIsPaused = false;
            GlobalResources.canInteractWithWorld = true;
            inGameUICanvasGroup.alpha = 1.0f;
            inGameUICanvasGroup.interactable = true;
            inGameUICanvasGroup.blocksRaycasts = true;
            pauseMenuUICanvasGroup.alpha = 0.0f;
            pauseMenuUICanvasGroup.interactable = false;
            pauseMenuUICanvasGroup.blocksRaycasts = false;
        } else {
            // The pause slows time to a tenth instead of stopping it, so coroutines and physics
            // keep running at low speed.
            Time.timeScale = 0.1f;
            gameIsPaused = true;
            GlobalResources.canInteractWithWorld = false;
            inGameAudioController.GetComponent<inGameSoundControllerScript>().MenuOpenSoundEffect1();
            inGameUICanvasGroup.alpha = 0.0f;
            inGameUICanvasGroup.interactable = false;
            inGameUICanvasGroup.blocksRaycasts = false;
            pauseMenuUICanvasGroup.alpha = 1.0f;
            pauseMenuUICanvasGroup.interactable = true;
            pauseMenuUICanvasGroup.blocksRaycasts = true;
        }
    }

    public void PauseSaveGame () {
        toSave = true;
        Debug.Log("SAVING");
    }

    public void PauseLoadGame () {
        StartMenuTransitionLoad();
    }

    public void PauseStartLoadGame (string saveSlotNum) {
        // The pause's slow time would carry over into the loaded game, as in ReturnToMainMenu.
        Time.timeScale = 1f;
        persDataScript.genNewMap = false;
        persDataScript.saveSlot = saveSlotNum;
        // genNewMap was set to false just above, so the scene always reloads and the static
        // follower and willpower totals start again from zero for the settlers being loaded.
        if (persDataScript.genNewMap == false) {
            SceneManager.LoadScene("mainscene");
            persDataScript.genNewMap = false;
            GlobalResources.followers = 0;
            GlobalResources.willPowerGainPerSecond = 0;
        }
    }

    public void StartMenuTransitionLoad () {

        logo.GetComponent<Animator>().SetBool("logoSlideLeft", true);
        logo.GetComponent<Animator>().SetBool("logoSlideCenter", false);
        saveGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = false;
        saveGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        saveGameButton.SetActive(false);
        loadGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = false;
        loadGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        loadGameButton.SetActive(false);
        quitGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = false;
        quitGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        quitGameButton.SetActive(false);
        loadMenuBack.GetComponent<Animator>().SetBool("isVisible", true);
        // Turned off and back on again right away, which leaves the return button interactable.
        loadReturnButton.GetComponent<UnityEngine.UI.Button>().interactable = false; //This is to avoid the scrollbar to work
        loadReturnButton.GetComponent<UnityEngine.UI.Button>().interactable = true; //this is to re-enable it.
        RecreateLoadSlotButtons();
    }

    public void StartMenuTransitionReturnToMain () {
        DeleteLoadSlotButtons();
        logo.GetComponent<Animator>().SetBool("logoSlideLeft", false);
        logo.GetComponent<Animator>().SetBool("logoSlideCenter", true);
        saveGameButton.SetActive(true);
        saveGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = true;
        saveGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        loadGameButton.SetActive(true);
        loadGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = true;
        loadGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        quitGameButton.SetActive(true);
        quitGameButton.GetComponentInParent<UnityEngine.UI.Button>().interactable = true;
        quitGameButton.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
        loadMenuBack.GetComponent<Animator>().SetBool("isVisible", false);
    }

    public void CreateLoadSlotButtons () {

        //--Loading could probably be improved by loading from a search for the directory of saves directly instead of iterating through each file.
        for (int i = 0; i < 1000; i++) { //Fine, then there is just a limit of 1000 saveslots availablt... I don't think this will become a problem anytime soon.
            if (ES2.Exists(i.ToString() + "/")) {
                GameObject loadSlotPrefab = Resources.Load<GameObject>("UI/GUI/Main Menu/loadSlotButton");
                GameObject newButton = GameObject.Instantiate(loadSlotPrefab, scrollBarForLoadSlots.transform);
                LoadSlotScript loadSlotRef = newButton.GetComponent<LoadSlotScript>();
                loadSlotRef.loadSlotNumber = i.ToString();
                loadSlotRef.Init();
                allLoadSlotButtons.Add(newButton);
            } else {
                break;
            }
        }
    }

    public void ReturnToMainMenu () {
        Time.timeScale = 1;
        persDataScript.toCreateNewSaveSlot = false;
        persDataScript.genNewMap = false;
        persDataScript.toCreateStartingIndicator = true;
        persDataScript.regionName = null;
        persDataScript.cityName = null;
        persDataScript.godName = null;
        persDataScript.religionName = null;
        persDataScript.saveSlot = null;
        persDataScript.gameDifficulty = null;
        persDataScript.isLoading = false;
        SceneManager.LoadScene("mainmenu");

    }

    public void RecreateLoadSlotButtons() {

        // Clears all tagged slot buttons first; unlike CreateLoadSlotButtons, this loop checks all
        // 1000 numbers and so also lists slots after a gap.
        saveSlots = GameObject.FindGameObjectsWithTag("Save Slot");
        foreach (GameObject go in saveSlots) {
            Destroy(go);
        }

        //--Loading could probably be improved by loading from a search for the directory of saves directly instead of iterating through each file.
        for (int i = 0; i < 1000; i++) { //Fine, then there is just a limit of 1000 saveslots availablt... I don't think this will become a problem anytime soon.
            if (ES2.Exists(i.ToString() + "/")) {
                GameObject loadSlotPrefab = Resources.Load<GameObject>("UI/GUI/Main Menu/loadSlotButton");
                GameObject newButton = GameObject.Instantiate(loadSlotPrefab, scrollBarForLoadSlots.transform);
                LoadSlotScript loadSlotRef = newButton.GetComponent<LoadSlotScript>();
                loadSlotRef.loadSlotNumber = i.ToString();
                loadSlotRef.Init();
                allLoadSlotButtons.Add(newButton);
            }
        }

    }

    public void DeleteLoadSlotButtons() {
        // Counts down so that RemoveAt never moves entries that have not been visited yet.
        for (int i = allLoadSlotButtons.Count - 1; i >= 0; i--) {
            Destroy(allLoadSlotButtons[i]);
            allLoadSlotButtons.RemoveAt(i);
        }
    }

    public void PauseQuitGame () {
        Application.Quit();
    }

    public string CreateSaveSlot () {
        // Picks the lowest free number from 0 to 999 and keeps the trailing "/" that ES2.Exists
        // checks against; if all are used or no new slot was asked for, the current static value
        // comes back unchanged.
        if (persDataScript.toCreateNewSaveSlot == true) {
            for (int i = 0; i < 1000; i++) {
                if (ES2.Exists(i.ToString() + "/") == false) {
                    saveSlotNumber = i.ToString() + "/";
                    persDataScript.toCreateNewSaveSlot = false;
                    break;
                }
            }
            return saveSlotNumber;
        } else {
            return saveSlotNumber;
        }
    }

    //--Enumerators
    IEnumerator CheckForPause () {
        while (gameIsRunning == true) {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                PauseGame();
            }
            // Such a short wait means this runs once per frame; under the 0.1 timescale the pause
            // key still works because the wait is scaled.
            yield return new WaitForSeconds(0.001f);
        }
    }

    IEnumerator CheckForButtonPresses () {
        //The main "Take your god hand and build" UI can be turned off/on by the user with the "F7" button.
        while (gameIsRunning) {
            if(Input.GetKeyUp(KeyCode.F7)) { //toggles the main UI
                if (inGameUICanvas.activeSelf) {
                    inGameUICanvas.SetActive(false);
                } else {
                    inGameUICanvas.SetActive(true);
                }
                
            }
            yield return new WaitForSeconds(0.001f);
        }
    }


}
