/*
 * Summon variant of the boss spell. Init keeps the second '_'-separated part of the spell name as
 * the thing to summon. CastSpell creates the matching vehicles or monsters in one step, then ends
 * the spell on the BossAI two seconds later, whatever was summoned. It replaces the base
 * CastSpell, so the timed salvo loop and its spellName check never run for this component.
 */
using UnityEngine;
using System.Collections;

public class BossSummonSpell : BossSpell 
{		
	public string summonName;

	public override void Init(string sName)
	{
		base.Init(sName);
		
		string[] spellNames = CSVHelper.GetStringArrayBy(sName, "_");
		
		// With no separator, summonName keeps its previous value (null on a fresh component), and
		// CastSpell then logs an error and ends the spell at once.
		if (spellNames.Length <= 1)
			return;		
		
		summonName = spellNames[1];
	}
	
	public override void CastSpell()
	{		
		if (string.IsNullOrEmpty(summonName))
		{
			Debug.LogError("Spell Name invalid!");			
			_boss.EndSpell();
			return;
		}
		
		Vector3 spawnPos = transform.position;

		switch (summonName)	// Spell list: "FighterJet", "Tornado", "Train", "ChickaFreeze3"
		{			
			// Unrecognised summon names fall through to this default and spawn the single plane,
			// the same as "FighterJet".
			case "FighterJet": //normal
			default:
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 100, 0), "FighterPlane", "FighterPlane");
				break;
			case "FighterJet2": //normal + homing
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 300, 0), "FighterPlaneHoming", "FighterPlaneHoming");
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 200, 0), "FighterPlane", "FighterPlane");
				break;
			case "FighterJet3": //normal + homing + normal
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 300, 0), "FighterPlaneHoming", "FighterPlaneHoming");
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 200, 0), "FighterPlane", "FighterPlane");
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 100, 0), "FighterPlaneHoming", "FighterPlaneHoming");
				break;
			case "FuryRoad":
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 300, 0), "FighterPlaneHoming", "FighterPlaneHoming");
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 200, 0), "FighterPlane", "FighterPlane");
				ObjectsGenerator.instance.CreateVehicle(new Vector3(0, 100, 0), "FighterPlaneHoming", "FighterPlaneHoming");
				break;
			case "Tornado":
				spawnPos = new Vector3(spawnPos.x + 200, 0, 0);
				
				GameObject tornado = ObjectsGenerator.GenerateMonster(spawnPos, "Tornado", true);
				tornado.name = "Tornado";
				break;
			case "Train":
				spawnPos = new Vector3(spawnPos.x + 200, 0, 0);
	
				GameObject trainHead = ObjectsGenerator.GenerateObject(spawnPos, "enemies", "TrainHead", Vector3.zero, Vector3.zero, "Objects");
				trainHead.name = "Trian Head";
				break;
			case "ChickaFreeze3":
				StartCoroutine("SpawnChickaFreeze", 3);
				break;
			// Offsets along x from the boss: chickens at +125 and +150, milk particles at +175,
			// chickens at +200 and +225.
			case "IceCube3":
				spawnPos.x += 125;
				GameObject chicker = ObjectsGenerator.GenerateMonster(spawnPos, "IceChicken", true);
				chicker.name = "IceChicken";
				
				spawnPos.x += 25;
				chicker = ObjectsGenerator.GenerateMonster(spawnPos, "IceChicken", true);
				chicker.name = "IceChicken";

				spawnPos.x += 25;
				CoinsParticleGenerator.GenerateCircularParticleGroupWithMilk(spawnPos, 50);

				spawnPos.x += 25;
				chicker = ObjectsGenerator.GenerateMonster(spawnPos, "IceChicken", true);
				chicker.name = "IceChicken";

				spawnPos.x += 25;
				chicker = ObjectsGenerator.GenerateMonster(spawnPos, "IceChicken", true);
				chicker.name = "IceChicken";
				break;
		}
		
		// This two-second delay runs alongside SpawnChickaFreeze, whose three spawns finish after
		// about 0.3 s.
		StartCoroutine("BossEndSpellCoroutine", 2.0f);
	}
	
	IEnumerator BossEndSpellCoroutine(float del)
	{
		yield return new WaitForSeconds(del);
		
		_boss.EndSpell();
	}
	
	IEnumerator SpawnChickaFreeze(int troopCount)
	{
		Vector3 spawnPos = transform.position;		
		spawnPos.x += 200;
		
		for (int i = 0; i < troopCount; i++)
		{
			// The y offset accumulates across iterations: with three troops they appear at +0, +50
			// and +150 above the boss.
			spawnPos.y += i * 50;
			
			GameObject freeze = ObjectsGenerator.GenerateMonster(spawnPos, "Chicka Freeze", true);
			freeze.name = "Chicka Freeze";

			MA2_LandShooter freezeShooter = freeze.GetComponent<MA2_LandShooter>();

			freezeShooter.fear = false;
			freezeShooter.attackDist = 1000;

			
			yield return new WaitForSeconds(0.15f);
		}
	}
}
