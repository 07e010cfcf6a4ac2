/*
 * Runs the in-game clock. A coroutine advances one tick per second and derives the time of day,
 * day, four-day season and year from it, writing them to static fields and a UI text. Start resets
 * the statics before starting the loop, which stops once GlobalResources.isGameOver becomes true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{
    public Light sunDirectionalLight;
    public Text timeDisplay;

    /// <summary>
    /// These statics let other scripts read the clock. dayTicks runs from 1 to 240 within one day.
    /// </summary>
    public static int dayTicks;
    /// <summary>
    /// Day number within the current season, from 1 to 4, while currentDay counts 1 to 16 across
    /// the year.
    /// </summary>
    public int dayToDisplay;
    public static string timeOfDay;
    public static int currentDay;
    public static string currentSeason;
    public static int currentYear;

    private float xTurningRate = 0.5f;
    private float yTurningRate = 0.625f;

    private Quaternion targetRotation = new Quaternion(60, 50, 00f, 0f);

    // Use this for initialization
    void Start()
    {
        timeDisplay = GameObject.Find("showDateAndTime").GetComponent<Text>();
        dayTicks = 0;
        timeOfDay = "Morning";
        currentDay = 1;
        dayToDisplay = 1;
        currentSeason = "Floreo";
        currentYear = 1;

        StartCoroutine(CalcTime());
    }

    IEnumerator CalcTime()
    {
        // WaitForSeconds uses scaled time, so a 240-tick day lasts four real minutes at a time
        // scale of 1.
        while(!GlobalResources.isGameOver)
        {
            dayTicks++;

            // The day rollover is checked before the switch below resets dayTicks to 0 at 240, so
            // both see the same tick.
            if(dayTicks == 240)
            {
                currentDay++;
                dayToDisplay++;
            }

            switch(dayTicks)
            {
                case 60:
                    timeOfDay = "Daytime";
                    break;
                case 120:
                    timeOfDay = "Evening";
                    break;
                case 180:
                    timeOfDay = "Night";
                    break;
                case 240:
                    timeOfDay = "Morning";
                    dayTicks = 0;
                    break;
            }

            // Checked every tick. When day 4 ends, currentDay and dayToDisplay both become 5, and
            // this case resets dayToDisplay to 1 for the first day of Calestas.
            switch(currentDay)
            {
                case 5:
                    currentSeason = "Calestas";
                    dayToDisplay = 1;
                    break;
                case 9:
                    currentSeason = "Solatum";
                    dayToDisplay = 1;
                    break;
                case 13:
                    currentSeason = "Hibermant";
                    dayToDisplay = 1;
                    break;
                case 17:
                    currentSeason = "Floreo";
                    // Day 17 wraps to day 1 of Floreo and starts a new year, which gives 16 days
                    // per year.
                    currentDay = 1;
                    dayToDisplay = 1;
                    currentYear++;
                    break;
            }
            timeDisplay.text = (timeOfDay + " — " + dayToDisplay + " of " + currentSeason + " — Year " + currentYear);

            yield return new WaitForSeconds(1);
        }
    }

}
