/*
 * Makes random names by joining a first name and a surname with a space, each drawn from fixed
 * arrays: nine by nine for male names (81 pairs) and eight by eight for female names (64 pairs).
 */
using UnityEngine;

public class SettlerNames : MonoBehaviour {

	SettlerCore mySettlerCoreScript;

	// Use this for initialization
	void Start () {
		
	}
	
	public string ReturnMaleName(){
		
		string[] maleFirstNames = {"Paulo","Johne","Talos","Todd","Raul","Apostolos","Esteban","Richardos","Ethan"};

		
		string[] maleSurnames = {"Stames","Guillarmes", "Jacobs", "Zamuur", "Musk", "Avila", "Rohbson", "Llamer","Westeen"};
		
		
		
		// Integer Random.Range excludes the array length, so the index is always valid.
		string name = maleFirstNames[Random.Range(0,maleFirstNames.Length)];
		string surname = maleSurnames[Random.Range(0,maleSurnames.Length)];
		
		return name + " " + surname;
		
	}
	
	public string ReturnFemaleName(){
		
		string[] femaleFirstNames = {"Stephania","Herodita","Rose","Rut","Balshi","Jannifer","Kortne","Benta"};

		
		string[] femaleSurnames = {"Stames","Guillarmes", "Jacobs", "Zamuur", "Musk", "Avila", "Rohbson", "Llamer"};
		
		
		
		string name = femaleFirstNames[Random.Range(0,femaleFirstNames.Length)];
		string surname = femaleSurnames[Random.Range(0,femaleSurnames.Length)];
		
		return name + " " + surname;
		
	}
	

}
