/*
 * Moves a sprite marker across the ground under the mouse so the player can choose where the
 * starting building goes. The marker is cyan where it can be placed and red where it can't.
 * canPlace is cleared by touching a Mountain or Tree and by mapEdgeCheck outside the spawn bounds.
 * It is set back by any collision exit and by a once-a-second coroutine. Releasing the left button
 * while placeable spawns startingBuilding at ground height, shows the cursor again and destroys
 * the marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class landerIndicatorCode : MonoBehaviour
{
    Camera mainCamera;
    public bool landerArrived;
    public GameObject[] hideableUI;
    bool canPlace;
    public GameObject startingBuilding;
    public GameObject cityCore;

    float spawnWidth;
    float spawnHeight;
    float spawnEdgeOffset;
    bool spawnOutOfBounds;
    // Start is called before the first frame update
    void Start()
    {
        canPlace = true;
        spawnOutOfBounds = false;
        
        // Takes one Camera found in the scene; that object must also carry a CamController, or
        // Start fails reading panLimit.
        mainCamera = FindObjectOfType<Camera>();
        gameObject.GetComponent<SpriteRenderer>().color = Color.cyan;
        
        spawnEdgeOffset = .78f;
        // The x limit feeds the x bound and the y limit the z bound, as the camera pans, each at
        // 78 percent of the camera pan limit.
        spawnHeight = mainCamera.GetComponent<CamController>().panLimit.y * spawnEdgeOffset;
        spawnWidth = mainCamera.GetComponent<CamController>().panLimit.x * spawnEdgeOffset;
        
        StartCoroutine(CheckIfWithinBounds());
        
        // The marker stands in for the cursor until placement shows it again.
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
		// Bounds are tested against last frame's position, before this frame's move below.
		mapEdgeCheck();
		
        if(canPlace == true)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.cyan;
        }

        if(canPlace == false)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.red;
        }
        
        Ray cameraRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        // A horizontal plane at y 0. If the ray runs parallel to it or points away from it,
        // Raycast returns false and the marker stays put.
        Plane groundPlane = new Plane(Vector3.up, Vector3.zero);

        float rayLength;

        if (groundPlane.Raycast(cameraRay, out rayLength))
        {
            Vector3 pointToFace = cameraRay.GetPoint(rayLength);
            // Only x and z follow the mouse; the marker keeps its own height.
            transform.position = new Vector3(pointToFace.x, transform.position.y, pointToFace.z);
        }

        if(Input.GetMouseButtonUp(0) && canPlace == true)
        {
            for (int i = 0; i < hideableUI.Length; i++)
            {
            }
            
            Cursor.visible = true;
            Instantiate(startingBuilding, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.Euler(-90, 0, 0));
            Destroy(gameObject);

        }
        
        else
        {
            for (int i = 0; i < hideableUI.Length; i++)
            {
            }
        }

    }
    
    void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Mountain")
        {
            canPlace = false;
        }

        if(col.gameObject.tag == "Tree")
        {
            canPlace = false;
        }
    }
    
    void OnCollisionExit(Collision col)
    {
        // Any exit sets placement back on, whatever the tag. An out-of-bounds marker is blocked
        // again by the next Update's edge check.
        canPlace = true;
    }
    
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
    
    IEnumerator CheckIfWithinBounds()
    {
        // Loops as long as the camera reference is set.
        while(mainCamera != null)
        {
            // mapEdgeCheck only ever blocks, so this check is what unblocks the marker once it
            // moves back inside the bounds, within about a second.
            if(spawnOutOfBounds == true && canPlace == false)
            {
                spawnOutOfBounds = false;
                canPlace = true;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
