/*
 * Spawns a timed volley of boss projectiles once Init has named the spell. CastSpell checks the
 * name and runs a coroutine that fires every 0.5 s for ten rounds. Each round drops a meteor or a
 * torpedo relative to the main character's current position. After the last round it hands control
 * back through the BossAI's EndSpell.
 */
using UnityEngine;
using System.Collections;

public class BossSpell : MonoBehaviour 
{
	public string spellName;

	public static readonly Vector3[] MISSLE_SPAWN_POS = new []
	{
		new Vector3(250, 25, 0),
		new Vector3(250, 40, 0),
		new Vector3(250, 55, 0)
	};

	/// <summary>
	/// Row per missile salvo, wrapping after five entries: ten salvos use rows 0,0,2,2,2,0,0,2,2,2.
	/// </summary>
	private readonly int[] MISSILE_VERTICAL_POS_INDEX = new int[]{0, 0, 2, 2, 2}; //index

	protected BossAI _boss;
	
	private int _currentSalvo;	
	private float _interval = 0.5f;
	private int _salvoSize = 10;

	void Awake()
	{
		_boss = GetComponent<BossAI>();		

	}
	
	/// <summary>
	/// Halting the coroutine here means the EndSpell call at the end of the loop is never reached.
	/// </summary>
	public void StopSpell()
	{
		StopAllCoroutines();
	}
	
	public virtual void Init(string sName)
	{
		spellName = sName;
	}
	
	public virtual void CastSpell()
	{			
		_currentSalvo = 0;
		
		if (string.IsNullOrEmpty(spellName))
		{
			Debug.LogError("Spell Name invalid!");			
			_boss.EndSpell();
			return;
		}
		
		StartCoroutine("CastSpellCoroutine");
	}

	IEnumerator CastSpellCoroutine()
	{		

		_currentSalvo = 0;
		
		for (var i = 0; i < _salvoSize; i++)
		{
                        yield return new WaitForSeconds(_interval);

			// Any other name spawns nothing but still waits out all ten rounds before ending the
			// spell.
			switch (spellName)	// Spell list: "Missile", "Meteor"
			{
				case "Meteor":
					Vector3 spellMeteraPos = MainCharacter.tf.position;
					spellMeteraPos.x -= 200;
					spellMeteraPos.y -= 10;
					ObjectsGenerator.instance.CreateMeteor(spellMeteraPos);

					break;
				case "Missile":
					if (_currentSalvo >= MISSILE_VERTICAL_POS_INDEX.Length)
					{
						_currentSalvo = 0;
					}

					int yPosIndex = MISSILE_VERTICAL_POS_INDEX[_currentSalvo];

					float xPos = MainCharacter.tf.position.x;
					Vector3 spawnPos = new Vector3(xPos, 0, 0);

					ObjectsGenerator.GenerateMonster(spawnPos + MISSLE_SPAWN_POS[yPosIndex], "Torpedo", true);
					break;
			}

			_currentSalvo++;			
		}
		
		_boss.EndSpell();
	}
}
