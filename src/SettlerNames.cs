using UnityEngine;

public class SettlerNames : MonoBehaviour {

	SettlerCore mySettlerCoreScript;

	// Use this for initialization
	void Start () {
		
	}
	
	public string ReturnMaleName(){
		
		string[] NamesGoodMale = {"Paulo","Johne","Talos","Todd","Raul","Apostolos","Esteban","Richardos","Ethan"};

		
		string[] NamesEvilMale = {"Stames","Guillarmes", "Jacobs", "Zamuur", "Musk", "Avila", "Rohbson", "Llamer","Westeen"};
		
		
		
		string name = NamesGoodMale[Random.Range(0,NamesGoodMale.Length)];
		// The male surname list has 9 entries and the female one has 8. The result is "first
		// surname" joined by a single space.
		string surname = NamesEvilMale[Random.Range(0,NamesEvilMale.Length)];
		
		return name + " " + surname;
		
	}
	
	public string ReturnFemaleName(){
		
		string[] NamesGoodFemale = {"Stephania","Herodita","Rose","Rut","Balshi","Jannifer","Kortne","Benta"};

		
		string[] NamesEvilFemale = {"Stames","Guillarmes", "Jacobs", "Zamuur", "Musk", "Avila", "Rohbson", "Llamer"};
		
		
		
		string name = NamesGoodFemale[Random.Range(0,NamesGoodFemale.Length)];
		string surname = NamesEvilFemale[Random.Range(0,NamesEvilFemale.Length)];
		
		return name + " " + surname;
		
	}
	

}
