/*
 * Puts the character in a tank for a skill. Awake instantiates the Tank prefab as an inactive
 * child of the main character, turned 90 degrees about Y, scaled by 10, with its SkillDamage and
 * RocketMaker cached. DoSkill nudges the camera, makes the character jump and stay invulnerable
 * and invisible for skillDuration, and activates the tank with a matching CountDownSelfDestruct.
 * The tank is then tweened into place in half a second. Reset hides the tank and OnDestroy
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class Tank : Skill
{
    private GameObject tankGO;

    public override string[] spawnedPrefabs
    {
        get { return new string[] { "Tank", "TankBaseball" }; }
    }

    private void Awake()
	{
        isShock = true;
        isNeedBridge = true;
        allowSameSkill = false;
        disableSkillsOnCasting = new string[]{"Comet"};
        tankGO = NGUITools.AddChild(MainCharacter.go, AssetBundleManager.LoadSkill("Tank"));


        if (tankGO != null)
        {
            tankGO.SetActive(false);

            Transform tankTF = tankGO.transform;
            tankTF.localRotation = Quaternion.Euler(0, 90, 0);
            tankTF.localScale = Vector3.one * 10f;

            generatedSkillDamage = tankGO.GetComponent<SkillDamage>();
            generatedRocketMaker = tankGO.transform.Find("RocketMaker").GetComponent<RocketMaker>();
        }
    }
	
	protected override void DoSkill ()
	{
        base.DoSkill();

        // nudge camera and make the character invulnerable and invisible
        GameCamera.instance.CameraNudge(skillDuration);
        MainCharacter.bc.canJump = true;
        MainCharacter.bc.jumpButtonClicked = true;
        MainCharacter.bc.SetInvulerable(skillDuration);
        MainCharacter.bc.ToggleInvisible(true, skillDuration);
        
        tankGO.SetActive(true);

        CountDownSelfDestruct cdsd = tankGO.GetComponent<CountDownSelfDestruct>();
        // The tank's countdown uses the same skillDuration as the invulnerability and
        // invisibility.
        cdsd.duration = skillDuration;

        Hashtable hash = new Hashtable();
        hash.Add("time", .5f);
        hash.Add("islocal", true);
        hash.Add("easeType", iTween.EaseType.easeOutCubic);
        // Characters 6 and 7 get a Y offset of -14.43 and every other id gets -10. Both are local
        // positions under the player.
        switch(CharacterManager.activeCharacterId)
        {
            case 6:
                hash.Add("position", new Vector3(0, -14.43f, 3.5f)); // child of player
                break;
            case 7:
                hash.Add("position", new Vector3(0, -14.43f, 3.5f)); // child of player
                break;
            default:
                hash.Add("position", new Vector3(0, -10, 3.5f));
                break;
        }
        iTween.MoveTo(tankGO, hash);
	}

    protected override void Reset()
    {
        if (tankGO != null)
            tankGO.SetActive(false);
        base.Reset();
    }

    void OnDestroy()
    {
        Destroy(tankGO);
    }
}
