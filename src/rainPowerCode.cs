/*
 * Ends a rain after a set number of seconds. A once-a-second counter sets the animator's fadeOut
 * flag when it equals maxRainDuration, and SelfDestruct removes the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rainPowerCode : MonoBehaviour {

    public int rainDurationTimer;
    public int maxRainDuration;

    // Use this for initialization
    void Start () {

        rainDurationTimer = 0;

        StartCoroutine(rainDurationController());
    }


    /// <summary>
    /// Implementing OnAnimatorMove makes Unity leave root motion to this method. Writing back the
    /// current position stops the animator from moving the object.
    /// </summary>
    void OnAnimatorMove()
    {
        Animator animator = GetComponent<Animator>();

        if (animator) {

            Vector3 newPosition = transform.position;
            transform.position = newPosition;

        }
    }

    //called by the per spawn of rain effect
    public void SelfDestruct()
    {
        Destroy(gameObject);
    }

    IEnumerator rainDurationController()
    {
        while (GlobalResources.isGameOver == false)
        {
            yield return new WaitForSeconds(1f);

            rainDurationTimer++;

            // The equality test matches only once, and a maxRainDuration of 0 or less is never
            // reached.
            if (rainDurationTimer == maxRainDuration)
            {
                gameObject.GetComponent<Animator>().SetBool("fadeOut", true);
            }
        }
    }
    
}
