using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the global influences for the entire game. <br />
/// <br />
/// 
/// Values Decide: <br />
/// How many unique structures you can build. <br />
/// What citizens want to do with their time. <br />
/// What structures your citizens make to influence community.
/// </summary>
public class GlobalInfluenceController : MonoBehaviour {

  /// <summary>
  /// Only ever set to true, so the influence coroutine runs for as long as this component is
  /// enabled.
  /// </summary>
  private bool toChangeInfluenceRates;

  // number values for rapid access to influence value checking
  public static float globalIndustryScore;
  public static float globalScienceScore;
  public static float globalOrderScore;
  public static float globalFaithScore;
  public static float globalCultureScore;

  // rates at which each influence grows every second
  public static float industryChangeRate;
  public static float scienceChangeRate;
  public static float orderChangeRate;
  public static float faithChangeRate;
  public static float cultureChangeRate;

  // 5 public static Text fields.
  // These reference UI Text showing global values.
  public static Text globalIndustryText;
  public static Text globalScienceText;
  public static Text globalOrderText;
  public static Text globalFaithText;
  public static Text globalCultureText;

  // Use this for initialization
  void Start() {

    // set all global influence text values for showing numbers of influence.
    globalIndustryText = GameObject.Find("showIndustryInfluence").GetComponent<Text>();
    // GameObject.Find returns null when no object has this exact name, and GetComponent then
    // throws, so each label must exist in the scene at Start.
    globalScienceText = GameObject.Find("showScienceInfluence").GetComponent<Text>();
    globalOrderText = GameObject.Find("showOrderInfluence").GetComponent<Text>();
    globalFaithText = GameObject.Find("showFaithInfluence").GetComponent<Text>();
    globalCultureText = GameObject.Find("showCultureInfluence").GetComponent<Text>();

    // baseline the influences to 40.
    globalIndustryScore = 40.0f;
    // Each score begins at 40 and only rises; at the highest rate of 0.04 per second it reaches 41
    // after 25 seconds.
    globalScienceScore = 40.0f;
    globalOrderScore = 40.0f;
    globalFaithScore = 40.0f;
    globalCultureScore = 40.0f;

    // let the influence values keep changing.
    toChangeInfluenceRates = true;

    // get a random rate for changing the influences each second
    industryChangeRate = UnityEngine.Random.Range(0.005f, 0.04f);
    // The float overload of Random.Range includes both ends, so every rate falls in 0.005 to 0.04
    // and is never zero or negative.
    scienceChangeRate = UnityEngine.Random.Range(0.005f, 0.04f);
    orderChangeRate = UnityEngine.Random.Range(0.005f, 0.04f);
    faithChangeRate = UnityEngine.Random.Range(0.005f, 0.04f);
    cultureChangeRate = UnityEngine.Random.Range(0.005f, 0.04f);

    // start coroutine to change influence rates
    StartCoroutine(InfluenceValueChanger());
  }

  // Update is called once per frame
  void Update() {

    // update the ui influence numbers displayed to the user
    globalIndustryText.text = String.Format("{0}", globalIndustryScore.ToString("F0"));
    // "F0" rounds to whole numbers, so slow rates leave the shown value unchanged for many
    // seconds; at 0.005 per second one point takes 200 seconds.
    globalScienceText.text = String.Format("{0}", globalScienceScore.ToString("F0"));
    globalOrderText.text = String.Format("{0}", globalOrderScore.ToString("F0"));
    globalFaithText.text = String.Format("{0}", globalFaithScore.ToString("F0"));
    globalCultureText.text = String.Format("{0}", globalCultureScore.ToString("F0"));
  }

  // Co-routine that constantly changes influence values every second.
  private IEnumerator InfluenceValueChanger() {

    while (toChangeInfluenceRates) {

      // The scores and rates are static, so a second instance of this component would add each
      // rate twice per second.
      globalIndustryScore += industryChangeRate;
      globalScienceScore += scienceChangeRate;
      globalOrderScore += orderChangeRate;
      globalFaithScore += faithChangeRate;
      globalCultureScore += cultureChangeRate;

      // WaitForSeconds uses scaled time, so growth pauses when Time.timeScale is 0.
      yield return new WaitForSeconds(1);
    }
  }
}
