/*
 * Drives a marketplace or shop building through six coroutines started together in Start, all
 * sharing the inherited job counters, selection flags and UI references. An object named "market1"
 * is the marketplace with four job slots, and any other name gets one slot and a randomized roof.
 * While selected, the building fills the shared info window and trade button, and the E and Q keys
 * open or close slots. JobManager hires or releases settlers to match the open slots, and AddGold
 * pays gold while anyone works here. At zero hp the UI is cleared and demolition starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MarketCode : MarketClassScript {

	//Visible property settings for editor
	[Multiline(12)]
	[Tooltip("Building Info")]
	public string buildingInfo; //This string determines what text is displayed to the user

	/// <summary>
	/// Set by CheckIfSelected once this building's selection UI has been shown, and cleared again
	/// on deselection; JobChangeInput only reacts to E and Q while it is true.
	/// </summary>
	public bool hasBeenSelected;

	/// <summary>
	/// The text boxes are looked up before any coroutine starts because StartCoroutine runs each
	/// one up to its first yield at once, and several of them write to these boxes.
	/// </summary>
	void Start(){
		//Creates a new list of GameObjects for the building
		workers = new List<GameObject>();

		//Determines whether the building is marketplace or shop
		if(gameObject.transform.name == ("market1")){
			JobsTotal = 4;
		} else {
			JobsTotal = 1;
		}

		isSelected = false;

		//Finds global text boxes used by the Info Window UI object
		mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
		mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();

		jobCreationInfoText = GameObject.Find("jobCreationText").GetComponent<Text>();

		displayingBuildingInfo = false;

		StartCoroutine(CheckForDestruction());
		StartCoroutine(CheckIfSelected());
		StartCoroutine(JobManager());
		StartCoroutine(JobChangeInput());
		StartCoroutine(AddGold());
		StartCoroutine(DelayRandomizeRoof());
	}

	/// <summary>
	/// Runs every frame until hp is zero or less. The deselect check comes before the select block,
	/// so a click that clears isSelected also skips the select block in that frame.
	/// </summary>
	IEnumerator CheckIfSelected(){
		hasBeenSelected = false;
		while(hp > 0){
			if(hasBeenSelected == true){
				if(Input.GetMouseButtonUp(1) || (Input.GetMouseButtonDown(0))){
					// A right-button release or left-button press only deselects while
					// GlobalResources.canTradeUI is true; otherwise the building stays selected.
					if(GlobalResources.canTradeUI == true){
						isSelected = false;
						hasBeenSelected = false;
						mainInfoTitleTextBox.text = string.Empty;
						mainInfoSubTextBox.text = string.Empty;
						jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
						tradeButton.GetComponent<Image>().enabled = false;
						tradeButton.GetComponent<Button>().interactable = false;

						tradeWindow.GetComponent<CanvasGroup>().interactable = false;
						tradeWindow.GetComponent<CanvasGroup>().blocksRaycasts = false;
						tradeWindow.GetComponent<CanvasGroup>().alpha = 0;

						GlobalResources.canInteractUI = true;

						// The icon and radius are hidden by disabling their renderers, not
						// destroyed, so a later selection can show them again without
						// instantiating.
						if(createdSelectionIcon == true) if (selectionIconVisible == true){
							var iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
							if(workRadiusAnimation != null){
								var radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();
								radiusRenderer.enabled = false;
							}
							iconRenderer.enabled = false;
							selectionIconVisible = false;
						}
					}
				}
			}

			if(isSelected == true){
				hasBeenSelected = true;
				mainInfoTitleTextBox.text = buildingName;
				mainInfoSubTextBox.text = buildingInfo+ "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\tTOTAL WORKERS: " + JobsFull;

				// Called every frame while selected, so the trade window always holds this
				// building's current storage values.
				tradeWindow.GetComponent<TradeMenuControllerScript>().AssignTradeValues(gameObject, marketStorageCap, marketFoodStored, marketWoodStored, marketStoneStored, marketMetalStored);
				tradeButton.GetComponent<Image>().enabled = true;
				tradeButton.GetComponent<Button>().interactable = true;

				if(createdSelectionIcon == false){
					int iconHeight;
					if(gameObject.transform.name == ("market1")){
						iconHeight = 24;
					} else {
						iconHeight = 15;
					}
					createdSelectionIcon = true;
					selectionIconVisible = true;
					jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
					// The new instance replaces the prefab reference in selectionIcon, so later
					// hides and shows toggle this one instance. Example: at y = 10 a market1 icon
					// sits at y = 34 and a shop icon at y = 25.
					selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + iconHeight, gameObject.transform.position.z), gameObject.transform.rotation);
					if(workRadiusAnimation != null){
						workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
						workRadiusAnimation.transform.parent = gameObject.transform;
					}
				}

				if(createdSelectionIcon == true)
					if (selectionIconVisible == false){
					var iconRenderer = selectionIcon.GetComponent<SpriteRenderer>();
					iconRenderer.enabled = true;
					if(workRadiusAnimation != null){
						var radiusRenderer = workRadiusAnimation.GetComponent<SpriteRenderer>();
						radiusRenderer.enabled = true;
					}
					selectionIconVisible = true;
					jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
				}
			}

			//Constantly updates the info text while the building is selected
			if(isSelected == true && hasBeenSelected == true){
				mainInfoSubTextBox.text = buildingInfo+ "\nJOBS OPEN: " + JobsOpen + " / " + JobsTotal + "\t TOTAL WORKERS: " + JobsFull;
				jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 1);
			}

			yield return null;
		}
	}

	//When at or below 0 hp, the building is destroyed
				IEnumerator CheckForDestruction(){
		// Checks hp every half second. If the building is selected when hp reaches zero, it clears
		// the UI itself, because CheckIfSelected has stopped looping and can no longer deselect.
		while(hp > -100000){
			if(hp <= 0){
				if(isSelected == true){
					GlobalResources.canInteractUI = true;
					GlobalResources.canInteractUI = true;
					jobCreationInfoText.color = new Color(jobCreationInfoText.color.r, jobCreationInfoText.color.g, jobCreationInfoText.color.b, 0);
					mainInfoTitleTextBox.text = string.Empty;
					mainInfoSubTextBox.text = string.Empty;
					tradeButton.GetComponent<Image>().enabled = false;
					tradeButton.GetComponent<Button>().interactable = false;

					tradeWindow.GetComponent<CanvasGroup>().interactable = false;
					tradeWindow.GetComponent<CanvasGroup>().blocksRaycasts = false;
					tradeWindow.GetComponent<CanvasGroup>().alpha = 0;
				}
				StartCoroutine(DemolishBuilding());
				yield break;
			}
			yield return new WaitForSeconds(.5f);
		}
	}

	IEnumerator JobManager(){
		// Every 0.3 seconds rescans all Person-tagged objects. This loop and those below keep
		// running after hp reaches zero; only CheckIfSelected stops there.
		while(hp > -10000){
			globalSettlers = GameObject.FindGameObjectsWithTag("Person");
			//Loops through all people. While jobs are open, unassigned workers of this job or villagers take the job.

			if(JobsOpen > 0){
				// The JobsFull < JobsOpen test is made for each settler, so hiring stops mid-scan.
				// Example: JobsOpen 3, JobsFull 1 and five villagers hires the first two.
				for (int i = 0; i < globalSettlers.Length; i++){
					if(gameObject.transform.name == ("market1")){
						// A settler already holding this job is only taken if it has no workPlace,
						// while a Villager is converted without that check. Each hire adds to
						// workers and JobsFull together.
						if((globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Merchant") && JobsFull < JobsOpen && globalSettlers[i].GetComponent<SettlerCore>().workPlace == null){
						globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Merchant";
						globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
						globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
						workers.Add(globalSettlers[i]);
						workRate += .1f;
						JobsFull++;
						} else
						if((globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager") && (JobsFull < JobsOpen)){
						globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Merchant";
						globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
						globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
						workers.Add(globalSettlers[i]);
						workRate += .1f;
						JobsFull++;
						}
					} else {
						if((globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Shopkeeper") && JobsFull < JobsOpen && globalSettlers[i].GetComponent<SettlerCore>().workPlace == null){
						globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Shopkeeper";
						globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
						globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
						workers.Add(globalSettlers[i]);
						workRate += .1f;
						JobsFull++;
						} else
						if((globalSettlers[i].GetComponent<SettlerCore>().currentJob == "Villager") && (JobsFull < JobsOpen)){
						globalSettlers[i].GetComponent<SettlerCore>().currentJob = "Shopkeeper";
						globalSettlers[i].GetComponent<SettlerCore>().ChangeMeshForester();
						globalSettlers[i].GetComponent<SettlerCore>().workPlace = gameObject;
						workers.Add(globalSettlers[i]);
						workRate += .1f;
						JobsFull++;
						}
					}
				}
			}

			//Dequeues a worker if the open jobs are decreased past filled jobs
			if(JobsFull > JobsOpen && gameObject.transform != null){
				// Releases only the most recently added worker per tick, at index JobsFull - 1,
				// which relies on workers and JobsFull staying in step. Example: cutting JobsOpen
				// from 3 to 1 with three workers takes two ticks.
				workers[JobsFull-1].GetComponent<SettlerCore>().currentJob = "Villager";
				workers[JobsFull-1].GetComponent<SettlerCore>().workPlace = null;
				workers[JobsFull-1].GetComponent<SettlerCore>().ChangeMeshVillager();
				workers.RemoveAt(JobsFull-1);
				workRate -= .1f;
				JobsFull--;
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	IEnumerator JobChangeInput(){
		// The 0.1 second waits pause only this coroutine, so the sub text flashes green or yellow
		// and then turns white, and no key is read meanwhile.
		while(hp > -10000){
			if(hasBeenSelected){
			var inGameSoundController = GameObject.Find("inGameSoundController");
				// E raises JobsOpen up to JobsTotal and Q lowers it to zero; a key pressed at
				// either limit does nothing.
				if(Input.GetKeyUp("e") && JobsOpen < JobsTotal){
					JobsOpen ++;
					inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsOpenedSoundEffect();
					mainInfoSubTextBox.color = Color.green;
					yield return new WaitForSeconds(.1f);
					mainInfoSubTextBox.color = Color.white;
				}
				if(Input.GetKeyUp("q") && JobsOpen > 0){
					JobsOpen --;
					inGameSoundController.GetComponent<inGameSoundControllerScript>().JobsClosedSoundEffect();
					mainInfoSubTextBox.color = Color.yellow;
					yield return new WaitForSeconds(.1f);
					mainInfoSubTextBox.color = Color.white;
				}
			}
			yield return null;
		}
	}

	//-----INCOME MECHANIC-----
	//Every 2 seconds:
	//Marketplace gains 3 gold per worker
	//Shop gains 4% - 8% of the total population in gold

	//At least one worker is required per shop/market to accumulate gold
	IEnumerator AddGold(){
		while(hp > -10000){
			// Pays only when at least one worker is present. Example: a marketplace with four
			// workers adds 4 * 3 = 12 gold each two-second tick.
			if(JobsFull > 0){
				if(gameObject.transform.name == ("market1")){
					var amountToAdd = JobsFull*3;
					GlobalResources.globalGold += Mathf.RoundToInt(amountToAdd);
				} else {
					// Shop income follows population, not worker count. Example: 50 people gives 2
					// to 4 gold, and with 10 people the 0.4 to 0.8 result rounds to 0 or 1.
					var amountToAdd = GlobalResources.globalPop.Length * Random.Range(.04f, .08f); //4% - 8% of total pop every 2 seconds
					GlobalResources.globalGold += Mathf.RoundToInt(amountToAdd);
				}
			}
			yield return new WaitForSeconds(2);
		}
	}

	IEnumerator DelayRandomizeRoof(){
		// The body runs once: after a 0.01 second wait a non-marketplace building calls
		// RandomizeMaterials, then yield break ends the coroutine.
		while(hp > -1000){

			yield return new WaitForSeconds(0.01f);

			if(gameObject.transform.name == ("market1")){

			} else {
				RandomizeMaterials();
			}
			yield break;
		}
	}
}
