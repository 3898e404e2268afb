/*
 * Passive summon that keeps a ring of meteors orbiting above the main character and fires one
 * meteor each time the player swipes. All instances share static lists. skillList ranks active
 * meteor skills so that only the one with the most meteors casts and sets maxMeteors. meteorsList
 * holds the orbiting meteors. Update records touch begins and ends, and FixedUpdate turns them
 * into swipes, prunes inactive meteors and adds one meteor every two seconds up to maxMeteors.
 */
using System.Collections.Generic;
using UnityEngine;
using iutil;
public class Meteors : Summon
{
	public static int maxMeteors = 0;

	private static List<Transform> meteorsList = new List<Transform>();

	private float TOUCH_SLIDE_DIST = 100f;
	private float METEOR_UP_SHIFT = 8f;
	private Vector3 startPos;

	private bool isTouchStarted;
	private bool isTouchEnd;

	private float METEOR_FILL_INTERVAL = 2f;
	protected float fillTimer;
	/// <summary>
	/// Each read of this property counts the timer down by the frame delta. Once the timer reaches
	/// zero, it restarts at METEOR_FILL_INTERVAL and returns true.
	/// </summary>
	private bool isTimeToFill {
		get {
			fillTimer -= Time.deltaTime;
			if (fillTimer <= 0) {
				RefillTimer();
				return true;
			}
			return false;
		}
	}

	protected override string prefabName {
		get {
			return "MeteorShield";
		}
	}

	protected int numMeteors = 2;

	private static List<Meteors> skillList = new List<Meteors>();

	protected virtual void Awake()
	{
		allowSameSkill = false;
		putDust = false;
		spawnPosOffset = Vector3.up * 5f;
		doUpdateSkillDamage = true;
	}

	protected override void StartPassiveSkill()
	{
		isTouchStarted = false;
		isTouchEnd = false;
		RefillTimer();

		if (!skillList.Contains(this)) {
			skillList.Add(this);
		}
		ToggleBestSkill();
	}

	protected override void Update()
	{
		base.Update();

		if (isCasting && meteorsList.Count > 0) {
			if (Input.touchCount > 0) {
				foreach (Touch t in Input.touches) {
					if (t.phase == TouchPhase.Began) {
						isTouchStarted = true;
					}
					if (t.phase == TouchPhase.Ended) {
						isTouchEnd = true;
					} else {
						isTouchEnd = false; // because contact will not last > 1 frame, so it is safe to set forever
					}
				}
			}
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if (isCasting) {
			if (isTouchStarted) {
				if (meteorsList.Count > 0) {
					startPos = Input.mousePosition;
				}
				isTouchStarted = false;
			}

			// A swipe counts only if the pointer moved at least TOUCH_SLIDE_DIST pixels from where
			// the touch began. For example, a drag of (60, 80) has length 100 and fires along
			// (0.6, 0.8).
			if (isTouchEnd && meteorsList.Count > 0) {
				Vector3 v3 = Input.mousePosition - startPos;
				if (v3.magnitude >= TOUCH_SLIDE_DIST) {
					DoProjectile(v3.normalized);
				}
				isTouchEnd = false;
			}

			if (meteorsList.Count > 0) {
				List<int> removeIdx = new List<int>();
				for (int i = 0, len = meteorsList.Count; i < len; i++) {
					if (!meteorsList[i].gameObject.activeSelf) {
						removeIdx.Add(i);
					}
				}
				// Indices are removed from highest to lowest, so earlier removals do not shift the
				// ones still to come.
				removeIdx.Reverse();
				foreach (int idx in removeIdx) {
					if (idx >= meteorsList.Count) {
						continue;
					}
					meteorsList.RemoveAt(idx);
					RepositionMeteors();
				}
			}

			// Because of short-circuiting, the fill timer only runs while the ring holds fewer
			// than maxMeteors.
			if (meteorsList.Count < maxMeteors && isTimeToFill) {
				CreateMeteors();
			}
		}
	}

	/// <summary>
	/// DoSkill spawns a summon into summonTrans. The summon is parented to the character, lifted
	/// METEOR_UP_SHIFT above it and given the current damage before it joins the ring.
	/// </summary>
	private void CreateMeteors()
	{
		DoSkill();
		if (summonTrans) {
			summonTrans.parent = MainCharacter.tf;
			summonTrans.localPosition = Vector3.up * METEOR_UP_SHIFT;
			meteorsList.Add(summonTrans);
			UpdateSkillDamage(summonTrans, damage);

			RepositionMeteors();
		}
	}

	public void RepositionMeteors()
	{
		if (meteorsList.Count == 1) {
			summonTrans.localPosition = Vector3.up * METEOR_UP_SHIFT;
		} else {
			if (meteorsList.Count > 1) {
				// Meteors are spread evenly along the orbit animation by phase: with 4 meteors, d
				// is 0.25 and they get normalized times 0.25, 0.5, 0.75 and 1.0.
				float d = 1f / meteorsList.Count;
				float nt = d;
				foreach (Transform t in meteorsList) {
					Animation anim = t.Find("Sprite").animation;
					if (anim == null) {
						continue;
					}
					AnimationState animState = anim["MeteorPActive"];
					animState.enabled = true;
					animState.normalizedTime = nt;
					nt += d;
				}
			}
		}
	}

	private void DoProjectile(Vector3 dir)
	{
		ToggleShockEmotionForAllMonsters();
		// Only the first active meteor is launched. It is detached from the character so it flies
		// on its own, and the loop stops after that one.
		for (int i = 0; i < meteorsList.Count; i++) {
			GameObject g = meteorsList[i].gameObject;
			if (g.activeSelf) {
				g.GetComponent<MeteorAI>().DoProjectile(dir);
				meteorsList[i].parent = null;
				meteorsList.RemoveAt(i);
				RepositionMeteors();
				break;
			}
		}
	}

	private void RefillTimer()
	{
		fillTimer = METEOR_FILL_INTERVAL;
	}
	
	protected void ToggleBestSkill() {
		if (skillList.Count == 0) {
			maxMeteors = 0;
			return;
		}

		// Null entries sort first, then entries sort by numMeteors ascending. The reverse that
		// follows puts the largest meteor count first and nulls last.
		skillList.Sort((Meteors a, Meteors b) => {
			if (a == null && b == null) {
				return 0;
			}
			if (a == null) {
				return -1;
			}
			if (b == null) {
				return 1;
			}	

			return a.numMeteors.CompareTo(b.numMeteors);
		});

		skillList.Reverse();

		// The first non-null entry becomes the only caster and sets maxMeteors, and every later
		// entry is switched off.
		for (int i = 0; i < skillList.Count; i++) {
			if (skillList[i] != null) {
				skillList[i].isCasting = true;
				maxMeteors = skillList[i].numMeteors;

				for (int j = i + 1; j < skillList.Count; j++) {
					if (skillList[j] != null) {
						skillList[j].isCasting = false;
					}
				}
				break;
			}
		}
	}

	protected override void Reset()
	{
		if (isCasting) {
			// Inactive meteors are dropped first. Then each DoProjectile call fires one remaining
			// meteor in a random direction with x of -1 or 0 and y in 0..1, until the ring is
			// empty.
			meteorsList.RemoveAll(m => !m.gameObject.activeSelf);
			while (meteorsList.Count > 0) {
				DoProjectile(new Vector3((float)Random.Range(-1, 1), Random.value, 0).normalized);
			}
		}
		isCasting = false;

		// Removing this instance and re-ranking hands casting to the best remaining meteor skill,
		// or sets maxMeteors to 0 if none remain.
		skillList.Remove(this);
		ToggleBestSkill();

		base.Reset();
	}
}

/// <summary>
/// Keeps the default of two meteors. The x4 and x6 variants raise numMeteors after base Awake,
/// before StartPassiveSkill ranks them.
/// </summary>
public class Meteorsx2 : Meteors
{
}

public class Meteorsx4 : Meteors
{
	protected override void Awake()
	{
		base.Awake();
		numMeteors = 4;
	}
}

public class Meteorsx6 : Meteors
{
	protected override void Awake()
	{
		base.Awake();
		numMeteors = 6;
	}
}
