/*
 * Builds the in-game skill bar from up to four skill cards and runs it during play. Card data
 * lives in static fields. Callers and SetFriendSkill fill skillCards, but when skillStrs holds
 * card names, Initialize rebuilds skillCards from those names. Initialize gives each usable card a
 * pooled GameObject from the active or passive pool and attaches the Skill component the card
 * names. It then hides the leftover GameObjects and finishes attribute, damage and UI setup after
 * the frame ends. The other static helpers loop over Skill.skillList, and a coroutine on the
 * instance runs a timed all-skills mode with a one-second countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour {

	/// <summary>
	/// Upper bound on how many entries of skillCards Initialize and HasPassiveSkill look at; index
	/// 3 is the slot SetFriendSkill fills.
	/// </summary>
	public const int NUM_SKILLS 	= 4;

	// A character's own skills; Character.SetCharacterSkill reads the CSV's skill id as one above these.
	public enum CharacterSkillType { MoreJump, IronBrown, GlidingMachine, AnglePotion, ThunderBootsFall, CometRun, SodaFountain, RainbowLandGlade, UndergroundStrength, GeyserJump, GentleGlide }

	/// <summary>
	/// Cards in slot order. Entries may be null, since SetFriendSkill adds null when there is no
	/// friend card; Initialize skips those and any card with an empty skill name.
	/// </summary>
	static public List<CardGameItem> skillCards = new List<CardGameItem>();
	/// <summary>
	/// When true, OnEnable runs Initialize by itself and SetFriendSkill leaves skillCards alone;
	/// the tutorial skill set sets it, and Awake and ResetSkillList clear it.
	/// </summary>
	static public bool selfStart = false;
	/// <summary>
	/// Card names; when non-empty, Initialize throws away skillCards and rebuilds it from
	/// CardDatabase using these names.
	/// </summary>
	static public string[] skillStrs = new string[0];
	static public SkillManager instance;
	static private bool isInitTutorialSkillList = false;
	/// <summary>
	/// Latch for PublicResetAllSkills: its first run sets it so later calls return at once, and
	/// InitializeSkill clears it each time it sets up a skill.
	/// </summary>
	static private bool hasPublicResetAllSkills = false;
	
	public GameObject activeSkillsHolderGO;
	public GameObject passiveSkillsHolderGO;
	public GameObject[] activeSkillGOs;
	public GameObject[] passiveSkillGOs;
	public bool debugMode = false;
	
	/// <summary>
	/// Resets every static field because static fields outlive the scene; a leftover selfStart or
	/// skillStrs would otherwise change what OnEnable and Initialize build.
	/// </summary>
	void Awake()
	{
		SkillManager.instance = this;
		SkillManager.skillCards.Clear ();
		SkillManager.selfStart = false;
		SkillManager.skillStrs = new string[0];
	}
	
	void OnEnable()
	{
		if (SkillManager.selfStart)
			SkillManager.Initialize();
	}
	
	/// <summary>
	/// Turns the all-skills mode on or off for every skill, rechecks active skill costs and
	/// restarts the countdown. StopCoroutine by name can stop it because it is started by that same
	/// name. The countdown runs even when isEnabled is false and still switches the mode off when
	/// it ends.
	/// </summary>
	public void ToggleThereIsNoSpoon(bool isEnabled = true, float duration = 0)
	{
		Skill.ToggleAllThereIsNoSpoon(isEnabled);

		if (isEnabled) Skill.ToggleAllTutorialHand(true);

		CheckPPAllSkillCost();
		StopCoroutine("DoThereIsNoSpoonCoroutine");
		StartCoroutine("DoThereIsNoSpoonCoroutine", duration);
	}
	
	/// <summary>
	/// Counts down in whole seconds. With duration 10, the label is set to 10 and at once to 9,
	/// then shows 9 down to 1 for a second each, reaches 0 and leaves the loop. The hand then
	/// hides, one more second passes, the label gets -1 and the mode ends, about ten seconds in
	/// all. With duration 0, the loop exits on its first pass at -1.
	/// </summary>
	private IEnumerator DoThereIsNoSpoonCoroutine(float duration)
	{
		UIGamePlay.UpdateInfinitePowerLabel(duration);

		float remainingTimeLeft = duration;
		while (true) {
			remainingTimeLeft -= 1;
			UIGamePlay.UpdateInfinitePowerLabel(remainingTimeLeft);
			if (remainingTimeLeft <= 0) break;
			yield return new WaitForSeconds(1);
		}

		ToggleTutorialHand(false);
		yield return new WaitForSeconds(1);

		UIGamePlay.UpdateInfinitePowerLabel(-1);

		Skill.ToggleAllThereIsNoSpoon(false);
	}
	
	public void ToggleTutorialHand(bool isEnabled = true)
	{
		Skill.ToggleAllTutorialHand(isEnabled);
	}

	/// <summary>
	/// Shows the bar at the parent's origin or hides it by moving it 500 units left; the GameObject
	/// stays active either way.
	/// </summary>
	static public void Toggle(bool isShown=true)
	{
		if (isShown){
			instance.transform.localPosition = Vector3.zero;
		} else {
			instance.transform.localPosition = Vector3.left * 500;
		}
	}

	public void Hide ()
	{
		SkillManager.Toggle(false);
	}

	/// <summary>
	/// Needs instance, which Awake sets. On tutorial stages the tutorial set is installed before
	/// skillStrs is read, so it takes effect in this same call.
	/// </summary>
	static public void Initialize()
	{
		if (instance.debugMode) Debug.Log("SkillManager:Initialize()");

		if (StageManager.instance) {
			if (!StageManager.instance.isFirstTwoStageDone || StageManager.instance.isTutorialStageLevelTwo) {
				SkillManager.InitGamePlayTutorialSkillSet ();
	
				if (instance.debugMode) {
					Debug.Log("SkillManager:Initialize() >> Set tutorial skill list.");
				}
			}
		}

		if (skillStrs.Length > 0) 
		{
			SkillManager.skillCards.Clear();
			foreach(string s in skillStrs)
				SkillManager.skillCards.Add( new CardGameItem(CardDatabase.GetItem(s) ) );
		}

		// A Stack built from an array pops the last element first, so the first active card gets
		// the last entry of activeSkillGOs. Each pool needs at least as many GameObjects as there
		// are cards of its kind, because Pop on an empty Stack throws.
		Stack<GameObject> activeSkillStack = new Stack<GameObject>(instance.activeSkillGOs);
		Stack<GameObject> passiveSkillStack = new Stack<GameObject>(instance.passiveSkillGOs);

		Skill.StaticReset ();
		
		// Only the first four cards get a slot, though TitleManager below still receives the whole
		// list.
		for (int i=0; i<Mathf.Min(skillCards.Count, NUM_SKILLS); i++)
		{
			if (skillCards[i] == null || System.String.IsNullOrEmpty(skillCards[i].baseItem.skill)) continue;
			
			GameObject skillGO = (skillCards[i].baseItem.isPassive ? passiveSkillStack : activeSkillStack).Pop();
			InitializeSkill(i, skillGO);
		}

		TitleManager.RegisterSkills(skillCards);
		
		// GameObjects left in the pools got no card, so their Skill components are destroyed and
		// they are deactivated.
		HideUnusedSkillGOs(activeSkillStack);
		HideUnusedSkillGOs(passiveSkillStack);
		ResetActiveSkillScale();
		Toggle(true);

		// The last steps wait until the end of the frame, after the skills set up above have run
		// their own Initialize.
		TTMonoBehaviour.instance.StartCoroutine(instance.DoInitializaeionNextFrame());
	}

	IEnumerator DoInitializaeionNextFrame()
	{
		yield return new WaitForEndOfFrame();
		
		Skill.CalculateSkillsSameAttr();
		Skill.TryUpdateSkillsDamage();

		SkillManager.UpdateAllSkillsUI();
	}
	
	/// <summary>
	/// Reuses the slot's Skill if its type name equals the card's skill string, and re-enables it.
	/// Otherwise it removes that Skill and adds the component named by the string, so the card's
	/// skill field must be an exact Skill subclass name. Slot 3 gets doubled particles when the
	/// friend is random or a robot.
	/// </summary>
	static private void InitializeSkill(int skillIndex, GameObject skillGO)
	{
		hasPublicResetAllSkills = false;
		skillGO.SetActive(true);
		Skill skill = null;
		Skill existingSkill = skillGO.GetComponent<Skill>();
		if (existingSkill != null)
		{
			if (existingSkill.GetType().ToString() == skillCards[skillIndex].baseItem.skill)
			{
				skill = existingSkill;
				skill.isEnabled = true;

				if (instance.debugMode) Debug.Log("SkillManager::InitializeSkill() >> skill: " + skill.item.name + " isEnabled: " + skill.isEnabled);
			}
			else
			{
				// Destroy removes the old component only at the end of the frame, after the new
				// one has been added below.
				Destroy(existingSkill);
			}
		}
		
		if (skill == null)
			skill = skillGO.AddComponent(skillCards[skillIndex].baseItem.skill) as Skill;
		
		skill.item = skillCards[skillIndex];
		skill.doubleParticles = (skillIndex == 3 && (UIFriendItems.isRandomFriend || UIFriendItems.isRobotFriend));
		skill.Initialize();
	}
	
	static private void HideUnusedSkillGOs(Stack<GameObject> gosStack)
	{
		while(gosStack.Count > 0)
		{
			GameObject skillGO = gosStack.Pop();
			Skill skill;
			if ((skill = skillGO.GetComponent<Skill>()) != null) 
				Destroy(skill);
			skillGO.SetActive(false);
		}
	}
	
	/// <summary>
	/// Slides both holders back to their local origin over half a second; HideSkillButtons slides
	/// them 800 units left instead.
	/// </summary>
	public static void ShowSkillButtons()
	{
		FxAnimation.AnimateTo(instance.activeSkillsHolderGO, Vector3.zero, 0.5f, iTween.EaseType.easeOutExpo, 0f, null, string.Empty);
		FxAnimation.AnimateTo(instance.passiveSkillsHolderGO, Vector3.zero, 0.5f, iTween.EaseType.easeOutExpo, 0f, null, string.Empty);
	}

	public static void HideSkillButtons()
	{
		FxAnimation.AnimateTo(instance.activeSkillsHolderGO, (Vector3.left * 800), 0.5f, iTween.EaseType.easeOutExpo, 0f, null, string.Empty);
		FxAnimation.AnimateTo(instance.passiveSkillsHolderGO, (Vector3.left * 800), 0.5f, iTween.EaseType.easeOutExpo, 0f, null, string.Empty);
	}

	public static void ShowAllButtons()
	{
		// Skill buttons come back only outside the first two tutorial stages; the consumable
		// button always comes back.
		if (StageManager.instance != null && StageManager.instance.isFirstTwoStageDone && !StageManager.instance.isTutorialStageLevelTwo) SkillManager.ShowSkillButtons();
		UIGamePlay.ShowConsumableButton();
	}

	public static void HideAllButtons()
	{
		SkillManager.HideSkillButtons();
		UIGamePlay.HideConsumableButton();
	}
	
	/// <summary>
	/// Acts only when selfStart is false. With exactly three cards, the friend card is appended at
	/// index 3; with four or more it overwrites index 3; with fewer than three it lands at the next
	/// index. No friend adds a null entry, which Initialize skips.
	/// </summary>
	static public void SetFriendSkill()
	{
		if (instance.debugMode) Debug.Log("SkillManager:SetFriendSkill()");

		if (!selfStart){
			if (UIFriendItems.boosterFriendStats == null) 
			{
				skillCards.Add(null);
			}
			else
			{
				if(skillCards.Count > 3)
					skillCards[3] = UIFriendItems.boosterFriendStats.card;
				else
					skillCards.Add ( UIFriendItems.boosterFriendStats.card );
			}
		}
	}
	
	/// <summary>
	/// Only active skills are checked; passive ones are skipped.
	/// </summary>
	static public void CheckPPAllSkillCost()
	{
		foreach (Skill skill in Skill.skillList)
		{
			if (skill != null &&
			    !skill.isPassive)
				skill.CheckCooldownAndPPCost();
		}
	}
	
	static public void ToggleAllIconColor(bool isActive=true){
		for (int i=0; i<Skill.skillList.Count; i++){
			Skill skill = Skill.skillList[i];
			if (skill != null){
				skill.ToggleIconColor(isActive);
			}
		}
	}

	/// <summary>
	/// Switches to a single self-started card named by GameManager and a placeholder friend holding
	/// a fixed card. The flag lets ResetGamePlayTutorialSkillSet undo this once.
	/// </summary>
	static public void InitGamePlayTutorialSkillSet ()
	{
		SkillManager.isInitTutorialSkillList = true;

		SkillManager.selfStart = true;
		SkillManager.skillStrs = new string[]{GameManager.GetCardsByColor(string.Empty)};

		UIFriendItems.boosterFriendStats = new PlayerStats (0, PlayerStatsType.Facebook, string.Empty, string.Empty, 0, null, new System.DateTime (), null);
		UIFriendItems.boosterFriendStats.card = new CardGameItem (CardDatabase.GetItem ("Lucifer's Hall"));
	}

	static public void ResetGamePlayTutorialSkillSet ()
	{
		if (!SkillManager.isInitTutorialSkillList) return;

		SkillManager.isInitTutorialSkillList = false;
		SkillManager.ResetSkillList();

		Debug.Log ("SkillManager::ResetGamePlayTutorialSkillSet()");
	}

	/// <summary>
	/// Clears the name list and tears down all skills, but leaves skillCards as it is.
	/// </summary>
	static private void ResetSkillList()
	{
		SkillManager.selfStart = false;
		SkillManager.skillStrs = new string[0];

		Skill.DestroyAllSkills ();
		Skill.StaticReset();
	}

	/// <summary>
	/// Uses the same filter as Initialize on only the first four slots, skipping missing cards and
	/// cards with no skill.
	/// </summary>
	static public bool HasPassiveSkill()
	{
		for (int i = 0; i < NUM_SKILLS; ++i)
		{
			if (i < skillCards.Count &&
			    skillCards [i] != null &&
			    !System.String.IsNullOrEmpty (skillCards [i].baseItem.skill))
			{
				if (skillCards [i].baseItem.isPassive)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Gives every child of ActiveSkills/ActiveSkillsHolder a uniform scale of 1.2 after each
	/// Initialize.
	/// </summary>
	static private void ResetActiveSkillScale()
	{
		Transform tf = instance.transform.Find("ActiveSkills/ActiveSkillsHolder");
		foreach(Transform itemTransform in tf){
			itemTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}	
	}
	
	/// <summary>
	/// Runs at most once between skill setups. The latch stays set until InitializeSkill clears it,
	/// so later calls do nothing, even with a different isAllEnabled.
	/// </summary>
	static public void PublicResetAllSkills(bool isAllEnabled=true)
	{
		if (hasPublicResetAllSkills) return;

		hasPublicResetAllSkills = true;

		if (instance.debugMode) Debug.Log("SkillManager::PublicResetAllSkills >> ");

		for (int i=0; i<Skill.skillList.Count; i++){
			Skill skill;
			skill = Skill.skillList[i];
			if (skill != null){
				skill.isEnabled = isAllEnabled;
				skill.PublicReset();
			}
		}
	}
	
	static public void UpdateAllSkillsUI()
	{
		for (int i=0; i<Skill.skillList.Count; i++){
			Skill skill = Skill.skillList[i];
			if (skill != null){
				skill.UpdateUI();
			}
		}
	}	
}
