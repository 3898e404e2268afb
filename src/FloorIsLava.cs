/*
 * Turns the ground into a hazard for the player. Awake lifts the character and sets air walking.
 * Start drops park chairs at four points ahead, wherever a downward ray hits something. Update
 * charges damage whenever the controller's airWalk has fallen to 0, then grants a one-second grace
 * period. After the grace period it sets airWalk back to 1.
 */
using UnityEngine;

public class FloorIsLava : MonoBehaviour {
	public float getReadyDuration = 3.0f;
	
	private BoyController bc;
	private int damage = 33;
	
	// Invulnerable time
	private float invulerableTime = 1f;
	
	// On floor flags and timing
	private bool isOnFloor = false;
	private float onFloorTime;
	
	void Awake()
	{
		// Moves the character up by 50 units on start, so it begins above the lava floor.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 50.0f, transform.localPosition.z);
		bc = GetComponent<BoyController>();
		bc.airWalk = 1;
	}
	
	void Start ()  
	{
		RaycastHit hit;
		
		// The rays are cast at 20, 80, 140 and 200 units ahead along x. A chair is placed only
		// where a ray hits, so a gap produces no chair.
		if (Physics.Raycast(new Vector3(transform.position.x + 20, transform.position.y, transform.position.z), -Vector3.up, out hit)) {
			ObjectsGenerator.GenerateObject(hit.point, "park", "Chair", Vector3.zero, Vector3.zero, "Objects");
		}
		if (Physics.Raycast(new Vector3(transform.position.x + 80, transform.position.y, transform.position.z), -Vector3.up, out hit)) {
			ObjectsGenerator.GenerateObject(hit.point, "park", "Chair", Vector3.zero, Vector3.zero, "Objects");
		}
		if (Physics.Raycast(new Vector3(transform.position.x + 140, transform.position.y, transform.position.z), -Vector3.up, out hit)) {
			ObjectsGenerator.GenerateObject(hit.point, "park", "Chair", Vector3.zero, Vector3.zero, "Objects");
		}
		if (Physics.Raycast(new Vector3(transform.position.x + 200, transform.position.y, transform.position.z), -Vector3.up, out hit)) {
			ObjectsGenerator.GenerateObject(hit.point, "park", "Chair", Vector3.zero, Vector3.zero, "Objects");
		}
	}
	
	void Update() 
	{
		if(isOnFloor)
		{
			// If damage landed at Time.time 10, nothing else happens here until 11. Returning
			// early skips the damage branch below.
			if(Time.time < onFloorTime + invulerableTime)
			{
				return;
			}
			
			bc.isInvulerable = false;
			isOnFloor = false;
			if(bc.airWalk == 0)
			{
				bc.airWalk = 1;
			}
		}
		else if(!bc.isInvulerable && bc.airWalk == 0)
		{
			bc.CalculateHP(-damage, true);
			bc.isInvulerable = true;
			isOnFloor = true;
			onFloorTime = Time.time;
		}
	}
}
