/*
 * Keeps one UFO instance, created inactive with no parent in Awake. DoSkill activates it, and
 * after skillDuration resets its UFOAI and hides it again. Reset hides it at once and OnDestroy
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class UFO : Skill
{
    GameObject ufoGO;
    UFOAI ufoAI;

    public override string[] spawnedPrefabs
    {
        get { return new string[] { "UFO" }; }
    }

	private void Awake()
	{
        allowSameSkill = false;
        ufoGO = NGUITools.AddChild(null, AssetBundleManager.LoadSkill("UFO"));
        ufoGO.SetActive(false);
        ufoAI = ufoGO.GetComponent<UFOAI>();
	}

	protected override void DoSkill ()
	{
        ufoGO.SetActive(true);

        StartCoroutine(DoUFO());
	}

    IEnumerator DoUFO()
    {
        yield return new WaitForSeconds(skillDuration);
        ufoAI.Reset();
        ufoGO.SetActive(false);
    }

    protected override void Reset()
    {
        ufoGO.SetActive(false);
        base.Reset();
    }

    void OnDestroy()
    {
        Destroy(ufoGO);
    }
}
