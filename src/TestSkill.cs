/*
 * Base for card-skill test scenes. It takes the card name from the parent's name, resets the
 * character and speed buffs, and pools an optional Chicka child. It then attaches that card's
 * skill component and fires it one second after Start. Subclasses supply DoPreSkill, which runs
 * just before the skill.
 */
using UnityEngine;

public abstract class TestSkill : MonoBehaviour {

	public float boyWalkSpeed;
	
	protected string cardName;
	protected Skill skill;
	
	void Awake() {
		// A parent named Test_Card_X gives cardName X.
		cardName = transform.parent.name.Replace("Test_Card_", string.Empty);
	}

	protected virtual void Start () {
		ResetBoy();
		ResetBuff();
		AddChickaToPool();
		
		Skill.skillList.Clear(); // Clear all items from the list.
		skill = AddCardSkill(cardName); // Insert a skill component into the gameObject.
		// A NullReferenceException from Initialize is swallowed so that the test still proceeds.
		try {
			skill.Initialize();
		}
		catch (System.NullReferenceException) {
			// OK
		}
		
		skill.UpdateDynamicValues();
		
		Invoke("DoSkill", 1f); // Time is enough.
	}
	
	protected virtual void DoSkill() {
		DoPreSkill();

		try {
			skill.DoSkillPublic();
		}
		catch (System.NullReferenceException) {
			// OK
		}
	}
	
	protected abstract void DoPreSkill();
	
	#region Utils
	
	protected void ResetBoy() {
		MainCharacter.bc.walkSpeed = boyWalkSpeed;
		MainCharacter.bc.hp = 100;
		MainCharacter.tf.localPosition = new Vector3(252, 4, 0);
	}
	
	protected void ResetBuff() {
		BuffManager.ResetSpeedBuff();
	}
	
	protected void AddChickaToPool()
	{
		Transform chicka = transform.parent.Find("Chicka");
		if (chicka != null)
		{
			// The random suffix gives the clone a unique name, which is also its pool prefab name.
			chicka.name = "Chicka" + Random.Range(int.MinValue, int.MaxValue);
			
			// The existing Monsters prefab pools are cleared before this Chicka is preloaded and
			// added.
			PathologicalGames.PoolManager.Pools["Monsters"].prefabPools.Clear();
			ObjectsGenerator.PreloadPrefab(chicka.gameObject, 1, "Monsters");
			PathologicalGames.PoolManager.Pools["Monsters"].Add(chicka, chicka.name, false, false);
		}
	}
	
	protected Skill AddCardSkill(string addCardName)
	{
		CardBaseItem newCardItem = CardDatabase.GetItem(addCardName);
		CardGameItem cardItem = new CardGameItem(newCardItem);
		
		// The component type comes from the database entry. The new skill gets its own
		// CardGameItem and joins the shared skill list.
		Skill skill = gameObject.AddComponent(newCardItem.skill) as Skill;
		skill.item = cardItem;
		Skill.skillList.Add(skill);
		return skill;
	}
	
	#endregion
}
