/*
 * Holds the game's buff and curse state in static fields and changes it over time. InitializeBuff
 * rebuilds a run's values from the active character, skill attributes, pets and clothing defense.
 * It then folds in the passive-skill amounts that PassiveSkillBuffsCacher gathered beforehand.
 * Timed buffs are coroutines that add or multiply a value, wait, then undo the same change. The
 * wrappers and ApplyCurse need the scene component, because StartCoroutine is an instance method.
 * Reset, run on world change, restores speed, coin extra and the character-based values, and
 * reopens the passive-skill cache for the next apply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffManager : MonoBehaviour
{
    // === Enums ===
    public enum PassiveSkillBuffType { JumpHeight, JumpCount, Speed, SharkSaveChance }

    // === Constants (Non Editable) ===
    public const float SUPER_SLOW_AMOUNT = 0.25f;
    public const float SLOW_AMOUNT = 0.5f;
    private const float DAMAGE_MUlTIPLIER = 0.5f;

    public bool debugMode;

    // === Const Monsters Buff Settings (Editable) ===
	public int damageInterval = 10;
	public int damageCount = 15;
	public int defenseInterval = 10;
	public int defenseCount = 15;
    
    // === Single Instance ===
    public static BuffManager instance;

    // === Buff Status ===
    public static float visionBuff = 1f;
    public static float jumpHeightBuff = 0f;
    public static float coinMultiBuff = 1f;
    public static float scoreMultiBuff = 1f;
    public static int particlesCapacityBuff = 0;
    public static int hpBuff = 0;
    public static int mpBuff = 0;
    public static int milkBuff = 0;
    public static int rainbowBuff = 0;
    /// <summary>
    /// Multipliers start at 1 and additive amounts at 0. speedBuff is raised and lowered by
    /// DoSpeedBuffMultiple and by passive speed, and ResetSpeedBuff puts it back to 1.
    /// </summary>
    public static float speedBuff = 1f;
    public static float speedBuffAddOn_Sugar = 0f;
    public static float coinExtraBuff = 1f;
    public static int jumpCountBuff = 0;
    public static float expMultiBuff = 1f;
    public static int defBuff = 0;
    public static float monsterDamageWaiver = 1f;
    public static int dmgBuff = 1;
    public static float sharkSaveChance = 0f;
    public static int petFreeRevive = 0;
    public static float autoBridgeChance = 0f;
    public static bool doubleDamage = false;
    public static bool isSuperSlow = false;
    public static float leftWindForce = 0f;

    // === Curse Status ===
    public static bool isSilence = false;
    public static bool isCantJump = false;
    public static bool isSlow = false;

    // === Gravity ===
    public static float ORI_GRAVITY = float.MinValue;
    /// <summary>
    /// ORI_GRAVITY uses float.MinValue to mean that no gravity is saved. The counter tracks how
    /// many DoGravityBuff runs are still waiting, so the first run saves the controller's gravity
    /// and the last one restores it.
    /// </summary>
    public static int gravityCortoutineCounter = 0;

    // === Monster Buff Dictionary ===
    public static Dictionary<string, int> buffDict = new Dictionary<string, int> {{ "dmg", 0 }, { "gravity", 0 }, { "luck", 0 }};

    // === Passive Skill (Jump Height, Jump Count, Speed, Shark Save Chance) Buff Cacher ===
    static float speedBuffCacher = 0f;
    /// <summary>
    /// Passive amounts collected before ApplyPassiveSkillBuffs runs. The flag below blocks further
    /// collection until Reset clears it.
    /// </summary>
    static float sharkSaveChanceBuffCacher = 0f;
    static int jumpCountBuffCacher = 0;
    static bool hasAppliedPassiveSkillBuff = false;

    public void Awake()
    {
        // Static coroutines and their error logs reach the scene component through this reference.
        instance = this;
    }

    // === Const Buff ===
    public static void InitializeBuff()
    {
        // PetManager state is reset and set up here, before ApplyPetBuffs reads it further down.
        PetManager.ResetBuffs();
        PetManager.instance.InitPetManager();

        // classic buff
        visionBuff = 1f;
        jumpHeightBuff = 0f;
        // Character-based values are assigned rather than added, so a previous run leaves nothing
        // behind in them.
        jumpCountBuff = CharacterManager.activeCharacterJumpCounterBuff;
        rainbowBuff = CharacterManager.activeRainbowBuff;
        hpBuff = CharacterManager.activeCharacterHpBuff;
        mpBuff = CharacterManager.activeCharacterMpBuff;
        sharkSaveChance = CharacterManager.activeCharacterSharkSaveBuff;

        particlesCapacityBuff = 0;
        coinMultiBuff = 1f;
        scoreMultiBuff = 1f;
        // A gravity buff cut off in the last run leaves no count behind.
        gravityCortoutineCounter = 0;
        ORI_GRAVITY = float.MinValue;

        // skill buffs
        for (int i = 0; i < 6; i++)
        {
            // Only the first six attribute types are read. Vision, Jump, PCap, CMulti and SMulti
            // each change a value, and any other type falls to default. Vision example: stats 10
            // adds 0.1 * 10 / 10 = 0.1, so visionBuff becomes 1.1.
            BuffAttr.Type t = (BuffAttr.Type)i;
            float stats = Skill.GetAttrStats(t);

            switch (t)
            {
                case BuffAttr.Type.Vision:
                    visionBuff += 0.1f * stats / 10f;
                    break;
                case BuffAttr.Type.Jump:
                    jumpHeightBuff += stats;
                    break;
                case BuffAttr.Type.PCap:
                    // Also adds five capacity per MP power-up point, so stats 20 with 3 points
                    // gives 35.
                    particlesCapacityBuff += (int)stats + (CharacterManager.activeCharacterPowerupMP * 5);
                    break;
                case BuffAttr.Type.CMulti:
                    coinMultiBuff += stats;
                    break;
                case BuffAttr.Type.SMulti:
                    scoreMultiBuff += stats;
                    break;
                default:
                    break;
            }
        }

        // Pet amounts are added after the skill attributes. The next lines then assign milkBuff
        // and defBuff outright, so the pet defense added to defBuff here does not remain in it.
        ApplyPetBuffs();

        milkBuff = CharacterManager.activeCharacterPowerupMilk + CharacterManager.activeCharacterMilkBuff;
        defBuff = ClothingChanger.GetDefense();

        // Calculate MonterDamageWaiver by the defense value we had accumulated.
        UpdateMonsterDamageWaiver();

        // Must run last, because it adds the cached passive amounts on top of the base values set
        // above and then blocks further caching.
        ApplyPassiveSkillBuffs();
    }

    public static void ApplyPetBuffs()
    {
        // Adds on top of the current values, so each call stacks. InitializeBuff calls it once,
        // after resetting the base values.
        hpBuff += PetManager.hpBuff;
        particlesCapacityBuff += PetManager.mpBuff;
        visionBuff += PetManager.visionBuff;
        jumpHeightBuff += PetManager.jumpHeightBuff;
        coinMultiBuff += PetManager.coinMultiBuff;
        coinExtraBuff += PetManager.coinExtraBuff;
        defBuff += PetManager.defBuff;
    }

    public static void UpdateMonsterDamageWaiver()
    {
        // Adds the clothing defense held in defBuff, the pet defense and the character's own
        // defense.
        int defenseSummation = defBuff + PetManager.defBuff + CharacterManager.activeCharacterDefBuff;

        // With no defense the waiver is 1. Otherwise it is log of 2 in base 2 + sum/10, which
        // falls as defense grows: a sum of 20 gives base 4 and 0.5, and a sum of 60 gives base 8
        // and about 0.33.
        if (defenseSummation <= 0)
            monsterDamageWaiver = 1f;
        else
            monsterDamageWaiver = Mathf.Log(2f, (2f + (defenseSummation / 10f)));
    }

    public static IEnumerator DoDamageBuff(int mul, float duration = -1)
    {
        // Multiplies the shared integer and later divides by the same factor, so each buff removes
        // only its own factor. With factors 2 and 3, dmgBuff goes 1, 2, 6 and back to 1 whichever
        // ends first. A duration of -1 means 30 seconds.
        dmgBuff *= mul;
        if (duration == -1f)
            duration = 30f;
        yield return new WaitForSeconds(duration);
        dmgBuff /= mul;
    }

    public static int GetStompDmg()
    {
        // Level 3 gives 50 + 60 = 110.
        return (50 + 20 * ClothingChanger.instance.character.level);
    }

    public static IEnumerator DoGravityBuff(float value, float duration = -1, int heightShift = 0, bool isFixOriValue = false)
    {
        BoyController bc = MainCharacter.bc;

        ++gravityCortoutineCounter;

        // Only the first of overlapping gravity buffs saves the controller's gravity. A saved
        // value that is still present at this point is logged as an error and kept.
        if (gravityCortoutineCounter == 1)
        {
            if (ORI_GRAVITY == float.MinValue)
            {
                ORI_GRAVITY = bc.gravity;
            }
            else
            {
                Debug.LogError(instance.GetType() + " ==> ORI_GRAVITY should equal to float.MinValue.");
            }
        }

        // A later buff overwrites gravity. The jumpHeight shifts are added instead, and each is
        // removed after its own wait.
        bc.gravity = value;
        bc.jumpHeight += heightShift;

        yield return new WaitForSeconds(duration);

        if (ORI_GRAVITY != float.MinValue)
        {
            // Only the last finishing buff restores the original gravity.
            if (gravityCortoutineCounter == 1)
                bc.gravity = ORI_GRAVITY;
        }
        else
        {
            Debug.LogError(instance.GetType() + " ==> ORI_GRAVITY should not equal to float.MinValue. Original gravity isn't record.");
        }

        bc.jumpHeight -= heightShift;

        --gravityCortoutineCounter;

        // Once no gravity buff is left waiting, the sentinel is put back so that the next first
        // buff saves gravity afresh.
        if (gravityCortoutineCounter == 0 && ORI_GRAVITY != float.MinValue)
        {
            ORI_GRAVITY = float.MinValue;
        }
    }

    public static IEnumerator DoSpeedBuffMultiple (float value, float duration = -1, bool showText = false)
    {
        // Adds to the multiplier and subtracts the same amount after the wait, so overlapping
        // calls stack and then unwind.
        BuffManager.speedBuff += value;

        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize("Speed Up!"));
        }

        yield return new WaitForSeconds(duration);

        BuffManager.speedBuff -= value;

        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize("Speed-"));
        }
    }

    public static IEnumerator DoSpeedBuffAddition (float value, float duration = -1, bool showText = false)
    {
        // Changes the controller's walkSpeed directly rather than the static speedBuff.
        MainCharacter.bc.walkSpeed += value;

        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize("Speed Up!"));
        }

        yield return new WaitForSeconds(duration);

        MainCharacter.bc.walkSpeed -= value;

        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize("Speed-"));
        }
    }

    public static IEnumerator DoJumpCountBuffAddition(int value, float duration = -1)
    {
        BuffManager.jumpCountBuff += value;

        yield return new WaitForSeconds(duration);

        BuffManager.jumpCountBuff -= value;
    }

    public static IEnumerator DoCoinExtraBuff(int value, float duration = -1, bool showText = false)
    {
        // Adds to the coin amount for the duration. The start text shows the floored total, so
        // base 1 plus 2 passes 3 to MultiplerText.
        BuffManager.coinExtraBuff += value;

        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize(StringHelper.MultiplerText(Mathf.FloorToInt(BuffManager.coinExtraBuff))) + "\n" +
                StringHelper.Localize("coins time!"));
        }


        yield return new WaitForSeconds(duration);

        // The end text is shown before the amount is removed, so it names the total that is ending
        // rather than the one left afterwards.
        if (showText)
        {
            MainCharacter.bc.DoText(StringHelper.Localize("{0} coins ended.", new string[] { StringHelper.Localize(StringHelper.MultiplerText(Mathf.FloorToInt(BuffManager.coinExtraBuff))) }));
        }

        BuffManager.coinExtraBuff -= value;
    }

    // === Wrapper ====

    public void DoGravityBuffCoroutine(float value, float duration = -1, int heightShift = 0, bool isFixOriValue = false)
    {
        // Lets callers without a MonoBehaviour start the static coroutines on this component's
        // GameObject. The coroutines end if that object is destroyed or deactivated.
        StartCoroutine(DoGravityBuff(value, duration, heightShift, isFixOriValue));
    }

    public void DoSpeedBuffMultipleCoroutine(float value, float duration = -1, bool showText = false)
    {
        StartCoroutine(DoSpeedBuffMultiple(value, duration, showText));
    }

    public void DoSpeedBuffAdditionCoroutine(float value, float duration = -1, bool showText = false)
    {
        StartCoroutine(DoSpeedBuffAddition(value, duration, showText));
    }

    public void DoCoinExtraBuffCoroutine(int value, float duration = -1, bool showText = false)
    {
        StartCoroutine(DoCoinExtraBuff(value, duration, showText));
    }

    public static void SetSpeedBuffAddOn_Sugar(float value, bool showText = false)
    {
        // Replaces the value rather than adding to it. The text appears only for a positive value.
        BuffManager.speedBuffAddOn_Sugar = value;
        if (showText && value > 0)
            MainCharacter.bc.DoText(StringHelper.Localize("Speed Up!"));
    }

    // === Passive Skill (Jump Height, Jump Count, Speed, Shark Save Chance) ===
    /// <summary>
    /// JumpHeight - Looking for buffManager's jumpHeightBuff which not declared.<br/>
    /// JumpCount - int<br/>
    /// Speed /Shark Save Chance - float<br/>
    /// </summary>
    public static void PassiveSkillBuffsCacher(double value, PassiveSkillBuffType buffType)
    {
        // After ApplyPassiveSkillBuffs has run, further amounts are ignored until Reset.
        if (hasAppliedPassiveSkillBuff)
        {
            return;
        }


        switch (buffType)
        {
            case PassiveSkillBuffType.Speed:
                // The cache never drops below 0.05 here: starting at 0, adding -0.1 gives 0.05.
                speedBuffCacher = Mathf.Clamp(speedBuffCacher + (float)value, 0.05f, float.MaxValue);
                if (SkillManager.instance.debugMode)
                    Debug.Log("BuffManager:PassiveSkillBuffsCacher - speedBuffCacher: " + speedBuffCacher);
                break;
            case PassiveSkillBuffType.JumpCount:
                // The count cannot go below zero. The int cast truncates, so a value of 1.9 adds
                // 1.
                jumpCountBuffCacher = Mathf.Clamp(jumpCountBuffCacher + (int)value, 0, int.MaxValue);
                if (SkillManager.instance.debugMode)
                    Debug.Log("BuffManager:PassiveSkillBuffsCacher - jumpCountBuffCacher: " + jumpCountBuffCacher);
                break;
            case PassiveSkillBuffType.SharkSaveChance:
                // The cached chance stays within 0 to 1.
                sharkSaveChanceBuffCacher = Mathf.Clamp(sharkSaveChanceBuffCacher + (float)value, 0f, 1f);
                if (SkillManager.instance.debugMode)
                    Debug.Log("BuffManager:PassiveSkillBuffsCacher - sharkSaveChanceBuffCacher: " + sharkSaveChanceBuffCacher);
                break;
            // JumpHeight is not cached; it lands here and has no effect.
            default:
                break;
        }
    }

    public static void ApplyPassiveSkillBuffs()
    {
        // Adds the caches onto the current values, so InitializeBuff must set its base values
        // first. The caches are then zeroed so that they cannot be added twice.
        speedBuff += speedBuffCacher;
        jumpCountBuff += jumpCountBuffCacher;
        sharkSaveChance = Mathf.Clamp(sharkSaveChance + sharkSaveChanceBuffCacher, 0f, 1f);


        speedBuffCacher = 0f;
        sharkSaveChanceBuffCacher = 0f;
        jumpCountBuffCacher = 0;

        hasAppliedPassiveSkillBuff = true;

        if (SkillManager.instance.debugMode)
            Debug.Log(string.Format("BuffManager:ApplyPassiveSkillBuffs >> speedBuff: {0}, jumpCountBuff: {1}, sharkSaveChance: {2}", speedBuff, jumpCountBuff, sharkSaveChance));

    }

    public static void ResetBuffMod()
    {
        // Restores only the character's base values, dropping any pet, timed and passive
        // additions.
        jumpCountBuff = CharacterManager.activeCharacterJumpCounterBuff;
        sharkSaveChance = CharacterManager.activeCharacterSharkSaveBuff;
    }

    public static void ResetSpeedBuff()
    {
        speedBuff = 1f;
    }
    // === Curse (Silence, Cant Jump, Slow) ===
    public void ApplyCurse(CurseType curseType, float duration)
    {
        // Any curse type other than Slow or Silence starts JumpCurse. Each case first stops the
        // running coroutine of that name, so a repeated curse restarts its timer instead of an
        // older run clearing the flag early. The string form of StartCoroutine is what lets
        // StopCoroutine find the coroutine by name.
        switch (curseType)
        {
            default:
                StopCoroutine("JumpCurse");
                StartCoroutine("JumpCurse", duration);
                break;
            case CurseType.Slow:
                StopCoroutine("SlowCurse");
                StartCoroutine("SlowCurse", duration);
                break;
            case CurseType.Silence:
                StopCoroutine("SilenceCurse");
                StartCoroutine("SilenceCurse", duration);
                break;
        }

        // The UI is told the type and the full duration of the curse just started.
        UICurse.instance.UpdateCurse(curseType, duration);
    }

    public IEnumerator JumpCurse(float dur)
    {
        isCantJump = true;
        yield return new WaitForSeconds(dur);
        isCantJump = false;
    }
    public IEnumerator SlowCurse(float dur)
    {
        isSlow = true;
        yield return new WaitForSeconds(dur);
        isSlow = false;
    }

    public IEnumerator SilenceCurse(float dur)
    {
        isSilence = true;
        // Skill icons are dimmed for the length of the curse and restored when it ends.
        SkillManager.ToggleAllIconColor(false);
        yield return new WaitForSeconds(dur);
        isSilence = false;
        SkillManager.ToggleAllIconColor(true);
    }

    public void RemoveAllCurse()
    {
        // A stopped coroutine never reaches its own reset line, so the flags and icon colors are
        // cleared by hand below. isSuperSlow, which no curse here sets, is cleared as well.
        StopCoroutine("JumpCurse");
        StopCoroutine("SlowCurse");
        StopCoroutine("SilenceCurse");

        isCantJump = false;
        isSlow = false;
        isSilence = false;
        isSuperSlow = false;
        SkillManager.ToggleAllIconColor(true);
    }

    // === Work By ChangeWorld ===
    public static void Reset()
    {
        // Run on world change. Clearing the applied flag lets the passive amounts be cached and
        // applied again for the next world.
        coinExtraBuff = 1f;

        ResetSpeedBuff();
        ResetBuffMod();
        hasAppliedPassiveSkillBuff = false;

        if (SkillManager.instance.debugMode)
            Debug.Log(string.Format("BuffManager:Reset() >> jumpCountBuff: {0}, sharkSaveChance: {1}.", jumpCountBuff, sharkSaveChance));
    }
}
