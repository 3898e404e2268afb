using UnityEngine;

public class PowerUp : MonoBehaviour {

	// Use this for initialization
	void Start ()  
	{
		// Has no behaviour.
		;
	}
	
	// Update is called once per frame
	void Update () 
	{
		;
	}
}
