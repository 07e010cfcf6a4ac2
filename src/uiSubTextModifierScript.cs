using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiSubTextModifierScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private Text mainInfoTitleTextBox;
	private Text mainInfoSubTextBox;
	private Coroutine updateSubTitleRoutine;

	public string TitleHoverText;
	public string SubHoverText;
	
	public string uiIdentifier;
	public bool toShowInfo; //whether to show subinfo for continuously updating information
							//like food

	// Start is called before the first frame update
	void Start()
    {
		mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
		mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();

		toShowInfo = false;
	}

    // Update is called once per frame
    void Update()
    {
        
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		toShowInfo = true;
		mainInfoTitleTextBox.text = TitleHoverText;
		mainInfoSubTextBox.text = SubHoverText;
		if (updateSubTitleRoutine != null)
		{
			StopCoroutine(updateSubTitleRoutine);
		}
		// Any earlier loop is stopped first so only one coroutine ever writes the panel.
		updateSubTitleRoutine = StartCoroutine(UpdateSubTitle());
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (updateSubTitleRoutine != null)
		{
			StopCoroutine(updateSubTitleRoutine);
			updateSubTitleRoutine = null;
		}
		//so that UI and world interaction dont collide
		//incase UI element is reduced as a result of world interaction
		//eg hiriing a person - updates hover info right before pointer exit
		if (GlobalResources.canInteractWithWorld)
		{
			toShowInfo = false;
			mainInfoTitleTextBox.text = string.Empty;
			mainInfoSubTextBox.text = string.Empty;
		}
	}

	/// <summary>
	/// Rewrites the food line every 0.2 seconds until hover ends or the game is over.
	/// </summary>
	private IEnumerator UpdateSubTitle()
	{
		while (!GlobalResources.isGameOver)
		{
			if (toShowInfo)
			{
				switch (uiIdentifier)
				{
					case "Food":
						{
							// The rate is doubled before display, so a rate of 0.35 shows as
							// "Consuming 0.7 Food/Sec".
							SubHoverText = "Consuming " + System.Math.Round(GlobalResources.foodConsumptionRate*2, 1) + " Food/Sec";
							//continuously updates food rate
							mainInfoSubTextBox.text = SubHoverText;
							break;
						}
				}
			}
			else
			{
				// Ends the loop once hover is off, instead of waiting for game over.
				break;
			}

			yield return new WaitForSeconds(0.2f);
		}
	}
}
