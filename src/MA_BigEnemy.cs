using UnityEngine;

/// <summary>
/// A big event monster (burglar, lucky star, pirate) that stands in the way and drops a loot of
/// lootType on every hit. It is never pushed back, and leaving the world, by death or by being
/// passed, ends its event.
/// </summary>
public class MA_BigEnemy : MonsterAI
{
	public LootGenerator.LootType lootType = LootGenerator.LootType.Coin;

	public override void DealtDamage(int dmg, Element attackAttri = Element.NoElement, float pushBack = 0f)
	{
		if (this.hp <= 0 || this.stats == null)
		{
			return;
		}
		base.DealtDamage(dmg, attackAttri, 0f);
		ObjectsGenerator.GenerateLoot(this.myTransform.localPosition + Vector3.up * 15f, null, this.lootType, true, true);
		if (this.hp <= 0)
		{
			DoDying();
		}
	}

	public override void DestroySelf()
	{
		CancelInvoke();
		this.myTransform.localPosition = Vector3.left * 100f;
		ObjectsGenerator.Despawn(this.myTransform, "Monsters", false);
		string specialEvent = ObjectsGenerator.instance.specialEvents;
		if (specialEvent == "Burglar" || specialEvent == "Lucky Star" || specialEvent == "Pirate")
		{
			ObjectsGenerator.instance.StopEvent();
		}
	}
}
