using UnityEngine;

public class SettlerCore : SettlerClassScript {

    void Update () {

        // Runs every frame and accumulates, so the object turns a further -90 degrees about its
        // local x axis each frame.
        this.transform.Rotate(-90, 0, 0);

    }
	
	
}
