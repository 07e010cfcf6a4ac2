/*
 * Turns a falling meteor into an explosion. On its first collision with anything not tagged
 * IgnoreOutsideCollisions, it hides itself, drops its physics, spawns the explosion prefab at its
 * position and destroys itself.
 */
using UnityEngine;

public class meteorScript : MonoBehaviour
{
    public GameObject meteorExplosion;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "IgnoreOutsideCollisions")
        {
            return;
        }

        else
        {
            GetComponent<MeshRenderer>().enabled = false;
            Destroy(GetComponent<Rigidbody>());
            GetComponent<Light>().enabled = false;
            Instantiate(this.meteorExplosion, transform.position, Quaternion.Euler(-90, 0, 0));
            Destroy(gameObject);
        }
    }
}
