/*
 * Drives a building ghost that follows the mouse, tints its materials green or red, turns under
 * the rotate keys, and on a left click places buildingToPlace. Placing also plays a puff and
 * sound, subtracts five costs from GlobalResources, clears the info texts, reopens UI and world
 * interaction, and destroys the ghost. canPlace is shared by the collision callbacks, mapEdgeCheck
 * and three coroutines. The enoughResources flag decides whether the bounds coroutine and
 * collision exits may set canPlace back to true. Start must find the info text objects and the
 * sound controller by name, and it can attach a work-radius child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class placeStartPlazaCode : MonoBehaviour
{
    Camera mainCamera;
    Vector3 mouseWorldPoint;
    public GameObject inGameSoundController;

    bool canPlace;
    /// <summary>
    /// When true, touching a Road allows placement instead of blocking it.
    /// </summary>
    public bool canPlaceOnRoad;
    bool enoughResources;
    Material[] oldMaterials;
    public GameObject buildingToPlace;
    public GameObject workRadiusIfNecessary;
    public float workRadiusScaleCorrector;
    public GameObject buildPuffParticles;
    public float buildPlacePuffScale;

    float spawnWidth;
    float spawnHeight;
    float spawnEdgeOffset;
    bool spawnOutOfBounds;

    public float woodCost;
    public float stoneCost;
    public float metalCost;
    public float goldCost;
    public float scienceCost;

    Text mainInfoTitleTextBox;
    Text mainInfoSubTextBox;

    public string defaultTitleHoverText;
    private string titleText;
    [Multiline(12), Tooltip("Info Subtext")]public string defaultSubHoverText;
    private string subTitleText;
    
    // Start is called before the first frame update
    void Start()
    {
        // Exact-name lookups, so the scene must hold both text objects.
        mainInfoTitleTextBox = GameObject.Find("globalInfoMainText").GetComponent<Text>();
        mainInfoSubTextBox = GameObject.Find("globalInfoSubText").GetComponent<Text>();

        inGameSoundController = GameObject.Find("inGameSoundController");
        
        canPlace = true;
        enoughResources = true;
        spawnOutOfBounds = false;
        
        mainCamera = FindObjectOfType<Camera>();
        // Renderer.materials gives this renderer its own material instances, so the tint below
        // colours only this ghost.
        oldMaterials = gameObject.GetComponent<Renderer>().materials;
        
        // Bounds match landerIndicatorCode's, each at 78 percent of the pan limit.
        spawnEdgeOffset = .78f;
        spawnHeight = mainCamera.GetComponent<CamController>().panLimit.y * spawnEdgeOffset;
        spawnWidth = mainCamera.GetComponent<CamController>().panLimit.x * spawnEdgeOffset;
        
        if(workRadiusIfNecessary != null)
        {
            // The radius is placed two units above the ghost and parented to it so it follows the
            // ghost. Its scale is set after parenting, so a corrector of 3 gives a local scale of
            // (3, 3, 3).
            GameObject workRadiusObject = Instantiate(workRadiusIfNecessary, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 2, gameObject.transform.position.z), Quaternion.Euler(-90, 0, 0));
            workRadiusObject.transform.parent = gameObject.transform;
            workRadiusObject.transform.localScale = new Vector3(workRadiusScaleCorrector, workRadiusScaleCorrector, workRadiusScaleCorrector);
        }

        StartCoroutine(CheckIfWithinBounds());
        StartCoroutine(CheckForRotation());
        StartCoroutine(CheckForSufficientResources());
    }
    
    /// <summary>
    /// Runs after this frame's coroutines, so the tint and the click test see the canPlace they
    /// have just set.
    /// </summary>
    void LateUpdate()
    {
		// Tests last frame's position; the ghost moves further down.
		mapEdgeCheck();
		
        if(canPlace == true)
        {
           for(int i = 0; i < oldMaterials.Length; i++)
           {
               oldMaterials[i].color = Color.green;
           }
        }

        else
        {
            for(int i = 0; i < oldMaterials.Length; i++)
            {
                oldMaterials[i].color = Color.red;
            }
        }
        
        Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        Plane groundPlane = new Plane(Vector3.up, Vector3.zero);

        float rayLength;

        // The hit point lies on the y 0 plane, so the ghost rests at ground height. If the ray
        // misses, the ghost keeps its last position.
        if (groundPlane.Raycast(cameraRay, out rayLength))
        {
            mouseWorldPoint = cameraRay.GetPoint(rayLength);
            transform.position = mouseWorldPoint;
        }

        if(Input.GetMouseButtonDown(0) && canPlace == true)
        {
            // The puff and the building both take the ghost's rotation, so any turn made with the
            // rotate keys carries over.
            Instantiate(buildPuffParticles, new Vector3(mouseWorldPoint.x, 0, mouseWorldPoint.z), transform.rotation);
            inGameSoundController.GetComponent<inGameSoundControllerScript>().BuildingPoofSoundEffect();
            Instantiate(buildingToPlace, new Vector3(transform.position.x, 0, transform.position.z), transform.rotation);

            // No recheck happens here. canPlace is false whenever any cost is short, which blocks
            // the click. For example, 100 wood less a woodCost of 30 leaves 70.
            GlobalResources.globalWood = GlobalResources.globalWood - woodCost;
            GlobalResources.globalStone = GlobalResources.globalStone - stoneCost;
            GlobalResources.globalGold = GlobalResources.globalGold - goldCost;
            GlobalResources.globalMetal = GlobalResources.globalMetal - metalCost;
            GlobalResources.globalScience = GlobalResources.globalScience - scienceCost;

            GlobalResources.canInteractUI = true;
            
            mainInfoTitleTextBox.text = string.Empty;
            mainInfoSubTextBox.text = string.Empty;
            
            GlobalResources.canInteractWithWorld = true;
            
            Destroy(gameObject);
        }

    }
    
    /// <summary>
    /// Five obstacle tags block placement. Road sets canPlaceOnRoad, which can be true even while
    /// resources are short; CheckForSufficientResources clears it again on its next tick.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        switch(col.gameObject.tag)
        {
            case "Tree":
                canPlace = false;
                break;

            case "Mountain":
                canPlace = false;
                break;
            
            case "Building":
                canPlace = false;
                break;
            
            case "Ore":
                canPlace = false;
                break;
            
            case "Stone":
                canPlace = false;
                break;
            
            case "Road":
                canPlace = canPlaceOnRoad;
                break;

        }
    }
    
    /// <summary>
    /// Repeats on every physics step while a contact lasts, so an obstacle still touching re-blocks
    /// the ghost after another route sets canPlace true.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        switch(col.gameObject.tag)
        {
            case "Tree":
                canPlace = false;
                break;

            case "Mountain":
                canPlace = false;
                break;
            
            case "Building":
                canPlace = false;
                break;
            
            case "Ore":
                canPlace = false;
                break;
            
            case "Stone":
                canPlace = false;
                break;
            
            case "Road":
                canPlace = canPlaceOnRoad;
                break;
        }
    }

    /// <summary>
    /// Only listed tags unblock, and only while resources suffice. Leaving one obstacle while
    /// another still touches unblocks until the next OnCollisionStay.
    /// </summary>
    void OnCollisionExit(Collision col)
    {
        if(enoughResources == true)
        {
            switch(col.gameObject.tag)
            {
                case "Tree":
                    canPlace = true;
                    break;

                case "Mountain":
                    canPlace = true;
                    break;
                
                case "Building":
                    canPlace = true;
                    break;
                
                case "Ore":
                    canPlace = true;
                    break;
                
                case "Stone":
                    canPlace = true;
                    break;
                
                case "Road":
                    canPlace = true;
                    break;
            }
        }
    }
    
    /// <summary>
    /// Sets only blocking flags; CheckIfWithinBounds undoes them.
    /// </summary>
    void mapEdgeCheck()
    {
        if(transform.position.x > spawnWidth)
        {
            canPlace = false;
            spawnOutOfBounds = true;
        }
        
        if(transform.position.x < -spawnWidth)
        {
            canPlace = false;
            spawnOutOfBounds = true;
        }
        
        if(transform.position.z > spawnHeight)
        {
            canPlace = false;
            spawnOutOfBounds = true;
        }
        
        if(transform.position.z < -spawnHeight)
        {
            canPlace = false;
            spawnOutOfBounds = true;
        }
    }
    
    /// <summary>
    /// Turns the ghost two degrees about its local z axis per tick. Ticks can't come faster than
    /// frames, so at 60 frames a second it turns about 120 degrees a second.
    /// </summary>
    IEnumerator CheckForRotation()
    {
        while(buildingToPlace != null)
        {
            // Key bindings come from GlobalInputController.
            if(Input.GetKey(GlobalInputController.rotateBuildClockwise))
            {
                transform.Rotate(0, 0, 2);
            }
            
            if(Input.GetKey(GlobalInputController.rotateBuildCounterClockwise))
            {
                transform.Rotate(0, 0, -2);
            }

            yield return new WaitForSeconds(.01f);
        }
    }
    
    IEnumerator CheckIfWithinBounds()
    {
        while(mainCamera != null)
        {
            // Unblocks only when resources suffice, so a shortage stays blocked even after the
            // ghost moves back inside the bounds.
            if(spawnOutOfBounds == true && canPlace == false && enoughResources == true)
            {
                spawnOutOfBounds = false;
                canPlace = true;
            }
            yield return new WaitForSeconds(1);
        }
    }
    
    IEnumerator CheckForSufficientResources()
    {
        while(buildingToPlace != null)
        {
            // Any single shortfall blocks placement. For example, 5 stone against a stoneCost of
            // 10 blocks it and shows the warning.
            if(GlobalResources.globalWood < woodCost || GlobalResources.globalStone < stoneCost || GlobalResources.globalMetal < metalCost ||
            GlobalResources.globalGold < goldCost || GlobalResources.globalScience < scienceCost)
            {
                enoughResources = false;
                canPlace = false;

                mainInfoSubTextBox.text = "Not enough resources to build this structure!";
            }

            else
            {
                // Unblocks once resources suffice again; an obstacle still touching blocks it again
                // on the next physics step.
                if(enoughResources == false)
                {
                    canPlace = true;
                }
                enoughResources = true;

                // Rewritten each tick while resources suffice, so the hover text replaces the
                // warning as soon as costs are met.
                mainInfoTitleTextBox.text = defaultTitleHoverText;
                mainInfoSubTextBox.text = defaultSubHoverText;
            }

            yield return new WaitForSeconds(.01f);
        }

    }
}
