/*
 * Runs a house that, on start, randomizes its roof material and then runs three coroutines over
 * shared inherited state. SpawnSettlers creates two or three settlers near the house, each after a
 * delay of 2 to 5 seconds. CheckForDestruction polls hp and starts DemolishBuilding once hp
 * reaches 0. CheckIfSelected reacts to isSelected, which this class only clears. While it is set,
 * the loop shows the building name in the shared info panel and shows a floating selection icon. A
 * right-button release or left-button press clears the panel and hides the icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HouseCode : HouseClassScript {
    // Start is called before the first frame update
    void Start() {
        RandomizeMaterials();
        // The integer overload excludes its upper bound, so this yields 2 or 3 settlers and a
        // first delay of 2 to 5 seconds.
        settlersToSpawn = UnityEngine.Random.Range(2, 4);
        spawnDelayTime = UnityEngine.Random.Range(2, 6);

        //sel
        isSelected = false;
        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
        displayingBuildingInfo = false;

        createdSelectionIcon = false;
        selectionIconVisible = false;

        StartCoroutine(SpawnSettlers());
        StartCoroutine(CheckForDestruction());
        StartCoroutine(CheckIfSelected());
    }

    // Update is called once per frame
    void Update() {
        
    }

    IEnumerator SpawnSettlers() {
        // The loop counts from whatever settlersSpawned already holds and stops once it reaches
        // settlersToSpawn.
        while(settlersSpawned < settlersToSpawn) {
            yield return new WaitForSeconds(spawnDelayTime);

            // The integer offsets run from −6 to 5, so settlers land in a slightly off-centre
            // square around the house at y = 0.
            xOffset = UnityEngine.Random.Range(-6, 6);
            zOffset = UnityEngine.Random.Range(-6, 6);
            spawnPosition = new Vector3(gameObject.transform.position.x + xOffset, 0, gameObject.transform.position.z + zOffset);

            Instantiate(settlerToSpawn, spawnPosition, Quaternion.identity);

            // The delay is re-rolled after each spawn, so the gaps between settlers vary
            // independently.
            spawnDelayTime = UnityEngine.Random.Range(2, 6);
            settlersSpawned++;
        }
    }

    void RandomizeMaterials() {
        myRend = GetComponent<Renderer>();
        // Renderer.materials returns a copy of the array, so the edited array has to be assigned
        // back at the end for the change to show.
        mats = GetComponent<Renderer>().materials;

        // The roll is 0 to 3. A roll of 0 keeps the existing material, and rolls 1 to 3 replace
        // slot 1 with one of the roof colors; for example, a roll of 2 uses roofColor2. The
        // renderer needs at least two materials.
        switch (UnityEngine.Random.Range(0, 4)) {
            case 1:
                mats[1] = roofColor1;
                break;
            case 2:
                mats[1] = roofColor2;
                break;
            case 3:
                mats[1] = roofColor3;
                break;
        }

        GetComponent<Renderer>().materials = mats;
    }

    IEnumerator CheckIfSelected() {
        bool hasBeenSelected = false;

        // The loop ends for good once hp drops to 0, so selection is no longer handled after
        // destruction starts.
        while (hp > 0) {
            if (hasBeenSelected) {
                // Deselection is checked only after a frame in which the house was already
                // selected, so the click that selected it does not immediately deselect it.
                if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0)) {
                    isSelected = false;
                    hasBeenSelected = false;
                    mainInfoTitleTextBox.text = string.Empty;
                    mainInfoSubTextBox.text = string.Empty;
                    GlobalResources.canInteractUI = true;

                    //selection Visual addition
                    if (createdSelectionIcon && selectionIconVisible) {
                        SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
                        iconRenderer.enabled = false;
                        selectionIconVisible = false;
                    }
                }
            }

            if (isSelected) {
                hasBeenSelected = true;
                mainInfoTitleTextBox.text = buildingName;

                // selection visual addition
                if (!createdSelectionIcon) {
                    createdSelectionIcon = true;
                    selectionIconVisible = true;
                    // The prefab reference is replaced by the spawned instance 15 units above the
                    // house. Later show and hide steps toggle that instance's renderer instead of
                    // creating another icon.
                    selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 15, gameObject.transform.position.z), gameObject.transform.rotation);
                }

                if (createdSelectionIcon && !selectionIconVisible) {
                    SpriteRenderer iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
                    iconRenderer.enabled = true;
                    selectionIconVisible = true;
                }
            }
            yield return null;
        }
    }

    IEnumerator CheckForDestruction() {
        // The loop leaves through yield break once hp reaches 0; the bound only keeps it from
        // ending first. Checks run every 0.2 seconds.
        while (hp > -100000) {
            //building desctruction detection
            if (hp <= 0) {
                //cleanup
                if (isSelected) {
                    // If the house is selected, UI interaction is re-enabled and the title is
                    // cleared before demolition starts.
                    GlobalResources.canInteractUI = true;
                    mainInfoTitleTextBox.text = string.Empty;
                }

                //destroys building through animation call
                StartCoroutine(DemolishBuilding());
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
