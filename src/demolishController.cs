/*
 * Switches the shared demolish mode on and off. ClickOnDemolish sets GlobalResources.canDemolish
 * and shows the demolish cursor, and while the mode is on, Update ends it on the first left or
 * right mouse press.
 */
using UnityEngine;
using UnityEngine.UI;

public class demolishController : MonoBehaviour {

    public Texture2D normalCursor;
    public Texture2D demoCursor;
    Text mainInfoTitleTextBox, mainInfoSubTextBox;

    // Use this for initialization
    void Start () {
        // Objects named globalInfoMainText and globalInfoSubText must exist with Text components
        // when Start runs.
        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        if(GlobalResources.canDemolish == true)
        {
            // Both buttons end the mode the same way: the flag is cleared, UI interaction is
            // re-enabled, the normal cursor comes back and both info text boxes are emptied.
            if (Input.GetMouseButtonDown(1))
            {
                GlobalResources.canDemolish = false;
                GlobalResources.canInteractUI = true;
                Cursor.SetCursor(normalCursor, Vector2.zero, CursorMode.Auto);
                mainInfoTitleTextBox.text = string.Empty;
                mainInfoSubTextBox.text = string.Empty;
            }

            if (Input.GetMouseButtonDown(0))
            {
                GlobalResources.canDemolish = false;
                GlobalResources.canInteractUI = true;
                Cursor.SetCursor(normalCursor, Vector2.zero, CursorMode.Auto);
                mainInfoTitleTextBox.text = string.Empty;
                mainInfoSubTextBox.text = string.Empty;
            }
        }
    }

    #region Functions

    public void ClickOnDemolish()
    {
        GlobalResources.canDemolish = true;
        Cursor.SetCursor(demoCursor, Vector2.zero, CursorMode.Auto);
    }

    #endregion
}
