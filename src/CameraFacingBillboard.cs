using UnityEngine;

/// <summary>
/// Turns the object about the vertical axis only, so it faces the camera without tilting.
/// </summary>
public class CameraFacingBillboard : MonoBehaviour
{
	public Camera mainCamera;

	public Sprite playerFollowerIcon;

	// Start is called before the first frame update
	void Start()
	{
		mainCamera = FindObjectOfType<Camera>();
	}

	// Update is called once per frame
	void Update()
	{
		// Keeping this object's own height stops the look target from pitching the object up or
		// down.
		Vector3 targetPostition = new Vector3(mainCamera.transform.position.x,
										   this.transform.position.y,
										   mainCamera.transform.position.z);
		this.transform.LookAt(targetPostition);
	}
}
