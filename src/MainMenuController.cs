using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main menu driver that opens and closes the new game, load and options submenus, builds one load
/// button per existing save slot and hands the chosen names or slot to the persistent data object
/// before loading "mainscene".
/// </summary>
public class MainMenuController : MonoBehaviour
{
    PersistentDataScript persDataScript;
    public Scene currentScene;

    /// <summary>
    /// Static, so other scripts can read it without a reference; only ever set to true here.
    /// </summary>
    public static bool inMainMenu;
    public GameObject scrollBarForLoadSlots;
    public string gameVersion;

    public GameObject persistentDataManager;
    public GameObject logo;
    public GameObject invalidEntryText;
    public GameObject buildInfoAndMusicCredits;
    public GameObject newGameOption;
    public GameObject loadGameOption;
    public GameObject optionsOption;
    public GameObject quitGameOption;
    public GameObject subMenuBack;
    public GameObject loadMenuBack;
    public GameObject optionsMenuBack;
    public GameObject loadReturnButton;
    public GameObject newReturnButton;
    public GameObject optionsReturnButton;
    public GameObject godNameInputText;
    public GameObject religionNameInputText;
    public GameObject townNameInputText;
    public Text godNameText;
    public Text religionNameText;
    public Text townNameText;

    public GameObject[] saveSlots;
    public List<GameObject> allLoadSlotButtons = new List<GameObject>();





    /// <summary>
    /// Every UI reference is looked up by exact object name, so renaming an object in the scene
    /// leaves its field null and the first transition that uses it throws.
    /// </summary>
    void Awake()
    {
        currentScene = SceneManager.GetActiveScene();
        inMainMenu = true;

        // The "(Clone)" suffix matches the object spawned by Instantiate below, so coming back to
        // the menu reuses that copy instead of making a second one.
        persistentDataManager = GameObject.Find("PersistentDataManager(Clone)");
        if (persistentDataManager == null)
        {
            var persData = Resources.Load<GameObject>("Core/Data Management/PersistentDataManager");
            GameObject go = Instantiate(persData);
            persDataScript = go.GetComponent<PersistentDataScript>();
        }
        else { persDataScript = persistentDataManager.GetComponent<PersistentDataScript>(); }

        logo = GameObject.Find("Logo");
        invalidEntryText = GameObject.Find("InvalidEntryText");
        buildInfoAndMusicCredits = GameObject.Find("BuildInfoAndMusicText");

        newGameOption = GameObject.Find("NewGameButtonText");
        loadGameOption = GameObject.Find("LoadGameButtonText");
        optionsOption = GameObject.Find("OptionsButtonText");
        quitGameOption = GameObject.Find("QuitGameButtonText");

        subMenuBack = GameObject.Find("SubMenuBack");
        loadMenuBack = GameObject.Find("LoadMenuBack");
        optionsMenuBack = GameObject.Find("OptionsMenuBack");

        // Falls back to a volume of 0.7 when no saved volume exists yet.
        if (PlayerPrefs.HasKey("Main Game Volume"))
        {
            AudioListener.volume = PlayerPrefs.GetFloat("Main Game Volume");
        }
        else { AudioListener.volume = 0.7f; }

        loadReturnButton = GameObject.Find("loadReturnArrowButton");
        newReturnButton = GameObject.Find("newReturnArrowButton");
        optionsReturnButton = GameObject.Find("optionsReturnArrowButton");

        godNameInputText = GameObject.Find("godNameInputField");
        religionNameInputText = GameObject.Find("religionNameInputField");
        townNameInputText = GameObject.Find("townNameInputField");
    }

    void Update()
    {
    }

    /// <summary>
    /// The religion name is built from the god name just written into its field, so the god name
    /// must be generated first.
    /// </summary>
    public void RandomizeStartInfo()
    {
        godNameInputText.GetComponentInChildren<InputField>().text = gameObject.GetComponent<GameStartGenerator>().GenerateGodName();
        religionNameInputText.GetComponentInChildren<InputField>().text = gameObject.GetComponent<GameStartGenerator>().GenerateReligionName(godNameInputText.GetComponentInChildren<InputField>().text);
        townNameInputText.GetComponentInChildren<InputField>().text = gameObject.GetComponent<GameStartGenerator>().GenerateTownName();
    }

    /// <summary>
    /// Reads the displayed Text children rather than InputField.text, so the names come from what
    /// the fields currently show.
    /// </summary>
    public void StartNewGame()
    {
        persDataScript.godName = godNameInputText.GetComponentInChildren<Text>().text;
        persDataScript.religionName = religionNameInputText.GetComponentInChildren<Text>().text;
        persDataScript.cityName = townNameInputText.GetComponentInChildren<Text>().text;
        persDataScript.currentGameVersion = gameVersion;
        persDataScript.genNewMap = true;

        // All three names must be non-empty; otherwise no scene loads and only the invalid entry
        // message is shown.
        if (persDataScript.godName != string.Empty && persDataScript.religionName != string.Empty && persDataScript.cityName != string.Empty)
        {
            if (persDataScript.genNewMap)
            {
                persDataScript.regionName = gameObject.GetComponent<GameStartGenerator>().CreateRegionName();
                // LoadScene in Single mode takes effect at the end of the frame, so the flags set
                // after this call are still in place when the new scene starts.
                SceneManager.LoadScene("mainscene", LoadSceneMode.Single);
                persDataScript.genNewMap = true;
                persDataScript.toCreateNewSaveSlot = true;
            }
        }

        else { invalidEntryText.GetComponent<Text>().enabled = true; }



    }

    /// <summary>
    /// saveSlotNum is the slot folder name used by Easy Save, the same string the load buttons get
    /// from CreateLoadSlotButtons.
    /// </summary>
    public void StartLoadGame(string saveSlotNum)
    {
        persDataScript.genNewMap = false;
        persDataScript.currentGameVersion = gameVersion;

        //Set the players current save slot, so we know where to save the game.
        persDataScript.saveSlot = saveSlotNum;

        if (persDataScript.genNewMap == false)
        {
            SceneManager.LoadScene("mainscene", LoadSceneMode.Single);
            persDataScript.genNewMap = false;
        }
    }


    /// <summary>
    /// Clears all three name fields on entry, so no names remain from an earlier visit to the New
    /// Game menu.
    /// </summary>
    public void StartMenuTransition()
    {
        godNameInputText.GetComponentInChildren<InputField>().text = string.Empty;
        religionNameInputText.GetComponentInChildren<InputField>().text = string.Empty;
        townNameInputText.GetComponentInChildren<InputField>().text = string.Empty;

        //This is for the generation of the initial logo fade-out.
        logo.GetComponent<Animation>().Play("mainMenuLogoTransition");



        //Plays the 'ButtonFadeOut' animation, indivically, for each button
        newGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        //Disables the button so that the player cannot click it multiple times
        newGameOption.GetComponentInParent<Button>().interactable = false;
        //Disables the eventTrigger, to get rid of the button highlights.
        newGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        //Plays the 'ButtonFadeOut' animation, indivically, for each button
        loadGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        //Disables the button so that the player cannot click it multiple times
        loadGameOption.GetComponentInParent<Button>().interactable = false;
        //Disables the eventTrigger, to get rid of the button highlights.
        loadGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        //Plays the 'ButtonFadeOut' animation, indivically, for each button
        optionsOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        //Disables the button so that the player cannot click it multiple times
        optionsOption.GetComponentInParent<Button>().interactable = false;
        //Disables the eventTrigger, to get rid of the button highlights.
        optionsOption.GetComponentInParent<EventTrigger>().enabled = false;

        //Plays the 'ButtonFadeOut' animation, indivically, for each button
        quitGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        //Disables the button so that the player cannot click it multiple times
        quitGameOption.GetComponentInParent<Button>().interactable = false;
        //Disables the eventTrigger, to get rid of the button highlights.
        quitGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        // The submenu only takes clicks once its CanvasGroup is interactable and blocks raycasts;
        // the fade animation alone does not enable input.
        subMenuBack.GetComponent<Animation>().Play("menuOptionsFadeIn");
        subMenuBack.GetComponent<CanvasGroup>().interactable = true;
        subMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = true;

        //Disables the return button so the player can't click it while in the "New Game" menu, forcing them to use the other one.
        newReturnButton.GetComponent<Button>().interactable = false;
        //Re-enables the button for when the player wants to go back to the Main Menu
        newReturnButton.GetComponent<Button>().interactable = true;
    }

    public void StartMenuTransitionReturnToMain()
    {
        // Load buttons are removed first, so reopening the Load menu does not add a second copy of
        // each slot.
        DeleteLoadSlotButtons();

        //This is for the generation of the initial logo fade-out.
        logo.GetComponent<Animation>().Play("mainMenuLogoTransitionBack");

        // Hides the invalid entry message so it is not already showing the next time the New Game
        // menu opens.
        invalidEntryText.GetComponent<Text>().enabled = false;

        //Plays the 'ButtonFadeIn' animation, indivically, for each button
        newGameOption.GetComponent<Animation>().Play("menuOptionsFadeInYellow");
        //Re-enables the button so that the player can click it again
        newGameOption.GetComponentInParent<Button>().interactable = true;
        //Re-enables the eventTrigger, to bring back the button highlights.
        newGameOption.GetComponentInParent<EventTrigger>().enabled = true;

        //Plays the 'ButtonFadeIn' animation, indivically, for each button
        loadGameOption.GetComponent<Animation>().Play("menuOptionsFadeInYellow");
        //Re-enables the button so that the player can click it again
        loadGameOption.GetComponentInParent<Button>().interactable = true;
        //Re-enables the eventTrigger, to bring back the button highlights.
        loadGameOption.GetComponentInParent<EventTrigger>().enabled = true;

        //Plays the 'ButtonFadeIn' animation, indivically, for each button
        optionsOption.GetComponent<Animation>().Play("menuOptionsFadeInYellow");
        //Re-enables the button so that the player can click it again
        optionsOption.GetComponentInParent<Button>().interactable = true;
        //Re-enables the eventTrigger, to bring back the button highlights.
        optionsOption.GetComponentInParent<EventTrigger>().enabled = true;

        //Plays the 'ButtonFadeIn' animation, indivically, for each button
        quitGameOption.GetComponent<Animation>().Play("menuOptionsFadeInYellow");
        //Re-enables the button so that the player can click it again
        quitGameOption.GetComponentInParent<Button>().interactable = true;
        //Re-enables the eventTrigger, to bring back the button highlights.
        quitGameOption.GetComponentInParent<EventTrigger>().enabled = true;

        //Turns off the submenu functionality and invisiblity so that it is made back to normal
        subMenuBack.GetComponent<Animation>().Play("menuOptionsFadeOut");
        // Both flags are cleared so the faded-out submenu stops catching clicks meant for the main
        // buttons beneath it.
        subMenuBack.GetComponent<CanvasGroup>().interactable = false;
        subMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = false;

        //Turns off all submenu supports to make sure that it is 100% gone after each instantiation into the main menu.
        loadMenuBack.GetComponent<Animation>().Play("menuOptionsFadeOut");
        loadMenuBack.GetComponent<CanvasGroup>().interactable = false;
        loadMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = false;

        optionsMenuBack.GetComponent<Animation>().Play("menuOptionsFadeOut");
        optionsMenuBack.GetComponent<CanvasGroup>().interactable = false;
        optionsMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Same fade-out of the main buttons as the New Game transition, but opens the load panel and
    /// fills it with slot buttons.
    /// </summary>
    public void StartMenuTransitionLoad()
    {
        logo.GetComponent<Animation>().Play("mainMenuLogoTransition");

        newGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        newGameOption.GetComponentInParent<Button>().interactable = false;
        newGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        loadGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        loadGameOption.GetComponentInParent<Button>().interactable = false;
        loadGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        optionsOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        optionsOption.GetComponentInParent<Button>().interactable = false;
        optionsOption.GetComponentInParent<EventTrigger>().enabled = false;

        quitGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        quitGameOption.GetComponentInParent<Button>().interactable = false;
        quitGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        loadMenuBack.GetComponent<Animation>().Play("menuOptionsFadeIn");
        loadMenuBack.GetComponent<CanvasGroup>().interactable = true;
        loadMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = true;

        loadReturnButton.GetComponent<Button>().interactable = false;
        loadReturnButton.GetComponent<Button>().interactable = true;

        // Buttons go into scrollBarForLoadSlots and are tracked in allLoadSlotButtons, so
        // DeleteLoadSlotButtons can remove them on return.
        CreateLoadSlotButtons();
    }

    public void StartMenuTransitionOptions()
    {
        //This is for the generation of the initial logo fade-out.
        logo.GetComponent<Animation>().Play("mainMenuLogoTransition");

        newGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        newGameOption.GetComponentInParent<Button>().interactable = false;
        newGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        loadGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        loadGameOption.GetComponentInParent<Button>().interactable = false;
        loadGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        optionsOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        optionsOption.GetComponentInParent<Button>().interactable = false;
        optionsOption.GetComponentInParent<EventTrigger>().enabled = false;

        quitGameOption.GetComponent<Animation>().Play("menuOptionsFadeOutTextYellow");
        quitGameOption.GetComponentInParent<Button>().interactable = false;
        quitGameOption.GetComponentInParent<EventTrigger>().enabled = false;

        optionsMenuBack.GetComponent<Animation>().Play("menuOptionsFadeIn");
        optionsMenuBack.GetComponent<CanvasGroup>().interactable = true;
        optionsMenuBack.GetComponent<CanvasGroup>().blocksRaycasts = true;

        optionsReturnButton.GetComponent<Button>().interactable = false;
        optionsReturnButton.GetComponent<Button>().interactable = true;

        // Load slot buttons are built here as well; they are tracked in the same list and removed
        // on return to the main menu.
        CreateLoadSlotButtons();
    }

    /// <summary>
    /// Checks slot folders 0 to 999 and makes one button per folder Easy Save reports as existing;
    /// gaps in the numbering are simply skipped.
    /// </summary>
    public void CreateLoadSlotButtons()//Should scan the path and create/populate a load save with each file found.max of 1000
    {
        for (int slotNum = 0; slotNum < 1000; slotNum++)
        {
            // The slot path is the number followed by a slash, for example "3/".
            if (ES2.Exists(slotNum + "/"))
            {
                var loadSlot = Resources.Load<GameObject>("UI/GUI/Main Menu/loadSlotButton");
                GameObject newButton = Instantiate(loadSlot, scrollBarForLoadSlots.transform);
                LoadSlotScript buttonScript = newButton.GetComponent<LoadSlotScript>();
                // The button keeps its slot as a string, which must match the saveSlot format
                // StartLoadGame expects.
                buttonScript.loadSlotNumber = slotNum.ToString();
                buttonScript.Init();
                allLoadSlotButtons.Add(newButton);
            }
            else { }
        }
    }

    /// <summary>
    /// Destroys every object tagged "Save Slot" before rebuilding, so the button prefab must carry
    /// that tag for old buttons to go.
    /// </summary>
    public void RecreateLoadSlotButtons()
    {
        saveSlots = GameObject.FindGameObjectsWithTag("Save Slot");
        foreach (GameObject delButton in saveSlots)
        {
            Destroy(delButton);
        }

        for (int slotNum = 0; slotNum < 1000; slotNum++)
        {
            if (ES2.Exists(slotNum + "/"))
            {
                var loadSlot = Resources.Load<GameObject>("UI/GUI/Main Menu/loadSlotButton");
                GameObject newButton = Instantiate(loadSlot, scrollBarForLoadSlots.transform);
                LoadSlotScript buttonScript = newButton.GetComponent<LoadSlotScript>();
                buttonScript.loadSlotNumber = slotNum.ToString();
                buttonScript.Init();
                allLoadSlotButtons.Add(newButton);
            }
            else { }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift the entries still to be visited.
    /// </summary>
    public void DeleteLoadSlotButtons()
    {
        for (int i = allLoadSlotButtons.Count - 1; i >= 0; i--)
        {
            Destroy(allLoadSlotButtons[i]);
            allLoadSlotButtons.RemoveAt(i);
        }
    }

    //Ends the game, quitting.
    public void QuitGame()
    {
        Application.Quit();
    }
}
