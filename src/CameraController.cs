/*
 * Pans the camera each frame from the W, A, S and D keys or from the mouse resting near a screen
 * edge, and zooms an orthographic camera with the scroll wheel. Each pan branch clamps a working
 * copy of the position to panLimit, steps two axes by panSpeed times deltaTime, and lerps the
 * transform toward that target. Several branches can fire in one frame, and each starts from the
 * working copy the branch before it left, so their steps add up. Start records the time that every
 * lerp factor is measured from.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public float panSpeed = 20f;
	public float panBorderThickness = 10f;
	
	public Vector2 panLimit;
	
	public float scrollSpeed = 20f;
	public float minZoom = 10f;
	public float maxZoom = 100f;
	
	public Camera cam;

	public float smoothValue;
    float targetPosX;
    float targetPosZ;
    Vector3 targetPos;
    
    float startTime;
    
    void Start()
    {
        // Set only once, so every lerp factor grows with game time since Start, not with time
        // since a key was pressed.
        startTime = Time.time;
    }
    
    void Update()
    {
        Vector3 currentPos = transform.position;

		//camera pan check
		if(Input.GetKey("w") || Input.mousePosition.y >= Screen.height - panBorderThickness)
		{
            // panSpeed multiplies here and divides out on the next line, so percentageComplete is
            // just the seconds since Start. Vector3.Lerp clamps it to 1, so 0.25 seconds in, the
            // camera covers a quarter of the way to the target; from one second on, it jumps
            // straight there.
            float timeSinceStarted = (Time.time - startTime) * panSpeed;
            float percentageComplete = timeSinceStarted / panSpeed;
            
            // The clamp comes before the step, so the target can lie up to one step past panLimit.
            // With panSpeed 20 and deltaTime 0.02, that is 0.4 units.
            currentPos.x = Mathf.Clamp(currentPos.x, -panLimit.x, panLimit.x);
            currentPos.z = Mathf.Clamp(currentPos.z, -panLimit.y, panLimit.y);
            
            // W moves +z and +x together, so one screen direction maps to a world diagonal. The
            // result is written back into currentPos, which the later branches start from.
            targetPosZ = currentPos.z += panSpeed * Time.deltaTime;
            targetPosX = currentPos.x += panSpeed * Time.deltaTime;
            
            // The height is taken from the live transform, so panning never changes y.
            targetPos = new Vector3(targetPosX, transform.position.y, targetPosZ);
            
            transform.position = Vector3.Lerp(transform.position, targetPos, percentageComplete);
		}
		
		if(Input.GetKey("s") || Input.mousePosition.y <= panBorderThickness)
		{
		    float timeSinceStarted = (Time.time - startTime) * panSpeed;
            float percentageComplete = timeSinceStarted / panSpeed;
            
            currentPos.x = Mathf.Clamp(currentPos.x, -panLimit.x, panLimit.x);
            currentPos.z = Mathf.Clamp(currentPos.z, -panLimit.y, panLimit.y);
            
            // S is the exact reverse of W, so holding both leaves the working copy where it
            // started.
            targetPosZ = currentPos.z -= panSpeed * Time.deltaTime;
            targetPosX = currentPos.x -= panSpeed * Time.deltaTime;
            
            targetPos = new Vector3(targetPosX, transform.position.y, targetPosZ);
            
            transform.position = Vector3.Lerp(transform.position, targetPos, percentageComplete);
		}
		
		if(Input.GetKey("a") || Input.mousePosition.x <= panBorderThickness)
		{
            float timeSinceStarted = (Time.time - startTime) * panSpeed;
            float percentageComplete = timeSinceStarted / panSpeed;
            
		    currentPos.x = Mathf.Clamp(currentPos.x, -panLimit.x, panLimit.x);
            currentPos.z = Mathf.Clamp(currentPos.z, -panLimit.y, panLimit.y);
            
            // A pairs -x with +z, the mirror image of D below.
            targetPosZ = currentPos.z += panSpeed * Time.deltaTime;
            targetPosX = currentPos.x -= panSpeed * Time.deltaTime;
            
            targetPos = new Vector3(targetPosX, transform.position.y, targetPosZ);
            
            transform.position = Vector3.Lerp(transform.position, targetPos, percentageComplete);
		}
		
		if(Input.GetKey("d") || Input.mousePosition.x >= Screen.width - panBorderThickness)
		{
            float timeSinceStarted = (Time.time - startTime) * panSpeed;
            float percentageComplete = timeSinceStarted / panSpeed;
            
            currentPos.x = Mathf.Clamp(currentPos.x, -panLimit.x, panLimit.x);
            currentPos.z = Mathf.Clamp(currentPos.z, -panLimit.y, panLimit.y);
            
            // D moves +x and -z, so it cancels A when both are held.
            targetPosX = currentPos.x += panSpeed * Time.deltaTime;
            targetPosZ = currentPos.z -= panSpeed * Time.deltaTime;
            
            targetPos = new Vector3(targetPosX, transform.position.y, targetPosZ);
            
            transform.position = Vector3.Lerp(transform.position, targetPos, percentageComplete);
		}
		
		//camera zoom check
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		// Zoom is applied here and again below while inside minZoom-maxZoom, so within that range a
		// scroll moves twice as far; the final clamp keeps it in minZoom-maxZoom.
		cam.orthographicSize -= scroll * scrollSpeed * 100f * Time.deltaTime;
		
		// The bounds are strict, so at exactly minZoom or maxZoom the second zoom step is skipped.
		if(cam.orthographicSize > minZoom && cam.orthographicSize < maxZoom)
		{
		    cam.orthographicSize -= scroll * scrollSpeed * 100f * Time.deltaTime;
		}
		
		cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minZoom, maxZoom);
    }
}
