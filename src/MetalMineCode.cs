/*
 * Runs a metal mine that takes settlers as miners and turns their work into metal. Start grabs the
 * shared info-panel Text objects by name and starts five coroutines that coordinate only through
 * fields. CheckIfSelected drives the panel and markers and sets hasBeenSelected, which lets
 * JobChangeInput change JobsOpen with E and Q. JobManager brings JobsFull in line with JobsOpen
 * and moves workRate by 0.1 per worker. CheckForOre pulls metal from ore in range in proportion to
 * workRate, and CheckForDestruction starts DemolishBuilding when hp reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MetalMineCode : MetalMineClassScript

{
    // Private Custom Variables
    [Multiline(12)]
    [Tooltip("Building Info")]

    public string buildingInfo;
    /// <summary>
    /// Set true on the first selected frame and false on deselection; it is the flag JobChangeInput
    /// checks before reading E and Q.
    /// </summary>
    public bool hasBeenSelected;

    // Gameplay Start
    void Start()
    {
        // workers records miners in the order they were hired, so JobManager can let the newest
        // one go first.
        workers = new List<GameObject>();
        inRangeOreObjects = new List<GameObject>();
        // The mine allows up to four jobs; the E handler in JobChangeInput will not raise JobsOpen
        // past this.
        JobsTotal = 4;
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
        StartCoroutine(CheckForOre());
    }

    /// <summary>
    /// Polls every frame while hp is above zero; a right-button release or left-button press
    /// clears the selection, and isSelected going true builds or re-shows the panel and markers.
    /// </summary>
    IEnumerator CheckIfSelected()
    {

        // Setting Bool Default Values
        hasBeenSelected = false;
        // Running While Loop Until Mine Hit Points = 0
        while (hp > 0)
        {
           

            // Check if the Mine has been selected and has not been selected yet
            if (hasBeenSelected == true)
            {
                


                // Checking if User has Hovered Off
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0))
                {
                    // Deselection happens on a right-button release or left-button press anywhere;
                    // clearing isSelected before the check below means the panel is not refilled
                    // on that same frame.
                    isSelected = false;
                    hasBeenSelected = false;

                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    GlobalResources.canInteractUI = true;


                    // Hiding only disables the renderers, keeping the instances so reselecting can
                    // show them again.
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
                // The first frame with isSelected true sets hasBeenSelected, after which the
                // deselect check above can act.
                if (isSelected == true)
            {
                
                hasBeenSelected = true;
                mainInfoTitleTextBox.text = buildingName;
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\tTOTAL WORKERS: " + JobsFull;
                // Runs once; the clones from Instantiate replace the field values, so the hide and
                // re-show code afterwards works on the placed copies.
                if (createdSelectionIcon == false)
                {
                   
                    createdSelectionIcon = true;
                    selectionIconVisible = true;

                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1f);

                    selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 15, gameObject.transform.position.z), gameObject.transform.rotation);


                    if (workRadiusAnimation != null)
                    {
                        // The radius ring is placed 2 units up and parented to the mine so it
                        // moves with it, while the icon above sits 15 units up.
                        workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
                        workRadiusAnimation.transform.parent = gameObject.transform;
                        workRadiusAnimation.transform.localScale = new Vector3(workRadiusScaleCorrector, workRadiusScaleCorrector, workRadiusScaleCorrector);
                        
                    }

                }
               
                // Handles reselection after a hide; on the first creation frame
                // selectionIconVisible is already true, so nothing happens here.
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

            // Keeps the job line current every frame; JobsOpen 3, JobsTotal 4 and JobsFull 2 reads
            // JOBS OPEN: 3 / 4, a tab, then TOTAL WORKERS: 2.
            if (isSelected == true && hasBeenSelected == true)
            {
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\t TOTAL WORKERS: " + JobsFull;
                jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1f);
            }

            yield return null;
        }
    }

    // Checks for Mine Destruction
    IEnumerator CheckForDestruction()
   {
        
        // Checks hp every 0.1 seconds; breaking out after starting DemolishBuilding keeps it from
        // being started twice.
        while (hp > -100000)
        {
            if (hp <= 0)
            {
                // Since every building shares the same panel objects, they are emptied only if
                // this mine is currently selected.
                if (isSelected == true)
                {
                    GlobalResources.canInteractUI = true;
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

        // Every 0.3 seconds; the loop outlives hp reaching zero and ends only when hp is -10000 or
        // less.
        while (hp > -10000)
        {
            globalSettlers = GameObject.FindGameObjectsWithTag("Person");

            // A settler already working as a Miner is taken only when it has no workPlace, while a
            // Villager is converted directly; either way hiring stops once JobsFull equals
            // JobsOpen.
            if (JobsOpen > 0)
            {
                for (int i = 0; i < (globalSettlers.Length); i++)
                {
                    if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Miner")
                    {
                        if (JobsFull < JobsOpen)
                        {
                            if (globalSettlers[i].GetComponent<SettlerCore>().workPlace == null)
                            {
                                globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Miner";
                                globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
                                globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
                                workers.Add(globalSettlers[i]);
                                // Each miner adds 0.1 to workRate, later divided by 12 per ore
                                // deposit in DetectOre.
                                workRate = workRate + 0.1f;
                                JobsFull++;
                            }
                        }
                    }
                    else if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager")
                    {
                        if (JobsFull < JobsOpen)
                        {
                            globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Miner";
                            globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
                            globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
                            workers.Add(globalSettlers[i]);
                            workRate = workRate + 0.1f;
                            JobsFull++;
                        }
                    }


                }

            }

            // One release per pass, taking the last entry of workers, which stays in step with
            // JobsFull; lowering JobsOpen from 4 to 2 with four miners empties two slots over two
            // passes.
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
            // Job keys only act once hasBeenSelected is set.
            if (hasBeenSelected == true)
            {
                GameObject inGameSoundController;
                inGameSoundController = GameObject.Find("inGameSoundController");

                // E raises JobsOpen toward JobsTotal and Q lowers it toward zero; JobManager
                // reacts on its next 0.3 second pass.
                if (Input.GetKeyUp(KeyCode.E) && JobsOpen < JobsTotal)
                {
                    JobsOpen++;

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsOpenedSoundEffect();

                    mainInfoSubTextBox.color = Color.green;

                    // During this 0.1 second flash no keys are read, so each press moves JobsOpen
                    // by one at most.
                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }

                if (Input.GetKeyUp(KeyCode.Q) && JobsOpen > 0)
                {

                    JobsOpen--;

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();

                    // Closing a job flashes yellow for 0.1 seconds before the text returns to
                    // white.
                    mainInfoSubTextBox.color = Color.yellow;

                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }
            }
            yield return null;
        }

    }

    IEnumerator CheckForOre()
    {
        

        // Harvests every 0.3 seconds within metalMineRadius and carries on after hp reaches zero,
        // down to -1000.
        while (hp > -1000)
        {

            DetectOre(transform.position, metalMineRadius); // for range
            

            yield return new WaitForSeconds(0.3f);
        }
    }

    void DetectOre(Vector3 center, float radius)
    {
        // Every collider touching the sphere comes back; only those tagged Ore are harvested.
        Collider[] hitColliders = Physics.OverlapSphere(center, radius);
        int i = 0;

        

        while (i < hitColliders.Length)
        {

            if (hitColliders[i].gameObject.tag == "Ore")
            {
                oreCode currentOreCode;
                currentOreCode = hitColliders[i].gameObject.GetComponent<oreCode>();
                // Each ore deposit in range gives workRate / 12 per pass: with workRate 0.4 that
                // is about 0.033 per pass, roughly 0.11 metal per deposit per second across three
                // passes.
                currentOreCode.oreStored -= workRate / 12;
                GlobalResources.globalMetal += workRate / 12;

            }

            i++;
        }


    }
}
