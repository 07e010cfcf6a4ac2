using UnityEngine;

/// <summary>
/// Adds no behaviour to GroundTextureClassScript.
/// </summary>
public class groundTextureCode : GroundTextureClassScript {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
