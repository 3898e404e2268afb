/*
 * Tests a passive card together with an active card skill that must already sit on the object.
 * After base Start adds the passive skill, it looks up the active skill's card by type name, then
 * registers and initializes that skill. Firing only computes shared attributes across the skill
 * list.
 */
using UnityEngine;

public class TestSkillPassive : TestSkill {

	protected Skill activeSkill; // Active card skill tested by the passive card is known.
	
	#region Inherited
	
	protected override void Start () {
		base.Start();
		
		// GetComponent returns the first Skill, so the active skill has to precede the passive one
		// appended in base Start.
		activeSkill = GetComponent<Skill>();
		if (activeSkill == null) {
			Debug.LogError ("Please add the active card skill frist to test this passive card");
			return;
		}
		
		CardBaseItem newCardItem = CardDatabase.GetItemBySkill(activeSkill.GetType().ToString());
		CardGameItem cardItem = new CardGameItem(newCardItem);
		activeSkill.item = cardItem;
		Skill.skillList.Add(activeSkill);
		
		try {
			activeSkill.Initialize();
		}
		catch (System.NullReferenceException) {
			// OK
		}
		
		activeSkill.UpdateDynamicValues();
	}
	
	protected override void DoSkill() {
		this.skill.CalculateSameAttrInSkillList();
	}
	
	protected override void DoPreSkill() {
		switch (cardName) {
			default:
				break;
		}
	}
	
	#endregion
}
