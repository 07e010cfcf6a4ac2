using UnityEngine;

public class SettlerCore : SettlerClassScript {

    void Update () {

        // Holds the model turned -90 degrees about x, as buildings are spawned.
        this.transform.rotation = Quaternion.Euler(-90, 0, 0);

    }
	
	
}
