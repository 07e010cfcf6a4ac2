/*
 * Grows a settlement around this object by spawning building collision-checker prefabs at random
 * points near it. Start fixes per-type weight caps, adds to a shared will-power rate, and launches
 * two coroutines that loop while toBuild holds. CalculateBuildRadius resizes the placement square
 * once a second from the length of GlobalResources.globalPop. CityGrowth waits a random interval,
 * picks residential or a weighted special type from GlobalInfluenceController scores, and hands
 * the chosen prefab to BuildStructure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CityCore : MonoBehaviour
{
	public GameObject house1Checker;
	public GameObject house2Checker;
	public GameObject house3Checker;
	public GameObject shop1Checker;
	public GameObject shop2Checker;
	public GameObject smallChurch1Checker;

	float xPos;
	float zPos;
	float xDist;
	float zDist;
	float buildWidth;
	float buildHeight;
	public int buildingRate;
	public bool toBuild;
	float industryBuildProb;
	float scienceBuildProb;
	float orderBuildProb;
	float faithBuildProb;
	float cultureBuildProb;
	float industryBuildCap;
	float scienceBuildCap;
	float orderBuildCap;
	float faithBuildCap;
	float cultureBuildCap;
	float whichToBuildValueCalculator;

	public GameObject globalController;
	GlobalResources globalResources;
	public int globalPop;
	
    void Start()
    {
		// The caps scale each influence score into build weight. For example, an industry score of
		// 50 gives a weight of 15.
		industryBuildCap = 0.3f;
		scienceBuildCap = 0.08f;
		orderBuildCap = 0.1f;
		faithBuildCap = 0.15f;
		cultureBuildCap = 0.08f;
		// Each CityCore that starts adds one to the shared per-second rate.
		GlobalResources.willPowerGainPerSecond += 1;
		
        // Both coroutines loop while this is true; clearing it ends them after their current wait.
        toBuild = true;
		// StartCoroutine runs CalculateBuildRadius to its first yield at once, so these 10s are
		// replaced before any building is placed.
		buildWidth = 10;
		buildHeight = 10;
		
		StartCoroutine(CalculateBuildRadius());
		StartCoroutine(CityGrowth());
    }

    void Update()
    {  
		
    }
	
	void BuildStructure(GameObject collisionChecker)
	{
		// Both axes draw from -buildWidth to buildHeight, which are always set equal, so the
		// offset is a square. With a population of 10, each offset falls between -15 and 15.
		xPos = transform.position.x + Random.Range(-buildWidth, buildHeight);
		zPos = transform.position.z + Random.Range(-buildWidth, buildHeight);
		
		// Eight headings in 45-degree steps; 360 gives the same rotation as 0. The integer
		// Random.Range excludes its upper bound, so it picks an index from 0 to 7.
		float[] rotationAngles = {45, 90, 135, 180, 225, 270, 315, 360};
		
		Instantiate(collisionChecker, new Vector3(xPos, 0.0f, zPos), Quaternion.Euler(0f, rotationAngles[Random.Range(0, rotationAngles.Length)], 0f));
	}
	
	IEnumerator CalculateBuildRadius()
	{
		while(toBuild == true)
		{
			// The radius steps up with population count: below 12 it is 15, then 25 up to 24, 35
			// up to 39, 50 up to 59, and 80 from 60 on.
			if(GlobalResources.globalPop.Length < 12)
			{
				buildHeight = 15;
				buildWidth = 15;
			}
			
			if(GlobalResources.globalPop.Length >= 12 && GlobalResources.globalPop.Length < 25)
			{
				buildWidth = 25;
				buildHeight = 25;
			}
			
			if(GlobalResources.globalPop.Length >= 25 && GlobalResources.globalPop.Length < 40)
			{
				buildWidth = 35;
				buildHeight = 35;
			}
			
			if(GlobalResources.globalPop.Length >= 40 && GlobalResources.globalPop.Length < 60)
			{
				buildWidth = 50;
				buildHeight = 50;
			}
			
			if(GlobalResources.globalPop.Length >= 60)
			{
				buildWidth = 80;
				buildHeight = 80;
			}
			
			// Writes the priest job counts to the console every second.
			print(GlobalResources.priestJobsFull + " Priest Jobs Full");
			print(GlobalResources.priestJobsTotal + " Priest Jobs Total");
			yield return new WaitForSeconds(1);
		}
	}
	
	IEnumerator CityGrowth()
	{
		while(toBuild == true)
		{
			// The wait lies between 60/buildingRate and 10 seconds. A buildingRate of 12 gives a
			// wait of 5 to 10 seconds.
			float howOftenToBuild = Random.Range((60f/buildingRate), 10f);
			
			industryBuildProb = GlobalInfluenceController.globalIndustryScore * industryBuildCap;
			scienceBuildProb = GlobalInfluenceController.globalScienceScore * scienceBuildCap;
			orderBuildProb = GlobalInfluenceController.globalOrderScore * orderBuildCap;
			faithBuildProb = GlobalInfluenceController.globalFaithScore * faithBuildCap;
			cultureBuildProb = GlobalInfluenceController.globalCultureScore * cultureBuildCap;
			
			float sumOfBuildTypeProbs = (industryBuildProb + scienceBuildProb + orderBuildProb + faithBuildProb + cultureBuildProb);
			// Residential weight is whatever the special types leave of 70. With special weights
			// summing to 20, an integer roll of 0 to 99 builds housing on 0 to 49, half the time.
			// From a sum of 70 up, housing is never built.
			float residentialBuildProb = 70-(sumOfBuildTypeProbs);
			
			whichToBuildValueCalculator = Random.Range(0, 100);
			
			if(whichToBuildValueCalculator < residentialBuildProb)
			{
				GameObject[] residentialCheckers = {house1Checker, house2Checker, house3Checker};
				BuildStructure(residentialCheckers[Random.Range(0, residentialCheckers.Length)]);
			}
			
			else
			{
				// The second roll is spread over the summed special weights, and each branch below
				// tests one cumulative band. For example, with industry 15, science 4, order 5,
				// faith 6 and culture 2, a roll under 15 builds a shop, and a roll from 24 to 30
				// builds a church.
				whichToBuildValueCalculator = Random.Range(0.01f, sumOfBuildTypeProbs);
				
				if(whichToBuildValueCalculator < industryBuildProb)
				{
					GameObject[] industrialCheckers = {shop1Checker, shop2Checker};
					BuildStructure(industrialCheckers[Random.Range(0, industrialCheckers.Length)]);
				}
				
				else if(whichToBuildValueCalculator > industryBuildProb && whichToBuildValueCalculator < industryBuildProb + scienceBuildProb)
				{
					
				}
				
				else if(whichToBuildValueCalculator > industryBuildProb + scienceBuildProb && whichToBuildValueCalculator < industryBuildProb + scienceBuildProb + orderBuildProb)
				{
					
				}
				
				else if(whichToBuildValueCalculator > industryBuildProb + scienceBuildProb + orderBuildProb && whichToBuildValueCalculator < industryBuildProb + scienceBuildProb + orderBuildProb + faithBuildProb)
				{
					BuildStructure(smallChurch1Checker);
				}
				
				else if(whichToBuildValueCalculator > industryBuildProb + scienceBuildProb + orderBuildProb + faithBuildProb && whichToBuildValueCalculator < industryBuildProb + scienceBuildProb + orderBuildProb + faithBuildProb + cultureBuildProb)
				{
					
					
				}
			}
			// The interval was drawn at the top of this pass, so the wait follows the build.
			yield return new WaitForSeconds(howOftenToBuild);
		}
	}
}
