/*
 * Static helpers that spawn effects, floating text and loot through ObjectsGenerator, and drive
 * iTween move and scale tweens. Most Put* methods are thin overloads that pass an effect name, a
 * position and a scale to one GenerateObject call in the "fx" group. Nearly all of these calls use
 * the "Objects" pool; PutText does not pass a pool name. The explosion helpers play the ground
 * explosion sound before spawning. The combo helper reads the main character's hit counter, so it
 * only spawns on multiples of five. The tween helpers build iTween argument tables in local space
 * with time scale ignored, so the tweens keep running when Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class FxAnimation
{
	/// <summary>
	/// Effect object names, passed as animGOName to the spawning helpers.
	/// </summary>
	public static string SKILL_CRITICAL	= "mSkillCritical";
	public static string NOMAL_CRITICAL_1x = "mSlashSparkCriticalx1";
	public static string NOMAL_CRITICAL_5x = "mSlashSparkCriticalx5";
	public static string COMBO_5x = "mCombo5xAnim";
	public static string EXPLOSIVE_HIT = "mExplosivesHit";
	public static string PROP_EXPLOSION	= "mPropExplosionAnim";
	public static string EXPLOSION1 = "mExplosion1Anim";
	public static string MAGIC_HIT_BLUE = "mMagicHitBlue";
	public static string MAGIC_HIT_WHITE = "mMagicHitWhite";
	public static string MAGIC_HIT_RED = "mMagicHitRed";
	public static string MAGIC_HIT_GREEN = "mMagicHitGreen";
	public static string MAGIC_HIT_BLACK = "mMagicHitBlack";
		
	/// <summary>
	/// Overload for callers that give only a position and a scale; the effect name falls back to
	/// JumpSmoke.
	/// </summary>
	public static GameObject PutDust(Vector3 pos,Vector3 scale)
	{
		return PutDust(pos,"JumpSmoke",scale);
	}
	
	public static GameObject PutDust(Vector3 pos,string animGOName="JumpSmoke",Vector3 scale=default(Vector3))
	{
		return ObjectsGenerator.GenerateObject(pos,"fx",animGOName,scale: scale, poolname : "Objects");
	}

	public static GameObject PutSkillCriticalAnimation(Vector3 pos,Vector3 scale)
	{
		return PutCriticalAnimation(pos,scale,SKILL_CRITICAL);
	}

	/// <summary>
	/// Only a count of exactly 5 picks the 5x spark; any other count, including 0 or 10, gets the
	/// 1x spark.
	/// </summary>
	public static GameObject PutCriticalAnimation(Vector3 pos,Vector3 scale, int criticalCount)
	{
		if (criticalCount==5)
		{
			return PutCriticalAnimation(pos,scale, NOMAL_CRITICAL_5x);
		}
		else
		{
			return PutCriticalAnimation(pos,scale, NOMAL_CRITICAL_1x);
		}
	}

	public static GameObject PutCriticalAnimation(Vector3 pos,Vector3 scale,string animGOName)
	{
		return ObjectsGenerator.GenerateObject(pos,"fx",animGOName,scale: scale, poolname : "Objects");
	}
	
	
	/// <summary>
	/// Spawns only when the hit count is a positive multiple of five. For example, 10 hits spawns
	/// COMBO_5x, while 7 or 0 hits returns null, so callers must handle null. When chick is true, a
	/// feather burst is also spawned with a zero scale, and that object is not returned.
	/// </summary>
	public static GameObject PutComboAnimation_5x(Vector3 pos,Vector3 scale, bool chick = false)
	{
		if (MainCharacter.ss.hits>0 && MainCharacter.ss.hits%5 ==0)
		{
			if (chick)
			{
				PutDust(pos, "mFeatherExplodeCritical", new Vector3());
			}
			return PutComboAnimation(pos,scale,COMBO_5x);
		}
		return null;
	}

	public static GameObject PutComboAnimation(Vector3 pos,Vector3 scale,string animGOName)
	{
		return ObjectsGenerator.GenerateObject(pos,"fx",animGOName,scale: scale, poolname : "Objects");
	}
	
	/// <summary>
	/// Spawns num separate loot objects at the same point, each with isAddForce set; a num of zero
	/// or less spawns nothing.
	/// </summary>
	public static void DoLoots(int num,Vector3 position)
	{
		for(int i=0;i<num;i++)
		{
			ObjectsGenerator.GenerateLoot(position,isAddForce : true);
		}
	}

	public static GameObject PutPropExplosion(Vector3 pos,Vector3 scale=default(Vector3))
	{
		return PutNewExplosion(pos,PROP_EXPLOSION,scale);
	}

	public static GameObject PutExplosiveHit(Vector3 pos,Vector3 scale=default(Vector3))
	{
		return PutNewExplosion(pos,EXPLOSIVE_HIT,scale);
	}

	public static GameObject PutExplosiveMagicHit(Vector3 pos,string name, Vector3 scale=default(Vector3))
	{
		return PutNewExplosion(pos,name,scale);
	}

	
	/// <summary>
	/// The sound plays before the spawn, so every helper routed here (prop, explosive hit, magic
	/// hit) gives the same ground explosion sound whatever the effect name.
	/// </summary>
	public static GameObject PutNewExplosion(Vector3 pos,string animGOName,Vector3 scale=default(Vector3) )
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.GroundExplosion);

		return ObjectsGenerator.GenerateObject(pos,"fx",animGOName,scale: scale, poolname : "Objects");
	}
	
	public static GameObject PutExplosion(Vector3 pos, Vector3 scale)
	{
		return PutExplosion(pos,"ExplosionSmall",scale);
	}
	
	/// <summary>
	/// Same sound and spawn as PutNewExplosion, but the effect name defaults to ExplosionSmall.
	/// </summary>
	public static GameObject PutExplosion(Vector3 pos,string animGOName="ExplosionSmall",Vector3 scale=default(Vector3))
	{
		AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.GroundExplosion);
		
		return ObjectsGenerator.GenerateObject(pos,"fx",animGOName,scale: scale, poolname : "Objects");
	}
	
	/// <summary>
	/// The arrow spawns at tf.localPosition. A SimpleFollow is added only if the spawned object
	/// lacks one, then it is pointed at tf with the given offset.
	/// </summary>
	public static void CreateAttackThisArrow(Transform tf,Vector3 offset)
	{
		GameObject arrowGO = ObjectsGenerator.GenerateObject(tf.localPosition,"fx","AttackArrow", poolname : "Objects");

		SimpleFollow follow = arrowGO.GetComponent<SimpleFollow>();
		if(follow == null)
		{
			follow = arrowGO.AddComponent<SimpleFollow>();
		}

		follow.target = tf;
		follow.offset = offset;
	}
	
	
	/// <summary>
	/// mode picks the prefab: 1 DmgText, 2 PropDmgText, 3 PlayerDmg, 4 TextUpCrit, and any other
	/// value TextUp. The text mesh is looked up among the children and reset to white before the
	/// string is set.
	/// </summary>
	public static GameObject PutText(Vector3 pos,string txt,int mode = 0, Vector3 scale= default(Vector3))
	{
		string goName = "TextUp";
		
		switch (mode)
		{
		case 1:
			goName = "DmgText";
			break;
		case 2:
			goName = "PropDmgText";
			break;
		case 3:
			goName = "PlayerDmg";
			break;
		case 4:
			goName = "TextUpCrit";
			break;
		}
		
		GameObject go = ObjectsGenerator.GenerateObject(pos,"fx",goName,scale: scale);
		go.transform.position = pos;
		
		tk2dTextMesh tkText = go.GetComponentInChildren<tk2dTextMesh>();
		
		tkText.color = Color.white;

		tkText.text = txt;

		return go;
	}
	
	public static GameObject PutBlingFx(Vector3 pos, string lootName = "", Vector3 scale= default(Vector3))
	{
		GameObject go;
		// Only the exact loot name "Coin" gets SparkStar; the empty default and every other name
		// get SparkCircle.
		if(lootName != "Coin")
		{
			go = ObjectsGenerator.GenerateObject(pos, "fx", "SparkCircle", scale: scale, poolname : "Objects");
		}
		else
		{
			go = ObjectsGenerator.GenerateObject(pos, "fx", "SparkStar", scale: scale, poolname : "Objects");
		}
		return go;
	}
	
	public static GameObject PutPointingHand(Vector3 pos, string msg = "", Vector3 scale= default(Vector3))
	{
		GameObject go = ObjectsGenerator.GenerateObject(pos, "fx", "PointingHand", scale: scale, poolname : "Objects");
		// The prefab must have a direct child named "Text" with a tk2dTextMesh, or this line
		// throws.
		go.transform.Find("Text").GetComponent<tk2dTextMesh>().text = msg;
		return go;
	}
	
	public static GameObject PutSignPicture(Vector3 pos, Vector3 scale = default(Vector3))
	{
		GameObject sign = ObjectsGenerator.GenerateObject(pos, "fx", "Sign", scale: scale, poolname : "Objects");
		return sign;
	}
	
	
	/// <summary>
	/// Tweens go to pos in local space, by default over 1 second with easeOutExpo. The completion
	/// target and method are added only when oncomplete is non-empty, so the default empty string
	/// means no callback.
	/// </summary>
	public static void AnimateTo(
		GameObject 				go,
		Vector3 				pos,
		float					time = 1f,
		iTween.EaseType 		ease = iTween.EaseType.easeOutExpo,
		float 					delay = 0.0f, 
		GameObject 				oncompletetarget = null, 
		string 					oncomplete = "")	
	{
		Hashtable args = new Hashtable();
		args.Add("position"			, pos);
		args.Add("time"				, time);
		args.Add("islocal"			, true);
		args.Add("easeType"			, ease);		
		args.Add("ignoretimescale"	, true);
		
		args.Add("delay"			, delay);

		if (oncomplete != string.Empty)
		{
			args.Add("oncompletetarget"	, oncompletetarget);
			args.Add("oncomplete"		, oncomplete);
		}		
	
		iTween.MoveTo(go,args);		
	}
	
	/// <summary>
	/// Same as the move above, but it also tweens the scale alongside the move.
	/// </summary>
	public static void AnimateTo(
		GameObject 				go,
		Vector3 				pos,
		Vector3 				scale,
		float					time = 1f,
		iTween.EaseType 		ease = iTween.EaseType.easeOutExpo,
		float 					delay = 0.0f, 
		GameObject 				oncompletetarget = null, 
		string 					oncomplete = "")	
	{

		// The scale runs as a separate ScaleTo with the same time, ease and delay, started before
		// the move. The completion callback is attached only to the move.
		Hashtable args = new Hashtable();
		args.Add("position"			, pos);
		args.Add("scale"				, scale);

		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("scale"			, scale);
		scaleArgs.Add("time"			, time);
		scaleArgs.Add("easeType"		, ease);
		scaleArgs.Add("ignoretimescale"	, true);
		scaleArgs.Add("delay"			, delay);
		iTween.ScaleTo(go,scaleArgs);
		args.Add("time"				, time);		
		args.Add("islocal"			, true);		
		args.Add("easeType"			, ease);		
		args.Add("ignoretimescale"	, true);
		
		args.Add("delay"			, delay);

		if (oncomplete != string.Empty)
		{
			args.Add("oncompletetarget"	, oncompletetarget);
			args.Add("oncomplete"		, oncomplete);
		}		
	
		iTween.MoveTo(go,args);		
	}
	
	/// <summary>
	/// ScaleFrom snaps go to scaleFrom and tweens back to its current scale; loop can make it
	/// repeat. Unlike AnimateTo, it has no delay parameter.
	/// </summary>
	public static void AnimateScaleFrom(
		GameObject 				go,
		Vector3 				scaleFrom,
		float					time = 1f,
		iTween.EaseType 		ease = iTween.EaseType.easeOutExpo,
		iTween.LoopType			loop = iTween.LoopType.none,
		GameObject 				oncompletetarget = null, 
		string 					oncomplete = "")	
	{
		Hashtable args = new Hashtable();
		args.Add("scale"				, scaleFrom);
		args.Add("time"				, time);
		args.Add("islocal"			, true);
		args.Add("easeType"			, ease);
		args.Add("looptype"			, loop);
		args.Add("ignoretimescale"	, true);
		
		if (oncomplete != string.Empty)
		{
			args.Add("oncompletetarget"	, oncompletetarget);
			args.Add("oncomplete"		, oncomplete);
		}		
		iTween.ScaleFrom(go,args);				
	}

	public static void DoSpeech(string txt,Transform tf)
	{
	}
	
	
}
