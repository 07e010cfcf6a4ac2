/*
 * Runs a shop or marketplace building as six coroutines launched from Start, which pass state to
 * each other only through inherited fields such as JobsOpen, JobsFull and isSelected and the
 * shared UI references. The name "market1" selects marketplace behaviour with four slots and a
 * fixed roof; every other name gets one slot and RandomizeMaterials. Selection shows the
 * building's text, trade button and a selection icon, and E and Q change the open slot count.
 * JobManager moves settlers in or out to match that count, and AddGold credits gold every two
 * seconds while the building is staffed. Once hp is zero or less, the selection UI is hidden and
 * DemolishBuilding begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopCode : ShopClassScript {

	//Visible property settings for editor
	[Multiline(12)]
	[Tooltip("Building Info")]
	public string buildingInfo; //This string determines what text is displayed to the user

	/// <summary>
	/// True from the first frame this building's selection UI is shown until a qualifying click
	/// deselects it; it gates the E and Q handling in JobChangeInput.
	/// </summary>
	public bool hasBeenSelected;

	/// <summary>
	/// UI lookups precede the StartCoroutine calls since each coroutine executes up to its first
	/// yield immediately and may touch these text boxes.
	/// </summary>
	void Start(){
		//Creates a new list of GameObjects for the building
		workers = new List<GameObject>();

		//Determines whether the building is marketplace or shop
		if(gameObject.transform.name == ("market1")){
			// Four slots for the marketplace and one otherwise; JobChangeInput uses this as the
			// ceiling for JobsOpen.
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
	/// Loops once per frame while hp stays above zero. Deselection is handled first, so a
	/// qualifying click leaves isSelected false and the select block does not run that frame.
	/// </summary>
	IEnumerator CheckIfSelected(){
		hasBeenSelected = false;
		while(hp > 0){
			if(hasBeenSelected == true){
				if(Input.GetMouseButtonUp(1) || (Input.GetMouseButtonDown(0))){
					// Clicks are ignored for deselection unless GlobalResources.canTradeUI is
					// true.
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

						// Hiding only disables renderers, leaving the instances in place for reuse
						// on the next selection.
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

				// Pushed every frame of selection so the trade window reflects current stock.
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
					// Overwriting selectionIcon with its instance means it is created only once,
					// guarded by createdSelectionIcon. Example: a shop at y = 4 gets its icon at y
					// = 19, a market1 at y = 28.
					selectionIcon = Instantiate(selectionIcon, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + iconHeight, gameObject.transform.position.z), gameObject.transform.rotation);
					if(workRadiusAnimation != null){
						workRadiusAnimation = Instantiate(workRadiusAnimation, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), gameObject.transform.rotation);
						// Parented to the building so it follows it, placed two units above.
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
		// Half-second polling. A selected building clears its own info and trade UI here, because
		// CheckIfSelected has already exited at zero hp.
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
				// yield break keeps DemolishBuilding from being started again on later polls.
				StartCoroutine(DemolishBuilding());
				yield break;
			}
			yield return new WaitForSeconds(.5f);
		}
	}

	IEnumerator JobManager(){
		// Rescans settlers every 0.3 seconds; like JobChangeInput and AddGold, it does not stop
		// when hp reaches zero.
		while(hp > -10000){
			globalSettlers = GameObject.FindGameObjectsWithTag("Person");
			//Loops through all people. While jobs are open, unassigned workers of this job or villagers take the job.

			if(JobsOpen > 0){
				// The slot check is repeated for every settler, so the scan fills only free slots.
				// Example: one open shop slot and three villagers converts just the first villager
				// found.
				for (int i = 0; i < globalSettlers.Length; i++){
					if(gameObject.transform.name == ("market1")){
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
						// A settler with this job is reused only when its workPlace is null, and a
						// Villager is taken regardless. Both paths add 0.1 to workRate and append
						// to workers.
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
				// Removes one worker per tick, always the last one in workers, at index JobsFull -
				// 1. Example: closing two of three filled slots frees both after two ticks, about
				// 0.6 seconds.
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
		// While selected, key releases are read every frame, and each change blocks this coroutine
		// for 0.1 seconds during the colour flash.
		while(hp > -10000){
			if(hasBeenSelected){
			var inGameSoundController = GameObject.Find("inGameSoundController");
				// Bounded to 0..JobsTotal: E at the ceiling or Q at zero is ignored, with no sound
				// or flash.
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
			// No worker means no gold, even for a shop whose amount ignores worker count.
			if(JobsFull > 0){
				if(gameObject.transform.name == ("market1")){
					// Example: two marketplace workers add 2 * 3 = 6 gold per two-second tick.
					var amountToAdd = JobsFull*3;
					GlobalResources.globalGold += Mathf.RoundToInt(amountToAdd);
				} else {
					// Example: 100 people yields 4 to 8 gold per tick, rounded to the nearest
					// whole number.
					var amountToAdd = GlobalResources.globalPop.Length * Random.Range(.04f, .08f); //4% - 8% of total pop every 2 seconds
					GlobalResources.globalGold += Mathf.RoundToInt(amountToAdd);
				}
			}
			yield return new WaitForSeconds(2);
		}
	}

	IEnumerator DelayRandomizeRoof(){
		// Executes a single pass: wait 0.01 seconds, randomize materials unless this is "market1",
		// then stop.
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
