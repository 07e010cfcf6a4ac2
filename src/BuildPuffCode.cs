using UnityEngine;

public class BuildPuffCode : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // The object lives for four times the particle system's main duration.
        Destroy(gameObject, GetComponent<ParticleSystem>().main.duration * 4);
    }
}
