/*
 * Runs a stone quarry with four job slots and the same selection, destruction and job-input loops
 * as the temple. JobManager re-scans settlers tagged Person every 0.3 seconds and hires them as
 * stonemasons up to JobsOpen. When slots are closed, it releases the last hire, one per pass. Each
 * hire adds 0.1 to workRate. CheckForStone reads workRate every 0.3 seconds. It takes workRate / 6
 * from each object tagged Stone within stoneQuarryRadius and adds the same amount to the global
 * stone total. Selection also shows a work-radius sprite scaled by workRadiusScaleCorrector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoneQuarryCode : StoneQuarryClassScript {
    /// <summary>
    /// This text is shown in the info panel ahead of the job counts.
    /// </summary>
    [Tooltip("Building Info"), Multiline(12)]
    public string buildingInfo;

    /// <summary>
    /// This field is public state shared between the selection loop and JobChangeInput, which
    /// reacts to E and Q only while it is true.
    /// </summary>
    public bool hasBeenSelected;

    // Start is called before the first frame update
    void Start() {
        workers = new List<GameObject>();
        inRangeStoneObjects = new List<GameObject>();

        // JobsTotal caps JobsOpen at four.
        JobsTotal = 4;
        isSelected = false;

        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
        jobCreationInfoText = GameObject.Find("jobCreationText").GetComponent<Text>();
        displayingBuildingInfo = false;

        StartCoroutine(CheckForDestruction());
        StartCoroutine(CheckIfSelected());
        StartCoroutine(JobManager());
        StartCoroutine(JobChangeInput());
        StartCoroutine(CheckForStone());
    }

    /// <summary>
    /// Selection loop, polled every frame. It keeps running only while hp &gt; 0, so after
    /// destruction the panel is no longer refreshed or cleared here.
    /// </summary>
    IEnumerator CheckIfSelected() {
        // Reset at start so job input waits until the quarry has been selected.
        hasBeenSelected = false;

        while (hp > 0) {
            if (hasBeenSelected) {
                // Deselection is checked only after a frame in which the quarry was already
                // selected, so the selecting click does not undo itself.
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0)) {
                    isSelected = false;
                    hasBeenSelected = false;
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    // Setting alpha to 0 hides the job-creation hint while keeping its color.
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
                    GlobalResources.canInteractUI = true;

                    //selection Visual addition
                    if (createdSelectionIcon && selectionIconVisible) {
                        SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();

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
                // For example, with 3 of 4 slots open and 2 workers, the text ends "JOBS OPEN: 3 /
                // 4", a tab, then "TOTAL WORKERS: 2".
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\tTOTAL WORKERS: " + JobsFull;

                // selection visual addition
                if (!createdSelectionIcon) {
                    createdSelectionIcon = true;
                    selectionIconVisible = true;
                    jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
                    // The prefab reference is replaced by the spawned icon, 25 units above the
                    // quarry, so later toggles reuse it.
                    selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 25, gameObject.transform.position.z), gameObject.transform.rotation);

                    //work radius creation
                    if (workRadiusAnimation != null) {
                        // The radius instance is parented to the quarry and scaled uniformly on
                        // all three axes by workRadiusScaleCorrector.
                        workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
                        workRadiusAnimation.transform.parent = gameObject.transform;
                        workRadiusAnimation.transform.localScale = new Vector3(workRadiusScaleCorrector, workRadiusScaleCorrector, workRadiusScaleCorrector);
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

            // From the second selected frame on, this write replaces the earlier sub text in the
            // same frame, so this format is what is displayed.
            if (isSelected && hasBeenSelected) {
                mainInfoSubTextBox.text = buildingInfo + "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\t TOTAL WORKERS: " + JobsFull;
                jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
            }
            yield return null;
        }
    }

    IEnumerator CheckForDestruction() {
        // The loop ends through yield break once hp reaches 0, checking every 0.1 seconds.
        while (hp > -100000) {
            //building desctruction detection
            if (hp <= 0) {
                //cleanup
                if (isSelected) {
                    // If the quarry is selected, the panel and the job hint are cleared before
                    // demolition starts.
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
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator JobManager() {
        while (hp > -10000) {
            globalSettlers = GameObject.FindGameObjectsWithTag("Person");

            // Each hire raises JobsFull, so the per-settler test stops hiring within a pass once
            // the open slots are filled.
            if (JobsOpen > 0) {
                for (int i = 0; i < globalSettlers.Length; i++) {
                    // This branch rehires a settler who is already a stonemason but has no
                    // workplace.
                    if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Stonemason" && JobsFull < JobsOpen && globalSettlers[i].GetComponent<SettlerCore>().workPlace == null) {
                        SettlerCore settlerCore = globalSettlers[i].GetComponent<SettlerCore>();
                        settlerCore.currentJob = "Stonemason";
                        settlerCore.ChangeMeshForester();
                        settlerCore.workPlace = gameObject;

                        workers.Add(globalSettlers[i]);

                        workRate += 0.1f;
                        JobsFull++;
                    } else if (globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager" && JobsFull < JobsOpen) {
                        SettlerCore settlerCore = globalSettlers[i].GetComponent<SettlerCore>();
                        settlerCore.currentJob = "Stonemason";
                        settlerCore.ChangeMeshForester();
                        settlerCore.workPlace = gameObject;

                        workers.Add(globalSettlers[i]);

                        workRate += 0.1f;
                        JobsFull++;
                    }
                }
            }

            // At most one worker is released per pass, the last one hired. Closing two slots with
            // four workers takes two passes, about 0.6 seconds. The index relies on the workers
            // list holding exactly JobsFull entries.
            if (JobsFull > JobsOpen) {
                workers[JobsFull - 1].GetComponent<SettlerCore>().currentJob = "Villager";
                workers[JobsFull - 1].GetComponent<SettlerCore>().workPlace = null;
                workers[JobsFull - 1].GetComponent<SettlerCore>().ChangeMeshVillager();
                workers.RemoveAt(JobsFull - 1);

                // workRate falls by the same 0.1 added at hire, which lowers the stone yield from
                // the next pass on.
                workRate -= 0.1f;
                JobsFull--;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator JobChangeInput() {
        while (hp > -10000) {
            if (hasBeenSelected) {
                // The sound controller is looked up every frame while the quarry is selected.
                GameObject inGameSoundController = GameObject.Find("inGameSoundController");

                // E opens one slot on key release, never beyond four.
                if (Input.GetKeyUp(KeyCode.E) && JobsOpen < JobsTotal) {
                    JobsOpen++;
                    inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsOpenedSoundEffect();
                    mainInfoSubTextBox.color = Color.green;

                    // The 0.1-second green flash pauses this loop, so no keys are read during it.
                    yield return new WaitForSeconds(0.1f);

                    mainInfoSubTextBox.color = Color.white;
                }

                // Q closes one slot, never below 0. If a worker then fills a slot that is no
                // longer open, JobManager releases that worker on its next pass.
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

    IEnumerator CheckForStone() {
        while (hp > -1000) {
            // Runs every 0.3 seconds while hp is above −1000, so it keeps running after demolition
            // starts at hp 0.
            DetectStone(transform.position, stoneQuarryRadius); // detect stone

            yield return new WaitForSeconds(0.3f);
        }
    }

    void DetectStone(Vector3 center, float radius) {
        // OverlapSphere reports colliders, so a stone object with several colliders is counted
        // once per collider.
        Collider[] inRange = Physics.OverlapSphere(center, radius);

        for (int i = 0; i < inRange.Length; i++) {
            if (inRange[i].gameObject.tag == "Stone") {
                stoneCode currentStoneCode = inRange[i].gameObject.GetComponent<stoneCode>();
                // For example, with workRate 0.3, each stone in range loses 0.05 per pass and the
                // global total gains 0.05. Two stones in range yield 0.1 every 0.3 seconds.
                currentStoneCode.stoneStored -= workRate / 6;
                GlobalResources.globalStone += (workRate / 6);
            }
        }
    }
}
