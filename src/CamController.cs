/*
 * Holds camera pan and zoom settings; placement scripts read its panLimit to bound where they
 * spawn.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
	public float panSpeed;
	public float panBorderThickness;
	
	public Vector2 panLimit;
	
	public float scrollSpeed;
	public float minY;
    public float maxY;
    
    private float mouseX;
    private float mouseY;


}
