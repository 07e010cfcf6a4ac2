/*
 * Runs a lumberyard building that staffs itself with settlers and turns their work into wood.
 * Start caches the shared info-panel Text objects and launches five coroutines that talk only
 * through fields. CheckIfSelected shows or hides the panel and markers and sets hasBeenSelected,
 * which JobChangeInput reads before letting E and Q change JobsOpen. JobManager hires or releases
 * settlers until JobsFull matches JobsOpen, moving workRate by 0.1 per worker. CheckForTrees
 * drains wood from trees in range at a pace set by workRate, and CheckForDestruction starts
 * DemolishBuilding once hp reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LumberyardCode : LumberyardClassScript

{
    // Private Custom Variables
    [Multiline(12)]
    [Tooltip("Building Info")]

    public string buildingInfo;
    /// <summary>
    /// Becomes true on the first frame the building is seen selected and false when the mouse
    /// deselects it; JobChangeInput reads it, not isSelected, to decide whether E and Q edit jobs.
    /// </summary>
    public bool hasBeenSelected;

    // Gameplay Start
    void Start()
    {
        // Both lists start empty; workers keeps hired settlers in hiring order, so JobManager can
        // release the most recent one first.
        workers = new List<GameObject>();
        inRangeTreesObjects = new List<GameObject>();
        // Upper bound for JobsOpen, checked by the E handler in JobChangeInput; the lumberyard
        // allows three jobs.
        JobsTotal = 3;
        isSelected = false;

        // Initializing Canvas Text Boxes
        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
        jobCreationInfoText = GameObject.Find("jobCreationText").GetComponent<Text>();
        displayingBuildingInfo = false;

        // Running Aysnc. Coroutines
        StartCoroutine(CheckForDestruction());
        StartCoroutine(CheckIfSelected());
        StartCoroutine(JobManager());
        StartCoroutine(JobChangeInput());
        StartCoroutine(CheckForTrees());
    }

    /// <summary>
    /// Polls every frame while hp is above zero; a right-button release or left-button press
    /// clears the selection, and isSelected going true builds or re-shows the panel and markers.
    /// </summary>
    IEnumerator CheckIfSelected()
    {

        // Setting Bool Default Values
        hasBeenSelected = false;
        // Running While Loop Until Sawmill Hit Points = 0
        while (hp > 0)
        {
           

            // Check if the Sawmill has been selected and has not been selected yet
            if (hasBeenSelected == true)
            {
                


                // Checking if User has Hovered Off
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0))
                {
                    // A right-button release or left-button press anywhere ends the selection;
                    // clearing both flags here, before the isSelected check below, keeps the panel
                    // from being redrawn in the same frame.
                    isSelected = false;
                    hasBeenSelected = false;

                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    // Only the alpha changes, so the prompt keeps its colour and is simply made
                    // invisible.
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    GlobalResources.canInteractUI = true;


                    // The markers are hidden, not destroyed, so a later selection can re-enable
                    // them without instantiating again.
                    if (createdSelectionIcon == true)
                    {
                        

                        if (selectionIconVisible == true)
                        {
                            SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();

                            if (workRadiusAnimation != null)
                            {
                                
                                SpriteRenderer radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();


                                radiusRenderer.enabled = false;
                            }
                           

                            iconRenderer.enabled = false;
                            selectionIconVisible = false;

                        }
                    }
                }
            }
                // The first selected frame sets hasBeenSelected, which arms the deselect check
                // above for later frames.
                if (isSelected == true)
            {
                
                hasBeenSelected = true;
                mainInfoTitleTextBox.text = buildingName;
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\tTOTAL WORKERS: " + JobsFull;
                // First selection only: Instantiate returns a clone and assigning it back means
                // selectionIcon and workRadiusAnimation from then on refer to the placed copies,
                // which the hide and re-show branches toggle.
                if (createdSelectionIcon == false)
                {
                   
                    createdSelectionIcon = true;
                    selectionIconVisible = true;

                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1f);

                    selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 15, gameObject.transform.position.z), gameObject.transform.rotation);


                    if (workRadiusAnimation != null)
                    {
                        // The ring sits 2 units above the building (the icon sits 15) and is
                        // parented to it so it follows the building, then scaled uniformly by
                        // workRadiusScaleCorrector.
                        workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
                        workRadiusAnimation.transform.parent = gameObject.transform;
                        workRadiusAnimation.transform.localScale = new Vector3(workRadiusScaleCorrector, workRadiusScaleCorrector, workRadiusScaleCorrector);
                        
                    }

                }
               
                // Re-show path for later selections; on the frame the markers are first created
                // selectionIconVisible is already true, so this is skipped.
                if (createdSelectionIcon == true && selectionIconVisible == false)
                {
                   
                    SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
                    iconRenderer.enabled = true;

                    if (workRadiusAnimation != null)
                    {
                        SpriteRenderer radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();


                        radiusRenderer.enabled = true;
                    }

                    selectionIconVisible = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1f);
                }
            }

            // Refreshes the counts every frame so key presses and hiring show live; JobsOpen 2,
            // JobsTotal 3 and JobsFull 1 gives JOBS OPEN: 2 / 3, a tab, then TOTAL WORKERS: 1.
            if (isSelected == true && hasBeenSelected == true)
            {
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\t TOTAL WORKERS: " + JobsFull;
                jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1f);
            }

            yield return null;
        }
    }

    // Checks for Sawmill Destruction
    IEnumerator CheckForDestruction()
   {
        
        // Polls ten times a second; the yield break right after starting DemolishBuilding makes
        // sure demolition is started only once.
        while (hp > -100000)
        {
            if (hp <= 0)
            {
                // The panel text boxes are found by name and shared, so they are cleared only when
                // this building is the one being shown.
                if (isSelected == true)
                {
                    GlobalResources.canInteractUI = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                }
                StartCoroutine(DemolishBuilding());
                yield break;
                
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator JobManager()
    {

        // Runs every 0.3 seconds and keeps going after hp reaches zero, stopping only once hp
        // falls to -10000 or below.
        while (hp > -10000)
        {
            // Settlers are fetched by tag on every pass, so newly spawned ones are considered.
            globalSettlers = GameObject.FindGameObjectsWithTag("Person");

            // Existing Foresters are taken only if they have no workPlace, while Villagers are
            // converted outright; hiring stops once JobsFull reaches JobsOpen, so with JobsOpen 2
            // and JobsFull 0 the first two eligible settlers in the array are hired in one pass.
            if (JobsOpen > 0)
            {
                for (int i = 0; i < (globalSettlers.Length); i++)
                {
                    if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Forester")
                    {
                        if (JobsFull < JobsOpen)
                        {
                            if (globalSettlers[i].GetComponent<SettlerCore>().workPlace == null)
                            {
                                globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Forester";
                                globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
                                globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
                                workers.Add(globalSettlers[i]);
                                // Each hire adds 0.1 to workRate, which DetectTrees divides by 3
                                // to get wood per tree per pass.
                                workRate = workRate + 0.1f;
                                JobsFull++;
                            }
                        }
                    }
                    else if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager")
                    {
                        if (JobsFull < JobsOpen)
                        {
                            globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Forester";
                            globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
                            globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
                            workers.Add(globalSettlers[i]);
                            workRate = workRate + 0.1f;
                            JobsFull++;
                        }
                    }


                }

            }

            // Releases at most one worker per pass, the last one hired, because workers and
            // JobsFull grow and shrink together and JobsFull - 1 indexes the end of the list;
            // cutting JobsOpen from 3 to 1 with three workers takes two passes, about 0.6 seconds.
            if (JobsFull > JobsOpen)
            {

                workers[JobsFull - 1].GetComponent<SettlerCore>().currentJob = "Villager";
                workers[JobsFull - 1].GetComponent<SettlerCore>().workPlace = null;
                workers[JobsFull - 1].GetComponent<SettlerCore>().ChangeMeshVillager();
                workers.RemoveAt((JobsFull - 1));
                workRate = workRate - 0.1f;
                JobsFull--;


            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator JobChangeInput()
    {

        while (hp > -10000)
        {
            // E and Q are read only while hasBeenSelected is true.
            if (hasBeenSelected == true)
            {
                GameObject inGameSoundController;
                inGameSoundController = GameObject.Find("inGameSoundController");

                // E opens a job up to JobsTotal and Q closes one down to zero; JobManager then
                // hires or releases on its next pass to match.
                if (Input.GetKeyUp(KeyCode.E) && JobsOpen < JobsTotal)
                {
                    JobsOpen++;

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsOpenedSoundEffect();

                    mainInfoSubTextBox.color = Color.green;

                    // The 0.1 second pause times the green flash and also stops keys being read
                    // meanwhile, so one press changes JobsOpen by at most one.
                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }

                if (Input.GetKeyUp(KeyCode.Q) && JobsOpen > 0)
                {

                    JobsOpen--;

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();

                    mainInfoSubTextBox.color = Color.yellow;

                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }
            }
            yield return null;
        }

    }

    IEnumerator CheckForTrees()
    {
        

        // Runs a harvest pass every second over a sphere of lumberyardRadius; it continues after
        // hp reaches zero, until hp drops to -1000 or below.
        while (hp > -1000)
        {

            DetectTrees(transform.position, lumberyardRadius); // for range
            

            yield return new WaitForSeconds(1);
        }
    }

    void DetectTrees(Vector3 center, float radius)
    {
        // OverlapSphere returns every collider touching the sphere, and only those tagged Tree are
        // used.
        Collider[] hitColliders = Physics.OverlapSphere(center, radius);
        int i = 0;

        

        while (i < hitColliders.Length)
        {

            if (hitColliders[i].gameObject.tag == "Tree")
            {
                treeCode currentTreeCode;
                currentTreeCode = hitColliders[i].gameObject.GetComponent<treeCode>();
                // Each tree in range gives workRate / 3 wood per pass: with workRate 0.3, each
                // tree loses 0.1, so two trees in range add 0.2 to globalWood every second.
                currentTreeCode.woodStored -= workRate / 3;
                GlobalResources.globalWood += workRate / 3;

            }

            i++;
        }


    }
}
