/*
 * Breakable prop with hit points. Each hit lowers hp and adds to the combo counter. At zero it
 * explodes, adds maxHp to the score, drops loot, reports a kill mission and returns to the Objects
 * pool. DoEncounter ignores hits from the top, and the two coroutines apply damage after a delay.
 * Awake calls OnDespawned so hp starts at maxHp. Once the prop is destroyed, isEnabled blocks
 * further damage until OnEnable sets it again.
 */
using UnityEngine;
using System.Collections;

public class PropObject : CollidableObjects
{
	public Animation hitAnim;	
	public int hp { get; protected set; }
		
	public bool isEnabled = true;	
	public int maxHp = 50;
	public int[] lootItemIDs = new int[0];
	
	protected int numberLootsLeft;	
	protected Transform myTransform;
	protected Collider myCollider;

	protected virtual void Awake()
	{	
		myTransform = transform;
		myCollider = myTransform.collider;		
		if (hitAnim == null) 
		{	
			hitAnim = myTransform.GetComponentInChildren<Animation>();
		}
	
		if (myCollider == null)
		{
			myCollider = myTransform.GetComponentInChildren<Collider>();
		}
		
		OnDespawned();
	}
	
	protected virtual void OnEnable()
	{
		isEnabled = true;
	}
		
	protected virtual void DoLoot()
	{
		float rand = Random.value;
		// A roll below 0.1 gives a life bottle (10%), 0.1 to 0.4 gives candy (30%), and anything
		// higher scatters maxHp / 20 loots, which is 2 for the default 50.
		if (rand < 0.1f)
		{			
			ObjectsGenerator.GenerateLifeBottle(myTransform.localPosition);
		}
		else if (rand < 0.4f)
		{
			//generate single candy
			for (int i = 0; i < maxHp / 30; i++)
			{
				// Runs maxHp / 30 times with integer division: once for the default 50, and not at
				// all when maxHp is below 30.
				ObjectsGenerator.GenerateLoot(myTransform.localPosition + Vector3.up * 15f, 
												 null,
												 LootGenerator.LootType.Candy, 
												 true);
			}
		}
		else
		{	
			//distribution out	
			FxAnimation.DoLoots(maxHp / 20, myTransform.position);
		}		
	}
	
	public virtual void DoEncounter(int dmg, bool hitOnTop = false)
	{		
		if (!isEnabled)
			return;
		
		if (!hitOnTop)
		{
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.PropBounce);
			DealtDamage(dmg);
		}
	}	
	
	protected virtual IEnumerator JumpExplosion(int dmg)
	{
		yield return new WaitForSeconds(0.25f);
		
		DealtDamage(dmg);
		
		// Only a hit that destroyed the prop launches the character upward.
		if (hp <= 0)
		{
			MainCharacter.bc.DoBoostJump(40f, 0f);
		}
	}
	
	protected virtual IEnumerator DealDamageDelay(int dmg)
	{
		yield return new WaitForSeconds(0.5f);
		DealtDamage(dmg);
	}
	
	public virtual void DealtDamage(int dmg)
	{
		if (!isEnabled)
			return;
		
		// hp may go below zero; any value at or under zero counts as destroyed.
		hp -= dmg;
		MainCharacter.ss.AddHit();
	
		if (hp <= 0)
		{
			//Play effect			
			FxAnimation.PutPropExplosion(myTransform.position + Vector3.up * 10f, Vector3.one * 2f);
		
			//Add score
			MainCharacter.ss.AddScore(maxHp);
						
			DoLoot();
			DoDespawn();
			
			// Cleared after despawning, so a delayed coroutine or a second hit in the same frame
			// finds the prop disabled and does nothing.
			isEnabled = false;
		}
		else if(hitAnim != null)
		{
			//Play animation
			hitAnim.Play();
		}
	}
	
	protected virtual void DoDespawn()
	{	
		// Strips the pool's "(Clone)" suffix so the mission receives the prefab name.
		MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Prop, myTransform.name.Replace("(Clone)", string.Empty));
		SelfDespawn();
	}
	
	protected virtual void SelfDespawn()
	{
		ObjectsGenerator.Despawn(transform,"Objects");
	}
	
	protected virtual void OnDespawned()
	{
		hp = maxHp;//reset hp
		if (hitAnim != null) 
			hitAnim.Rewind();
	}
}
