using UnityEngine;

/// <summary>
/// Blue card spell: one big, slow water ball that rolls through every monster in its way and pushes
/// them hard. A reset may drop the bullet prefab, so it is loaded again before a cast.
/// </summary>
public class GiantWaterball : Spell
{
	protected override string prefabName
	{
		get { return "GiantWaterball"; }
	}

	protected virtual void Awake()
	{
		castingDuration = 1f;
		bulletScale = Vector3.one * 2f;
		bulletDistance = 300;
		bulletFroce = 60;
		pushBack = 5;
		penetrate = true;
		isShock = true;
	}

	protected override void DoSkill()
	{
		if (bulletTrans == null)
		{
			GameObject prefab = AssetBundleManager.LoadSkill(prefabName);
			if (prefab == null)
			{
				Debug.LogError("GiantWaterball: skill prefab " + prefabName + " not found.");
				return;
			}
			bulletTrans = prefab.transform;
		}
		base.DoSkill();
	}
}
