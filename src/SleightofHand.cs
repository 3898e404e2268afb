/*
 * Passive skill that shows a prefab above the main character and gives its handler a random count
 * whose range grows with the card's level. GetEffectValue writes that range into the two fields,
 * which DoPassiveSkill and GetBonusValueString then read.
 */
using UnityEngine;

public class SleightofHand : Skill
{
	GameObject sleightOfHandGO;
	SleightOfHandHandler handler;

	int _valMin = 1;
	int _valMax = 1;

	void Awake()
	{
		sleightOfHandGO = NGUITools.AddChild(MainCharacter.go, AssetBundleManager.LoadSkill("SleightOfHand", true));
		sleightOfHandGO.transform.localPosition = new Vector3(0, 3, 0);
		sleightOfHandGO.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
		sleightOfHandGO.layer = LayerMask.NameToLayer("Default");
		sleightOfHandGO.SetActive(false);

		handler = sleightOfHandGO.GetComponent<SleightOfHandHandler>() as SleightOfHandHandler;
	}

	protected override void DoPassiveSkill ()
	{
		sleightOfHandGO.SetActive (true);

		 // Random.Range with ints excludes its upper bound, hence the +1 so _valMax itself can be
		 // drawn.
		 handler.countNumber = Random.Range (_valMin, _valMax + 1);
	}
	protected override void EndPassiveSkill ()
	{
		if (sleightOfHandGO != null) sleightOfHandGO.SetActive (false);
	}

	protected override void Reset()
	{
		if (sleightOfHandGO != null) sleightOfHandGO.SetActive (false);

		base.Reset ();
	}

	/// <summary>
	/// Example: level 3 gives 1-4, level 8 gives 4-5, and level 10 or above gives 5-6. Each bound
	/// is then scaled by the multiplier and truncated toward zero. The returned value is always 0.
	/// </summary>
	protected override float GetEffectValue ()
	{
		if (item.level < 6) {
			_valMin = 1;
			_valMax = item.level + 1;
		} else if (item.level < 10) {
			_valMax = 5;
			_valMin = item.level - 4;
		} else {
			_valMax = 6;
			_valMin = 5;
		}

		_valMax = (int)(_valMax * item.baseItem.upgradeEffectMultiplier);
		_valMin = (int)(_valMin * item.baseItem.upgradeEffectMultiplier);

		return 0;
	}

	void OnDestroy()
	{
		Destroy(sleightOfHandGO);
	}

	public override string GetBonusValueString()
	{
		GetEffectValue ();

		return _valMin.ToString() + "-" + _valMax.ToString();
	}
}
