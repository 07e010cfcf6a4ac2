using UnityEngine;

/// <summary>
/// Adds no behaviour to MountainClassScript.
/// </summary>
public class mountainCode : MountainClassScript {

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
