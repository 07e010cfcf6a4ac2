/*
 * Shows a title and subtext in two shared scene text boxes while the pointer is over this UI
 * element, and blanks them on exit. Entering also clears GlobalResources.canInteractWithWorld, and
 * exiting sets it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHoverCode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private Text mainInfoTitleTextBox;
	private Text mainInfoSubTextBox;
	public string TitleHoverText;

	[Multiline(12)]
	[Tooltip("Info Subtext")]
	public string SubHoverText;

	// Start is called before the first frame update
	void Start()
    {
		mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
		mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
	}

    // Update is called once per frame
    void Update()
    {
        
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
		GlobalResources.canInteractWithWorld = false;
		// Text changes only while canInteractUI is true, so after a world click selects something,
		// hovering leaves the info boxes untouched.
		if (GlobalResources.canInteractUI)
		{
			mainInfoTitleTextBox.text = TitleHoverText;
			mainInfoSubTextBox.text = SubHoverText;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GlobalResources.canInteractWithWorld = true;
		if (GlobalResources.canInteractUI)
		{
			mainInfoTitleTextBox.text = string.Empty;
			mainInfoSubTextBox.text = string.Empty;
		}
	}
}
