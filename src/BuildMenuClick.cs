/*
 * Keeps one build menu panel in step with the shared CoreControllerScript.showingBuildOptions
 * flag. A UI call to ToggleMenuShow opens or closes the panel, and Update hides it when the flag
 * is cleared elsewhere or when the right mouse button is released.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildMenuClick : MonoBehaviour {

    public GameObject menuToShow;
	
	// Update is called once per frame
	void Update () {
        // When any other script clears the flag, this panel closes on the next frame.
        if(CoreControllerScript.showingBuildOptions == false)
        {
            menuToShow.SetActive(false);
        }

        if (Input.GetMouseButtonUp(1) && menuToShow.activeSelf && CoreControllerScript.showingBuildOptions == true)
        {
            CoreControllerScript.showingBuildOptions = false;
            menuToShow.SetActive(false);
        }
    }

    #region Functions

    public void ToggleMenuShow()
    {
        // A hidden panel opens whatever the flag says, but a shown panel closes only while the
        // flag is still set.
        if(menuToShow.activeSelf == false && CoreControllerScript.showingBuildOptions == false)
        {
            CoreControllerScript.showingBuildOptions = true;
            menuToShow.SetActive(true);
        }
        else if(menuToShow.activeSelf == false && CoreControllerScript.showingBuildOptions == true)
        {
            CoreControllerScript.showingBuildOptions = true;
            menuToShow.SetActive(true);
        }
        else if(menuToShow.activeSelf == true && CoreControllerScript.showingBuildOptions == true)
        {
            CoreControllerScript.showingBuildOptions = false;
            menuToShow.SetActive(false);
        }
    }

    #endregion
}
