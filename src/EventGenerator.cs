/*
 * Schedules random disasters and reports them on screen. Awake finds the scene objects it needs
 * and starts two coroutines. The first reads the saved difficulty to set a wait range, then hands
 * off to a one-second tick timer that runs a fire or locust event each time the wait runs out. The
 * second polls the event manager's fire and locust lists five times a second and shows or hides
 * the warning text, icon and sound. Fires are placed by a line cast from the camera to a random
 * building, and swarms spawn at a random ground point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventGenerator : MonoBehaviour
{

    public GameObject mainEntityManager;
    public GameObject mainEventManager;

    public GameObject[] AllBuildings;

    /// <summary>
    /// Filled with two names in InitCoroutine. Only its Count is read, to pick the event index, so
    /// the order of entries must match the cases in MainEventHandler.
    /// </summary>
    public List<string> AllEvents = new List<string>();

    /// <summary>
    /// These are in seconds. The upper bound is never drawn, because Random.Range with ints
    /// excludes its max.
    /// </summary>
    public int minSecondsToWait;
    public int maxSecondsToWait;
    public string currentDifficulty;

    /// <summary>
    /// Together with currentTime this is the countdown: currentTime climbs by one each second until
    /// it reaches secondsToWait.
    /// </summary>
    public int secondsToWait;
    public int currentTime;

    //In-game text event notifier
    public GameObject eventTextObject;
    public Text eventText;
    public GameObject warningIcon;

    public bool firesExist;
    public bool locustsExist;
    /// <summary>
    /// Keeps the warning sound to one play for each stretch of active disasters. It is cleared only
    /// when no fire and no swarm remain.
    /// </summary>
    public bool playedWarningSound;

    public GameObject fireObject;
    public GameObject swarmObject;


    private void Awake()
    {
        mainEventManager = GameObject.Find("EventManager");
        eventTextObject = GameObject.Find("showEvents");
        eventText = GameObject.Find("showEvents").GetComponent<Text>();
        warningIcon = GameObject.Find("warningIcon");

        StartCoroutine(InitCoroutine());
        StartCoroutine(EventNotifier());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F8))
        {
            FireEvent();
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            LocustEvent();
        }
    }

    IEnumerator InitCoroutine()
    {
        // The loop body ends in break, so it runs at most once, after a one-second wait. If the
        // game is already over by then, no timer is ever started.
        while (GlobalResources.isGameOver == false)
        {
            yield return new WaitForSeconds(1f);

            mainEntityManager = GameObject.Find("EntityManager");

            if (GetComponent<CoreControllerScript>().persDataScript.gameDifficulty == null)
            {
                currentDifficulty = "Normal";
            }

            else
            {
                currentDifficulty = GetComponentInParent<CoreControllerScript>().persDataScript.gameDifficulty;
            }

            // "Normal", and any string not listed, matches no case, so the min and max keep
            // whatever values they already held, such as Inspector values.
            switch (currentDifficulty)
            {
                case "Easy": //6-11 (more predictable intervals. Less movement)
                    minSecondsToWait = 360;
                    maxSecondsToWait = 680;
                    break;

                case "Medium": //4-10 (more predictable intervals. Less movement)
                    minSecondsToWait = 240;
                    maxSecondsToWait = 600;
                    break;

                // For example, Random.Range(180, 480) gives 180 to 479 seconds, about 3 to 8
                // minutes.
                case "Hard": //3-8 (less predictable intervals. More movements)
                    minSecondsToWait = 180;
                    maxSecondsToWait = 480;
                    break;

                case "Very Hard": //2-7 (less predictable intervals. More movement)
                    minSecondsToWait = 120;
                    maxSecondsToWait = 420;
                    break;

            }

            secondsToWait = Random.Range(minSecondsToWait, maxSecondsToWait);
            currentTime = 0;

            // Added once here, so AllEvents.Count becomes 2 and the pick in MainEventHandler
            // yields 0 or 1.
            AllEvents.Add("Fire");
            AllEvents.Add("Locust Swarm");

            StartCoroutine(MainEventHandler());

            Debug.Log(secondsToWait);

            break;
        }
    }

    //Integer based timer for inflicting diasters
    IEnumerator MainEventHandler()
    {
        // Ticks once a second. With secondsToWait = 180, currentTime climbs from 0 to 180 over 180
        // ticks, and the event runs on the next tick, about 181 seconds after the reset. A new
        // wait is drawn before the event runs.
        while (GlobalResources.isGameOver == false)
        {
            if (currentTime < secondsToWait)
            {
                currentTime += 1;
            }

            else
            {
                secondsToWait = Random.Range(minSecondsToWait, maxSecondsToWait);
                currentTime = 0;

                // Index 0 is a fire and 1 is locusts. With two entries in AllEvents, each is
                // equally likely.
                switch (Random.Range(0, AllEvents.Count))
                {
                    case 0:
                        FireEvent();
                        break;

                    case 1:
                        LocustEvent();
                        break;
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator EventNotifier()
    {
        while (GlobalResources.isGameOver == false)
        {
            // Presence comes from the list counts on every poll, so fires and swarms must add
            // themselves on start and remove themselves on death for the banner to clear.
            if (mainEventManager.GetComponent<EventManagerScript>().AllFires.Count > 0)
            {
                firesExist = true;
            }
            else
            {
                firesExist = false;
            }

            if (mainEventManager.GetComponent<EventManagerScript>().AllLocusts.Count > 0)
            {
                locustsExist = true;
            }
            else
            {
                locustsExist = false;
            }

            //Display based on occurrences of events
            if (firesExist == true && locustsExist == false)
            {
                // The four branches cover every combination of the two flags. The three active
                // ones differ only in their message.
                if (playedWarningSound == false)
                {
                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().warningNotificationEffect();
                    playedWarningSound = true;
                }

                eventTextObject.SetActive(true);
                warningIcon.SetActive(true);

                // Alpha is forced back to 1 because the all-clear branch makes the text fully
                // transparent.
                eventText.color = new Color(eventText.color.r, eventText.color.g, eventText.color.b, 1f);
                eventText.text = "There's a fire on the map!";
            }

            else if (firesExist == false && locustsExist == true)
            {
                if (playedWarningSound == false)
                {
                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().warningNotificationEffect();
                    playedWarningSound = true;
                }

                eventTextObject.SetActive(true);
                warningIcon.SetActive(true);

                eventText.color = new Color(eventText.color.r, eventText.color.g, eventText.color.b, 1f);
                eventText.text = "Swarms of Locusts are nearing your farms!";
            }

            else if (firesExist == true && locustsExist == true)
            {
                if (playedWarningSound == false)
                {
                    GameObject inGameSoundController = GameObject.Find("inGameSoundController");

                    inGameSoundController.GetComponent<inGameSoundControllerScript>().warningNotificationEffect();
                    playedWarningSound = true;
                }

                eventTextObject.SetActive(true);
                warningIcon.SetActive(true);

                eventText.color = new Color(eventText.color.r, eventText.color.g, eventText.color.b, 1f);
                eventText.text = "There are multiple disasters on the map!";
            }

            else if (firesExist == false && locustsExist == false)
            {
                // Clearing the flag here re-arms the warning sound for the next disaster.
                playedWarningSound = false;

                eventTextObject.SetActive(false);
                warningIcon.SetActive(false);

                //Transparent text
                eventText.color = new Color(eventText.color.r, eventText.color.g, eventText.color.b, 0);
                eventText.text = string.Empty;
            }

            // With 0.2 seconds between polls, the banner trails a change by at most that long.
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void FireEvent()
    {
        // Buildings are gathered fresh on each call, so ones built or destroyed since the last
        // event are taken into account. With none, no fire spawns.
        AllBuildings = GameObject.FindGameObjectsWithTag("Building");

        if (AllBuildings.Length == 0)
        {
            return;
        }

        int randomNum = Random.Range(0, AllBuildings.Length);
        GameObject fireTargetBuilding = AllBuildings[randomNum];

        Debug.Log("Target building's position is " + fireTargetBuilding.transform.position);

        // The fire goes where a line from the main camera to the building's origin first meets a
        // layer-11 collider. That can be the camera-facing side of this building or a nearer one.
        RaycastHit hit = SpawnFire(Camera.main.transform.position, fireTargetBuilding.transform.position);

        Instantiate(fireObject, hit.point, Quaternion.identity);
    }

    public RaycastHit SpawnFire(Vector3 rayCastSpawnPoint, Vector3 targetPosition)
    {
        //--- Building Layer ---
        int hitLayer = 1 << 11;

        //--- Random Raycast Spawns ---
        Vector3 rayDirection = Random.onUnitSphere;
        Debug.Log("The ray is casting from " + rayCastSpawnPoint + "at an angle of " + rayDirection);

        RaycastHit hit;

        // The mask 1 << 11 limits the test to colliders on layer 11. If nothing is hit, hit stays
        // default, so its point is the world origin and the caller instantiates the fire there.
        if (Physics.Linecast(rayCastSpawnPoint, targetPosition, out hit, hitLayer))
        {
            Debug.Log("Raycast from inside of building hit collided at " + hit.point);
        }

        else
        {
            Debug.Log("Line didn't hit anything");
        }

        return hit;
    }

    public void LocustEvent()
    {
        // Integer Random.Range excludes its max, so 1 to 3 swarms spawn, all at the same point.
        int swarmToSpawn = Random.Range(1, 4);

        // The spawn point lies in a 600 by 600 square centred on the origin at height 0. Each
        // swarm then flies to its own target farm.
        float xCoord = Random.Range(-300f, 300f);
        float zCoord = Random.Range(-300f, 300f);

        for (int i = 0; i < swarmToSpawn; i++)
        {
            Instantiate(swarmObject, new Vector3(xCoord, 0f, zCoord), Quaternion.identity);
        }
    }
}
