/*
 * Starts placing a building from a menu button. When UI interaction is allowed,
 * SpawnCollisionObject closes the build options, blocks further UI interaction, creates one of up
 * to three checker prefabs at the world origin and hides the given menu.
 */
using UnityEngine;

public class SpawnCollisionChecker : MonoBehaviour {

    public GameObject collisionChecker1;
    public GameObject collisionChecker2;
    public GameObject collisionChecker3;

    public GameObject collisionCheckerToPlace;

    public float rotationCorrector;

    public GameObject menuToHide;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    #region Functions

    public void SpawnCollisionObject()
    {
        // The call is ignored while canInteractUI is false, so a second click before interaction
        // is re-enabled places nothing.
        if(GlobalResources.canInteractUI == true)
        {
            CoreControllerScript.showingBuildOptions = false;
            GlobalResources.canInteractUI = false;
            // Integer Random.Range(1, 4) yields 1, 2 or 3, and an empty second or third slot falls
            // back to collisionChecker1.
            switch (Random.Range(1, 4))
            {
                case 1:
                    if (collisionChecker1 != null)
                    {
                        collisionCheckerToPlace = collisionChecker1;
                    }
                    else
                    {
                        collisionCheckerToPlace = collisionChecker1;
                    }
                    break;
                case 2:
                    if (collisionChecker2 != null)
                    {
                        collisionCheckerToPlace = collisionChecker2;
                    }
                    else
                    {
                        collisionCheckerToPlace = collisionChecker1;
                    }
                    break;
                case 3:
                    if (collisionChecker3 != null)
                    {
                        collisionCheckerToPlace = collisionChecker3;
                    }
                    else
                    {
                        collisionCheckerToPlace = collisionChecker1;
                    }
                    break;
            }
            // The checker is rotated by rotationCorrector degrees about x only.
            Instantiate(collisionCheckerToPlace, new Vector3(0, 0, 0), Quaternion.Euler(rotationCorrector, 0, 0));

            menuToHide.SetActive(false);
        }
    }

    #endregion
}
