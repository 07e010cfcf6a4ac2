/*
 * Runs a small temple with three job slots. Start launches four coroutines that share hp, the job
 * counters, the workers list and hasBeenSelected. While the temple is selected, JobChangeInput
 * lets the player open slots with E and close them with Q. Every 0.3 seconds JobManager hires
 * settlers tagged Person as priests until JobsFull reaches JobsOpen. When slots are closed, it
 * releases the most recently hired priest, one per pass. A villager's faith is multiplied by
 * faithModifier on hire and divided back on release. CheckIfSelected shows the building text and
 * job counts, and CheckForDestruction starts demolition when hp reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SmallTempleCode : TempleClassScript {
    /// <summary>
    /// This text is shown in the info panel ahead of the job counts.
    /// </summary>
    [Tooltip("Building Info"), Multiline(12)]
    public string buildingInfo;

    /// <summary>
    /// This field is public state shared between the selection loop, which sets and clears it, and
    /// JobChangeInput, which accepts E and Q only while it is true.
    /// </summary>
    public bool hasBeenSelected;

    // Start is called before the first frame update
    void Start() {
        //initialization
        workers = new List<GameObject>();

        // JobsTotal caps how far E can raise JobsOpen.
        JobsTotal = 3;
        // For example, a villager with faith 10 becomes a priest with faith 15 and returns to 10
        // when released.
        faithModifier = 1.5f;
        isSelected = false;

        //UI objects
        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
        jobCreationInfoText = GameObject.Find("jobCreationText").GetComponent<Text>();
        displayingBuildingInfo = false;

        //coroutine start
        StartCoroutine(CheckForDestruction());
        StartCoroutine(CheckIfSelected());
        StartCoroutine(JobManager());
        StartCoroutine(JobChangeInput());
    }

    /// <summary>
    /// Same selection loop as the quarry. It polls every frame and runs only while hp &gt; 0.
    /// </summary>
    IEnumerator CheckIfSelected() {
        // Reset at start so key input is ignored until the temple has been selected for a frame.
        hasBeenSelected = false;

        while (hp > 0) {
            if (hasBeenSelected) {
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0)) {
                    isSelected = false;
                    hasBeenSelected = false;
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    // Setting alpha to 0 hides the job-creation hint while keeping its color for
                    // when it is shown again.
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    GlobalResources.canInteractUI = true;

                    //selection Visual addition
                    if (createdSelectionIcon && selectionIconVisible) {
                        SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();

                        // The work-radius sprite is optional, so it is hidden only when one
                        // exists.
                        if (workRadiusAnimation != null) {

                            SpriteRenderer radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();
                            radiusRenderer.enabled = false;
                        }

                        iconRenderer.enabled = false;
                        selectionIconVisible = false;
                    }
                }
            }

            if (isSelected) {
                hasBeenSelected = true;
                mainInfoTitleTextBox.text = buildingName;
                // For example, with 2 of 3 slots open and 1 priest, the text ends "JOBS OPEN: 2 /
                // 3", a tab, then "TOTAL WORKERS: 1".
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\tTOTAL WORKERS: " + JobsFull;

                // selection visual addition
                if (!createdSelectionIcon) {
                    createdSelectionIcon = true;
                    selectionIconVisible = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
                    // The prefab reference is replaced by the instance, 20 units above the temple,
                    // so later toggles reuse it.
                    selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 20, gameObject.transform.position.z), gameObject.transform.rotation);

                    if(workRadiusAnimation != null) {
                        // The radius instance is parented to the temple so it follows the temple
                        // and is destroyed with it.
                        workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
                        workRadiusAnimation.transform.parent = gameObject.transform;
                    }
                }

                if (createdSelectionIcon && !selectionIconVisible) {
                    SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
                    iconRenderer.enabled = true;

                    if (workRadiusAnimation != null) {
                        SpriteRenderer radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();
                        radiusRenderer.enabled = true;
                    }

                    selectionIconVisible = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
                }
            }

            // From the second selected frame on, this rewrites the sub text after the earlier
            // branch in the same frame, so this format is what stays on screen.
            if (isSelected && hasBeenSelected) {
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\t TOTAL WORKERS: " + JobsFull;
                jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
            }
            yield return null;
        }
    }

    IEnumerator CheckForDestruction() {
        // Checks every 0.5 seconds; the loop ends through yield break once hp reaches 0.
        while (hp > -100000) {
            //building desctruction detection
            if (hp <= 0) {
                //cleanup
                if (isSelected) {
                    GlobalResources.canInteractUI = true;
                    GlobalResources.canInteractUI = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                }

                //destroys building through animation call
                StartCoroutine(DemolishBuilding());
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator JobManager () {
        while (hp > -10000) {
            // All settlers are re-scanned on every pass, so new arrivals can be hired.
            globalSettlers = GameObject.FindGameObjectsWithTag("Person");

            // Each hire raises JobsFull, and the per-settler JobsFull < JobsOpen test stops hiring
            // within one pass once the slots are full.
            if (JobsOpen > 0) {
                for (int i = 0; i < globalSettlers.Length; i++) {
                    // This branch rehires a settler who is already a priest but has no workplace.
                    if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Priest" && JobsFull < JobsOpen && globalSettlers[i].GetComponent<SettlerCore>().workPlace == null) {
                        SettlerCore settlerCore = globalSettlers[i].GetComponent<SettlerCore>();
                        settlerCore.workPlace = gameObject;
                        settlerCore.currentJob = "Priest";

                        settlerCore.toTalk = false;
                        settlerCore.ChangeMeshPriest();
                        // A priest taken back was saved with his faith already multiplied at his
                        // hire, so it is kept; the release below still divides it back.

                        workers.Add(globalSettlers[i]);

                        workRate += 0.1f;
                        JobsFull++;
                    } else if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager" && JobsFull < JobsOpen) {   
                        
                        SettlerCore settlerCore = globalSettlers[i].GetComponent<SettlerCore>();
                        settlerCore.workPlace = gameObject;
                        settlerCore.currentJob = "Priest";

                        settlerCore.toTalk = false;
                        settlerCore.ChangeMeshPriest();    
                        settlerCore.faith *= faithModifier;

                        workers.Add(globalSettlers[i]);

                        workRate += 0.1f;
                        JobsFull++;
                    }
                }
            }

            // At most one priest is released per pass, the last one added. Dropping JobsOpen from
            // 3 to 1 with 3 priests takes two passes, about 0.6 seconds. The index assumes the
            // workers list holds exactly JobsFull entries.
            if (JobsFull > JobsOpen) {
                workers[JobsFull - 1].GetComponent<SettlerCore>().currentJob = "Villager";
                workers[JobsFull - 1].GetComponent<SettlerCore>().workPlace = null;

                // The released settler must carry a PriestScript component.
                workers[JobsFull - 1].GetComponent<PriestScript>().arrivedAtWork = false;
                workers[JobsFull - 1].GetComponent<SettlerCore>().faith /= faithModifier;
                workers[JobsFull - 1].GetComponent<SettlerCore>().ChangeMeshVillager();
                workers.RemoveAt(JobsFull - 1);

                // Each worker adds 0.1 to workRate on hire and removes it on release, so three
                // priests add 0.3.
                workRate -= 0.1f;
                JobsFull--;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator JobChangeInput () {
        while (hp > -10000) {
            if (hasBeenSelected) {
                // The sound controller is looked up again each frame while the temple is selected.
                GameObject inGameSoundController = GameObject.Find("inGameSoundController");

                // GetKeyUp fires on the release frame. Here E opens one slot, never beyond
                // JobsTotal; JobManager then fills it on a later pass.
                if (Input.GetKeyUp(KeyCode.E) && JobsOpen < JobsTotal) {
                    JobsOpen++;
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsOpenedSoundEffect();
                    mainInfoSubTextBox.color = Color.green;

                    // The text flashes green for 0.1 seconds; no keys are read during the wait.
                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }

                // Q closes one slot, never below 0. If a priest then fills a slot that is no
                // longer open, JobManager releases that priest on its next pass.
                if (Input.GetKeyUp(KeyCode.Q) && JobsOpen > 0) {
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
}
