/*
 * Abstract base for card-driven skill buttons. Each instance reads its stats from a card item,
 * caches its UI and registers itself in a shared static list. A press passes through guards for
 * silence, enabled state, cooldown and particle (PP) cost before the subclass's DoSkill runs.
 * Paying the cost starts the coroutines that drive the cooldown overlay and countdown. A casting
 * tracker can switch other skills' isEnabled by type name for skillDuration. Initialize must run
 * before the UI-touching members and CalculateSkillsSameAttr after every skill has been
 * initialized; thereIsNoSpoon lifts the PP cost for every skill.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using JaldeLia.Common;

public abstract class Skill : MonoBehaviour {
	#region Static Members
	/// <summary>
	/// Shared registry that Initialize appends to and StaticReset clears; the loops that read it
	/// skip null entries in TryUpdateSkillsDamage and GetAttrStats only.
	/// </summary>
	public static List<Skill> skillList = new List<Skill>();
	/// <summary>
	/// When true, CheckPPCost returns true without taking PP or starting a cooldown, and OnPress
	/// skips mission and medal reporting; ToggleAllThereIsNoSpoon sets it and refreshes each
	/// overlay.
	/// </summary>
	public static bool thereIsNoSpoon = false;

	#endregion
	
	#region Public Members
	public KeyCode skillKey;
	
	/// <summary>
	/// Overwritten in UpdateDynamicValues from the card, then doubled and capped at 300 when
	/// doubleParticles is set.
	/// </summary>
	public int particlesNeeded;
	
	public CardGameItem item;
	public float skillDuration;
	/// <summary>
	/// Time.time at which the current cooldown ends; Update, DoCooldownCoroutine and the cooldown
	/// warning in OnPress all compare against it.
	/// </summary>
	public float cooldownResetTime;

	public bool isPassive;
	public bool isEnabled = true;
	public bool isCasting = false;
	public bool doubleParticles = false;
	public bool isConsumableSkill = false;

	public float cooldown = 5f;
	#endregion
	
	#region Inner Members
    /// <summary>
    /// When ToggleSkills gets no names, a true value makes it use the parent type's name, so every
    /// subclass of that parent is toggled, not just this concrete type.
    /// </summary>
    protected bool toggleSibling = false;
	/// <summary>
	/// When false, a press while casting is rejected, and TrackCasting disables all skills of this
	/// type, this one included, for skillDuration.
	/// </summary>
	protected bool allowSameSkill = true;
	protected bool isNeedBridge;
	protected bool isShock;

	/// <summary>
	/// Seconds CallPassive waits before the first same-colour skill and after each one it triggers.
	/// </summary>
	protected float castingDuration;

	/// <summary>
	/// Type names given to ToggleSkills during a cast; each must be resolvable by
	/// System.Type.GetType, or an error is logged and the name is skipped.
	/// </summary>
	protected string[] disableSkillsOnCasting = new string[0];
	protected string[] enableSkillsOnCasting = new string[0];

	protected CardBaseItem.CardColor cardColor;
	protected AudioManager.GamingSoundEffect shotAudio;

	protected int damage;
	protected float effectValue;
	
	/// <summary>
	/// False while a cooldown runs; both DoCooldownCoroutine and Update set it back to true.
	/// </summary>
	protected bool ready = true;
	/// <summary>
	/// Lets PublicReset run Reset only once until UpdateStaticValues clears the flag.
	/// </summary>
	protected bool hasReset = false;

	/// <summary>
	/// Make sure CalculateSameAttrInSkillList calls each start method at most once until
	/// UpdateStaticValues clears these flags.
	/// </summary>
	protected bool hasStartedPassiveSkills = false;
	protected bool hasStartedActiveSkills = false;

	/// <summary>
	/// Spawned damage holders that UpdateDamage refreshes with the current damage value.
	/// </summary>
	protected SkillDamage generatedSkillDamage;
	protected SkillDamage[] generatedSkillDamages;

	protected RocketMaker generatedRocketMaker;
	protected RocketMaker[] generatedRocketMakers;

	/// <summary>
	/// Text shown by DoWarning; an empty string shows nothing, and the value stays until the next
	/// assignment.
	/// </summary>
	protected string disableWarning = string.Empty;

	/// <summary>
	/// Card level, or 0 when no item is assigned.
	/// </summary>
	protected int cardLevel {
		get {
			if(item == null) 
				return 0;
			return item.level;
		}
	}
	/// <summary>
	/// Other registered skills whose card has the same colour, excluding this one; rebuilt by
	/// CalculateSameAttrInSkillList and walked by CallPassive and EndAllPassive.
	/// </summary>
	public List<Skill> sameColorSkillList = new List<Skill>();
	
	private UILabel useCountLabel;
	private UISprite rimSprite;
	private GameObject cooldownGO;
	private UILabel cooldownLabel;
	private UITexture iconTexture;
	private GameObject tutorialHandGO;
	private GameObject rimShadowGO;
	#endregion

	#region Instance Calback
	/// <summary>
	/// Prefab names a subclass can declare; the base declares none.
	/// </summary>
	public virtual string[] spawnedPrefabs {
		get{ return new string[0];}
	}
	#endregion
	
	#region Button Callback
    /// <summary>
    /// Acts only on press-down. The rejections come in this order: consumable skill, silence,
    /// disabled skill or dying character, passive skill, cooldown, PP cost, and casting when a
    /// repeat is not allowed. CheckPPCost takes the PP and starts the cooldown as a side effect, so
    /// every check placed after it runs once the cost is already paid.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
	{
		if(isPressed == false)
		{
			return;
		}

		if(isConsumableSkill)
		{
			return;
		}
		
		if(BuffManager.isSilence)
		{
			return;
		}
		
		// The text is set only while the character is alive; when the character is dying, the next
		// block still rejects the press and DoWarning shows whatever text is already stored.
		if(isEnabled == false && MainCharacter.bc.isDying == false)
		{
			disableWarning = StringHelper.Localize("Skill not enabled");
			DoWarning();
		}
		
		if(isEnabled == false || MainCharacter.bc.isDying == true)
		{
			DoWarning();
			return;
		}
		
		if(isPassive == true)
		{
			return;
		}
		
        if (ready == false)
        {
			// Example: cooldownResetTime 12.3 with Time.time 10 gives ceil(2.3), so the warning
			// says 3 seconds.
			disableWarning = StringHelper.Localize("{0} seconds till cooldown", new string[]{Mathf.CeilToInt(cooldownResetTime - Time.time).ToString()});
			DoWarning();
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Error, false);
            return;
        }
		
        if (CheckPPCost(particlesNeeded) == false)
        {
            return;
        }

        if (allowSameSkill == false && isCasting == true)
        {
            disableWarning = StringHelper.Localize("Skill is casting");
            DoWarning();
            return;
        }
		
		// After the cost is paid, the button animation plays, the skill runs, and CallPassive
		// walks the same-colour skills.
		DoPressButtonEffects();
		DoSkill();
		StartCoroutine(CallPassive());
		
		// Starting the tracker only when not already casting keeps repeated presses, allowed when
		// allowSameSkill is true, from stacking casting trackers.
		if(skillDuration > 0 && isCasting == false)
		{
			StartCoroutine(TrackCasting());
		}
		if (thereIsNoSpoon == false)
		{
			MissionManager.DoMission(MissionExcuteKeyword.CardMission, CardMissionObject.Use, 0, item.name);
			MedalManager.CheckRank(MedalID.CardsUse_OneRound, 1);
			MedalManager.CheckRank(MedalID.CardsUse_Total, 1);
		}
		// The spent PP goes to the pet's power bar, and every skill then rechecks whether it can
		// still be afforded.
		PetController.UpdatePowerBar(cardColor, particlesNeeded);
		TitleManager.instance.UpdateSkillCounter(item.name);
		SkillManager.CheckPPAllSkillCost();
	}
	
	/// <summary>
	/// Releases the cooldown when cooldownResetTime passes even if DoCooldownCoroutine is no longer
	/// running, for example after ResetAllCooldown moves that time to now.
	/// </summary>
	protected virtual void Update()
	{
		if(ready == false)
		{
			if(Time.time > cooldownResetTime)
			{
				ready = true;
				CheckCooldownAndPPCost();
			}
		}
	}
	
	protected virtual void FixedUpdate()
	{
	}
	
	protected virtual void StartActiveSkill()
	{
	}
	
	/// <summary>
	/// Base effects shared by all skills: shocking monsters and the bridge, each behind its own
	/// flag; overrides add the skill's own effect.
	/// </summary>
	protected virtual void DoSkill()
	{
		if(isShock == true)
		{
			ToggleShockEmotionForAllMonsters();
		}

		if(isNeedBridge == true)
		{
			ToggleBridgeCoroutine();
		}
	}
	
	/// <summary>
	/// Example: with 40 PP collected and a cost of 50, ppLeft is -10, the warning reads "10 more PP
	/// needed", the overlay shows and the result is false. With 60 collected, 50 is deducted,
	/// leaving 10, and the cooldown starts. When thereIsNoSpoon is set, nothing is deducted and no
	/// cooldown starts.
	/// </summary>
	public bool CheckPPCost(int cost)
	{
		int ppLeft = MainCharacter.ss.particlesCollected;
		ppLeft -= cost;
		
		if(thereIsNoSpoon == false && ppLeft < 0) 
		{
			disableWarning = StringHelper.Localize("{0} more PP needed", new string[]{"" + -ppLeft});
			DoWarning();
		}
		
		if(thereIsNoSpoon == true)
		{
			ToggleCooldownIcon(false);
			return true;
		}
		
		if(ppLeft >= 0)
		{
			MainCharacter.ss.particlesCollected -= cost;
			MainCharacter.ss.UpdateParticlesCollected();
			
			if(cooldown > 0)
			{
				StartCoroutine(DoCooldownCoroutine());
				// The countdown starts at floor(cooldown + 1); for a cooldown of 5 it shows 5, 4,
				// 3, 2, 1 and 0, each for about a second, because i is decremented before each
				// wait.
				StartCoroutine(DoCooldownCountCoroutine(Mathf.FloorToInt(cooldown + 1)));
			}
			else
			{
				ready = true;
			}
			
			CheckCooldownAndPPCost();
            return true;
		}
		else
		{
			ToggleCooldownIcon(true);
			return false;
		}
	}

	private void DoPressButtonEffects()
	{
		// Uses the legacy Animation component; rewinding first restarts the press animation from
		// its beginning even when it is already playing.
		animation.Rewind();
		animation.Play();
	}
	
	/// <summary>
	/// Checks the end time every frame instead of waiting a fixed time, so moving cooldownResetTime
	/// earlier ends the cooldown on the next frame.
	/// </summary>
	private IEnumerator DoCooldownCoroutine()
	{
		ready = false;
		ToggleCooldownIcon(true);
		cooldownResetTime = Time.time + cooldown;
		
		while(Time.time < cooldownResetTime)
		{
			yield return null;
		}
		
		ready = true;
		CheckCooldownAndPPCost();
	}
	
	private IEnumerator DoCooldownCountCoroutine(int i)
	{
		while(i > 0)
		{
			// The countdown ends early, clearing the label, once the game state is no longer Game
			// or GamePause.
			if(GameState.state == CurrentGameState.Game || 
				GameState.state == CurrentGameState.GamePause)
			{
				cooldownLabel.text = "" + i;
				i--;
				cooldownLabel.text = "" + i;
				yield return new WaitForSeconds(1f);
			}
			else
			{
				break;
			}
		}
		cooldownLabel.text = string.Empty;
	}
	
	public void CheckCooldownAndPPCost()
	{
		// Since && binds tighter than ||, this reads as (ready and enough PP) or thereIsNoSpoon;
		// the overlay hides only in that case.
		if(ready == true && MainCharacter.ss.particlesCollected >= particlesNeeded || thereIsNoSpoon == true)
		{
			ToggleCooldownIcon(false);
		}
		else
		{
			ToggleCooldownIcon(true);
			
			// When ready but short of PP, the label is cleared so the overlay shows no leftover
			// countdown number.
			if(ready == true)
			{
				cooldownLabel.text = string.Empty;
			}
		}
	}
	#endregion
	
	#region Class Callback
	
	/// <summary>
	/// Runs the effect directly, with no guards, no PP cost and no cooldown.
	/// </summary>
	public void DoSkillPublic()
	{
		DoSkill();
	}
	
	protected virtual void StartPassiveSkill()
	{
	}
	
	protected virtual void DoPassiveSkill()
	{
	}

	protected virtual void EndPassiveSkill()
	{
	}
	
	/// <summary>
	/// Copies the current damage into every generated SkillDamage and RocketMaker that exists; null
	/// references and empty arrays are skipped.
	/// </summary>
	protected virtual void UpdateDamage()
	{
        if (generatedSkillDamage != null)
        {
            generatedSkillDamage.dmg = damage;
        }
		
		if(generatedSkillDamages != null && generatedSkillDamages.Length > 0)
		{
			foreach(SkillDamage sd in generatedSkillDamages)
			{
				sd.dmg = damage;
			}
		}
		
		if(generatedRocketMaker != null)
		{
			generatedRocketMaker.damage = damage;
		}
		
		if(generatedRocketMakers != null && generatedRocketMakers.Length > 0)
		{
			foreach(RocketMaker rm in generatedRocketMakers)
			{
				rm.damage = damage;
			}
		}
	}
	
	protected virtual float GetEffectValue()
	{
		return 0f;
	}

	/// <summary>
	/// The no-argument overload keeps the bridge for skillDuration; the other takes an explicit
	/// time.
	/// </summary>
	protected virtual void ToggleBridgeCoroutine()
	{
		LandsGenerator.instance.ToggleBridgeCoroutinTwo(skillDuration);
	}
	
	protected virtual void ToggleBridgeCoroutine(float duration)
	{
		LandsGenerator.instance.ToggleBridgeCoroutinTwo(duration);
	}

	/// <summary>
	/// When turned off, each skill's overlay is worked out again from its real cooldown and PP
	/// state instead of just being hidden.
	/// </summary>
	public static void ToggleAllThereIsNoSpoon(bool isAllEnabled = true)
	{
		thereIsNoSpoon = isAllEnabled;
		
		foreach(Skill skill in skillList)
		{
			skill.ToggleThereIsNoSpoon(isAllEnabled);
		}
	}
	
	/// <summary>
	/// Like DoSkillPublic, runs the effect without checks or cost; OnPress itself ignores
	/// consumable skills.
	/// </summary>
	public void DoConsumableSkill()
	{
		DoSkill();
	}

	public void ToggleThereIsNoSpoon(bool isShown = true)
	{
		if(isShown == true)
		{
			ToggleCooldownIcon(false);
		}
		else
		{
			CheckCooldownAndPPCost();
		}
	}
	
	/// <summary>
	/// Needs cooldownGO, which InitUI caches, so it fails before Initialize has run.
	/// </summary>
	private void ToggleCooldownIcon(bool isShown = true)
	{
		cooldownGO.SetActive(isShown);
	}

	/// <summary>
	/// The order matters: UpdateStaticValues sets isPassive, which InitUI (called from
	/// UpdateDynamicValues) reads, and ResetIcon uses the references InitUI caches. A second call
	/// adds this skill to skillList again.
	/// </summary>
	public virtual void Initialize()
	{
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log("Skill::Initialize() >> skill: " + item.baseItem.skill);
		}
		
		UpdateStaticValues();
		UpdateDynamicValues();
		ResetIcon();
		
		skillList.Add(this);
	}

	public void UpdateStaticValues()
	{
		hasReset = false;
		

		hasStartedActiveSkills = false;
		hasStartedPassiveSkills = false;

		// init card static values
		isPassive = item.baseItem.isPassive;
		cardColor = item.baseItem.color;
		
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log("Skill::Initialize() >> isPassive: " + isPassive + " cardColor: " + cardColor.ToString());
		}
	}
	
	public void UpdateDynamicValues()
	{
		skillDuration = item.duration;
		damage = item.damage;
		effectValue = GetEffectValue();

		particlesNeeded = item.particleNeeded;
		if(doubleParticles == true)
		{
			// Example: 120 becomes 240, while 200 is capped at 300.
			particlesNeeded = Mathf.Min(2 * particlesNeeded, 300);
		}
		
		cooldown = item.cooldown;
		// Makes sure the cooldown is at least skillDuration / 0.75. Example: a card cooldown of 8
		// with a duration of 7 gives 6 <= 7, so the cooldown becomes about 9.33. When both are 0,
		// the cooldown stays 0.
		if(cooldown * 0.75 <= skillDuration)
		{
			cooldown = skillDuration/0.75f;
		}
		
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log("Skill::UpdateDynamicValues >> final dmg: " + damage + " final cooldown: " + cooldown + " final particle request: " + particlesNeeded);
		}
		
		InitUI();
	}

    /// <summary>
    /// Each child path must exist under this object; Transform.Find returns null for a missing
    /// path, and the chained GetComponent then throws. The overlay starts visible only for an
    /// active skill that can't yet pay its cost.
    /// </summary>
    private void InitUI()
    {
        // initialize ui
		Transform myTransform = transform;
        useCountLabel = myTransform.Find("UseCountHolder/UseCountText").GetComponent<UILabel>();
		cooldownGO = myTransform.Find("Cooldown").gameObject;
        cooldownLabel = myTransform.Find("Cooldown/CoolDownLabel").GetComponent<UILabel>();
		ToggleCooldownIcon(MainCharacter.ss.particlesCollected < particlesNeeded && isPassive == false);
		
		rimSprite = myTransform.Find("Rim").GetComponent<UISprite>();
		
        iconTexture = myTransform.Find("Icon").GetComponent<UITexture>();
		tutorialHandGO = myTransform.Find("HandOffset").gameObject;
		rimShadowGO = myTransform.Find("RimShadow").gameObject;
		
		if(item.baseItem.isPassive == true)
		{
			useCountLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			useCountLabel.transform.parent.gameObject.SetActive(true);
            useCountLabel.text = "" + particlesNeeded + "pp";
		}
		rimSprite.enabled = !item.baseItem.isPassive;
		rimSprite.color = item.baseItem.borderColor;
		rimShadowGO.SetActive(!item.baseItem.isPassive);
		
		iconTexture.enabled = true;
        iconTexture.mainTexture = item.baseItem.iconTexture;
    }

    /// <summary>
    /// Refreshes the PP label after particlesNeeded changes; it finds the label itself when InitUI
    /// has not cached it yet.
    /// </summary>
    public void UpdateUI()
    {
        if (useCountLabel == null)
        {
            useCountLabel = transform.Find("UseCountHolder/UseCountText").GetComponent<UILabel>();
        }

        if (useCountLabel == null)
        {
            return;
        }

        if (item.baseItem.isPassive == true)
        {
            useCountLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            useCountLabel.transform.parent.gameObject.SetActive(true);
            useCountLabel.text = "" + particlesNeeded + "pp";
        }
    }
	
	/// <summary>
	/// Toggles run in this order: same-type skills off, the enable list on, the disable list off;
	/// after skillDuration they run in reverse, and then the same-colour passives end. Where the
	/// lists overlap, the later call wins.
	/// </summary>
	private IEnumerator TrackCasting()
	{
		isCasting = true;
		
		if(allowSameSkill == false)
		{
			ToggleSkills(false);
		}
		
		if(enableSkillsOnCasting.Length > 0)
		{
			ToggleSkills(true, new List<string>(enableSkillsOnCasting));
		}
		
		if(disableSkillsOnCasting.Length > 0)
		{
			ToggleSkills(false, new List<string>(disableSkillsOnCasting));
		}
		
		yield return new WaitForSeconds(skillDuration);
		isCasting = false;
		
		if(allowSameSkill == false)
		{
			ToggleSkills(true);
		}
		
		if(enableSkillsOnCasting.Length > 0)
		{
			ToggleSkills(false, new List<string>(enableSkillsOnCasting));
		}
		
		if(disableSkillsOnCasting.Length > 0)
		{
			ToggleSkills(true, new List<string>(disableSkillsOnCasting));
		}
		
		
		
		EndAllPassive();
	}

	/// <summary>
	/// Null checks skip registered skills whose objects have been destroyed.
	/// </summary>
	public static void TryUpdateSkillsDamage()
	{
		for(int i = 0; i < skillList.Count; i++)
		{
			if(skillList[i] != null)
			{
				skillList[i].UpdateDamage();
			}
		}
	}
	
	/// <summary>
	/// Each skill builds its same-colour list from skillList as it stands, so every skill must be
	/// initialized before this runs.
	/// </summary>
	public static void CalculateSkillsSameAttr()
	{
		foreach(Skill skill in skillList)
		{
            skill.CalculateSameAttrInSkillList();
		}
	}
	/// <summary>
	/// Also starts the skill's passive or active setup; a disabled skill starts neither.
	/// </summary>
	public void CalculateSameAttrInSkillList()
	{
        sameColorSkillList.Clear();
		
		foreach(Skill skill in skillList)
		{
			if(skill == this)
			{
				continue;
			}
			
			if(skill.item.baseItem.color == item.baseItem.color)
			{
				sameColorSkillList.Add(skill);
			}
		}
		
		if(isEnabled == true)
		{
			if(isPassive == true && hasStartedPassiveSkills == false)
			{
				StartPassiveSkill();
				hasStartedPassiveSkills = true;
			}
			else if(hasStartedActiveSkills == false)
			{
				StartActiveSkill();
				hasStartedActiveSkills = true;
			}
		}
	}

    /// <summary>
    /// i++ &lt;= 0 holds only for the first entry, so this skill's castingDuration is waited once
    /// before the first candidate; after that, each triggered skill's own castingDuration is
    /// waited. An empty list waits nothing. isPassive is not checked here, and skills that don't
    /// override DoPassiveSkill do nothing.
    /// </summary>
    private IEnumerator CallPassive()
    {
        int i = 0;
        foreach (Skill s in sameColorSkillList)
        {
            if (i++ <= 0)
            {
                yield return new WaitForSeconds(castingDuration);
            }
            if (s != null && s.gameObject != null && 
				s.gameObject.activeSelf == true && s.isEnabled)
            {
                s.DoPassiveSkill();
				yield return new WaitForSeconds(s.castingDuration);
            }
        }
    }
	
	/// <summary>
	/// Only passive skills whose objects are still active receive EndPassiveSkill.
	/// </summary>
	protected void EndAllPassive()
	{
		foreach(Skill skill in sameColorSkillList)
		{
			if(skill != null && skill.isPassive == true && 
				skill.gameObject != null && skill.gameObject.activeSelf == true)
			{
				skill.EndPassiveSkill();
			}
		}
	}

	/// <summary>
	/// Each name is resolved with System.Type.GetType and matched with IsAssignableFrom, so a
	/// base-type name also matches every subclass. With no names given, the type of this skill (or
	/// its parent type, with toggleSibling) is used, which includes this skill too.
	/// </summary>
	public void ToggleSkills(bool isSkillsEnabled = true, List<string> skillStrings = null)
	{
		if(skillStrings == null)
		{
            if (toggleSibling == true)
            {
                skillStrings = new List<string>() { GetType().BaseType.ToString() };
            }
            else
            {
                skillStrings = new List<string>() { GetType().ToString() };
            }
		}

		foreach(Skill skill in skillList)
		{
			foreach(string str in skillStrings)
			{
				System.Type type = System.Type.GetType(str);
				
				if(type == null)
				{
					Debug.LogError(str + " is not a skill!");
				}
				else if(System.Type.GetType(str).IsAssignableFrom(skill.GetType()) == true)
				{
					skill.isEnabled = isSkillsEnabled;
					if(SkillManager.instance.debugMode == true)
					{
						Debug.Log("Skill::ToggleSkills() >> skill: " + skill.item.name + " isEnabled: " + skill.isEnabled);
					}
				}
			}
		}
	}

	/// <summary>
	/// White when active and gray otherwise.
	/// </summary>
	public void ToggleIconColor(bool isActive = true)
	{
		iconTexture.color = isActive == true ? Color.white : Color.gray;
	}
	
	/// <summary>
	/// Passive skills have no tutorial hand shown, so they are skipped.
	/// </summary>
	public static void ToggleAllTutorialHand(bool isShown = true)
	{
		foreach(Skill skill in skillList)
		{
			if(skill.isPassive == true)
			{
				continue;
			}
			
			skill.ToggleTutorialHand(isShown);
		}
	}
	
	public void ToggleTutorialHand(bool isShown = true)
	{
		tutorialHandGO.SetActive(isShown);
	}

	/// <summary>
	/// Does nothing while the warning text is null or empty.
	/// </summary>
	protected void DoWarning()
	{
		if(string.IsNullOrEmpty(disableWarning) == false)
		{
			UIGamePlay.FeedGamePlayText(disableWarning);
		}
	}
	#endregion
	
	#region Static Methods
    /// <summary>
    /// Adds up the attribute values of the given type across all registered cards; for example, two
    /// cards with values 5 and 3 give 8. Null skills and null attributes are skipped.
    /// </summary>
    public static float GetAttrStats(BuffAttr.Type type)
	{
		float value = 0;
		
		foreach(Skill skill in skillList)
		{
			if(skill == null) { continue; }
			
			foreach(BuffAttr attr in skill.item.attributes)
			{
				if(attr == null){ continue; }
				
				if(attr.type == type)
				{
					value += attr.value;
				}
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// Calls the virtual FixedUpdate, so a subclass override runs outside the physics step.
	/// </summary>
	public void ForceUpdate()
	{
		FixedUpdate();
	}
	#endregion
	
	#region Shock
	/// <summary>
	/// Shocks every monster, waits time seconds, then restores their default emotions.
	/// </summary>
	protected IEnumerator SetShockEmotionForAllMonsters(MonsterEmotion emotion, float time)
	{
		MonsterAI.SetShockEmotionForAllMonsters();		
		yield return new WaitForSeconds(time);
		MonsterAI.ResetDefaultEmotionForAllMonsters();
	}
	
	protected void ToggleShockEmotionForAllMonsters()
	{
		// The coroutine is handed to TTMonoBehaviour.instance instead of being started on this
		// component.
		TTMonoBehaviour.instance.StartCoroutine(SetShockEmotionForAllMonsters(MonsterEmotion.Shocked, 1.0f), "Shock", 1.0f);
	}
	#endregion

	/// <summary>
	/// GetComponentsInChildren without an argument returns components on active objects only, so
	/// inactive children keep their old dmg. Warnings and errors are logged in debug mode only.
	/// </summary>
	protected void UpdateSkillDamage(Transform t, int dmg)
	{
		if(t != null)
		{
			SkillDamage[] skillDmgs = t.GetComponentsInChildren<SkillDamage>();
			
			if(skillDmgs != null && skillDmgs.Length > 0)
			{
				foreach(SkillDamage skDmg in skillDmgs)
				{
					skDmg.dmg = dmg;
				}
			}
			else if(SkillManager.instance.debugMode == true)
			{
				Debug.LogWarning("Skill::UpdateSkillDamage >> No SkillDamage script on transform: " + t.name);
			}
		}
		else if(SkillManager.instance.debugMode == true)
		{
			Debug.LogError("Skill:UpdateSkillDamage >> Can't get transform");
		}
	}

    /// <summary>
    /// Passing true also reaches RocketMakers on inactive children.
    /// </summary>
    protected void UpdateRocketMakerDamage(Transform tf, int dmg)
    {
        if (tf != null)
        {
            RocketMaker[] rms = tf.GetComponentsInChildren<RocketMaker>(true);

            if (rms.Length > 0)
            {
                foreach (RocketMaker rm in rms)
                {
                    rm.damage = damage;
                }
            }
            else if (SkillManager.instance.debugMode == true)
            {
                Debug.LogWarning("Skill::ChangeRocketMakerDmgOnObject >> No rocket maker on transform and it's chidren: " + tf.name);
            }
        }
        else if (SkillManager.instance.debugMode == true)
        {
            Debug.LogError("Skill:ChangeRocketMakerDmgOnObject >> Can't get transform");
        }
    }
	
	public virtual string GetBonusValueString()
	{
		return string.Empty;
	}

	/// <summary>
	/// Only moves the end times to now; running cooldown coroutines and Update then set ready on a
	/// later frame.
	/// </summary>
	public static void ResetAllCooldown()
	{
		foreach(Skill skill in skillList)
		{
			skill.cooldownResetTime = Time.time;
		}
	}
	
	/// <summary>
	/// Ends the cooldown at once and hides the overlay; does nothing when already ready.
	/// </summary>
	public void ResetCooDown()
	{
		if (ready)
			return;
		cooldownResetTime = Time.time;
		ready = true;

		ToggleCooldownIcon(false);
	}
	
	/// <summary>
	/// Needs the references InitUI caches; ResetReady then works out the overlay again from the
	/// real cooldown and PP state.
	/// </summary>
	private void ResetIcon()
	{
		ToggleIconColor(true);
		ToggleCooldownIcon(false);
		ToggleTutorialHand(false);
		
		ResetReady();
	}
	
	/// <summary>
	/// Ends same-colour passives while an active skill is casting, then runs the subclass Reset. A
	/// casting skill with allowSameSkill false disabled its own type, this skill included, so
	/// isEnabled being false marks that case and the type is re-enabled. Last of all, isEnabled
	/// takes the given value.
	/// </summary>
	public void ProcessReset(bool enabledAfterReset = false)
	{
		if(isPassive == false && isCasting == true)
		{
			EndAllPassive();
		}
		
		Reset();
		
		if(allowSameSkill == false && 
			isCasting == true && 
			isEnabled == false)
		{
			ToggleSkills(true);
		}
		isEnabled = enabledAfterReset;
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log("Skill::ProcessReset() >> skill: " + item.name + " isEnabled: " + isEnabled);
		}
	}
	
	/// <summary>
	/// Runs Reset once; later calls do nothing until UpdateStaticValues clears hasReset.
	/// </summary>
	public void PublicReset()
	{
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log ("Skill::PublicReset >> ");
		}
		if(hasReset == false)
		{
			Reset();
			hasReset = true;
		}
	}
	
	/// <summary>
	/// Destroys the components but leaves skillList untouched; StaticReset is what empties it.
	/// </summary>
	public static void DestroyAllSkills()
	{
		foreach(Skill skill in skillList)
		{
			Destroy(skill);
		}
	}
	
	public static void StaticReset()
	{
		skillList.Clear();
	}
	
	/// <summary>
	/// Marks the skill enabled, not casting and ready, then works out the overlay again.
	/// </summary>
	public void ResetReady()
	{
		isEnabled = true;
		isCasting = false;
        ready = true;
		CheckCooldownAndPPCost();
		
		if(SkillManager.instance.debugMode == true)
		{
			Debug.Log("Skill::ResetReady() >> skill: " + item.name + " isEnabled: " + isEnabled);
		}
	}
	
	/// <summary>
	/// Stops this skill's shot sound unless it is NONE; subclasses override this to add their own
	/// cleanup.
	/// </summary>
	protected virtual void Reset()
	{
		if(shotAudio !=  AudioManager.GamingSoundEffect.NONE)
		{
			AudioManager.instance.StopGamingSoundEffect(shotAudio);
		}
	}
}
