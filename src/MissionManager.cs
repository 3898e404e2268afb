/*
 * Runs the stage missions for one play session. StartGame switches the stage, shows the panels and
 * fills a shared static list with one MissionHandler component per mission of the current stage.
 * It then shows the status panel and the SharkHolder object. Game events arrive through the static
 * DoMission overloads, which pass each event to the matching incomplete handlers and then to the
 * daily missions. The description and completion properties read the same list. ResetAll destroys
 * the handlers and empties the list so the next SetMission can fill it again, and ReplaceIcon
 * builds unlock-panel previews that DestroyIcon releases.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. StartGame and GetAllMissionDescriptionsOnStage go through it, so Awake must
	/// have run before they are called.
	/// </summary>
	public static MissionManager instance;
	public GameObject  sharkGO;
	public List<Mission> missions = new List<Mission>();
	protected float delayTime;
	/// <summary>
	/// Holds the preview built by ReplaceIcon, so that the next ReplaceIcon or DestroyIcon can
	/// release it before a new one is made.
	/// </summary>
	protected GameObject iconObj;
	protected bool shownUnlockedAnim = false;
	public bool debugMode;
	protected float lastMissionSkillTime = -60f;
	
	public void Awake()
	{
		instance = this;
		sharkGO = GameObject.Find("SharkHolder");
	}

	#region - Mission Handler & Status -
	/// <summary>
	/// Static, so it outlives any one MissionManager. It is kept in the same order as the stage's
	/// missionList, and handler i gets id i.
	/// </summary>
	public static List<MissionHandler> missionHandlerList = new List<MissionHandler>();
	public bool missionUnlocked
	{
		get { return missions.Count > 0; }
	}

	/// <summary>
	/// Joins each handler's completedBrief with newlines, in list order. With no handlers the
	/// result is an empty string.
	/// </summary>
	public string completedBriefOfAllMissions
	{
		get
		{
			string desc = string.Empty;
			int c = missionHandlerCount;
			string[] descs = new string[c];
			for (int i = 0; i < c; i++)
				descs[i] = missionHandlerList[i].completedBrief;

			desc = string.Join("\n", descs);
			return desc;
		}
	}

	public string missionDescription
	{
		get
		{
			string desc = string.Empty;
			int c = missionHandlerCount;
			if (c == 0)
				return string.Empty;
			string[] descs = new string[c];
			for (int i = 0; i < c; ++i)
				descs[i] = missionHandlerList[i].description;

			desc = string.Join("\n", descs);
			return desc;
		}
	}

	public static bool hasMissionHandler
	{
		get { return missionHandlerList.Count != 0; }
	}

	public static int missionHandlerCount
	{
		get { return missionHandlerList.Count; }
	}

	/// <summary>
	/// True unless some handler is incomplete, so an empty list also counts as all completed. For
	/// example, handlers with completed [true, false] give false.
	/// </summary>
	public static bool hasAllCompleted
	{
		get
		{
			int c = missionHandlerCount;
			bool states = true;
			for (int i = 0; i < c; i++)
				states = missionHandlerList[i].completed ? states : false;

			return states;
		}
	}

	public void UpdateMissionStateInStage()
	{
		if (hasAllCompleted)
			StageManager.currentStage.SetAllMissionCompleted();
	}

	/// <summary>
	/// The order matters: the stage is switched before SetMission reads StageManager.currentStage.
	/// </summary>
	public static void StartGame()
	{
		instance.shownUnlockedAnim = false;
		
		if (StageManager.instance != null)
			StageManager.instance.SwitchStage();
		
		instance.ShowPanels();
		instance.SetMission();
		
		instance.ShowStatusPanel();
		
		instance.sharkGO.SetActive(true);
	}

	/// <summary>
	/// Does nothing while handlers from an earlier run remain, so ResetAll must run first for a new
	/// stage's missions to load. Endless mode or a missing current stage also leave the list empty.
	/// </summary>
	public void SetMission()
	{
		int c = missionHandlerCount;
		if (c != 0)
			return;

		Stage stage = StageManager.currentStage;
		
		if (GameManager.isEndlessMode || stage == null)
			return;
		
		int m = stage.missionList.Count;
		for (int i = 0; i < m; i++) {
			// Each mission picks its own handler class through handlerType. Indexing by i works
			// because the list was empty when the loop began.
			missionHandlerList.Add(gameObject.AddComponent(stage.missionList[i].handlerType) as MissionHandler);
			missionHandlerList[i].SetId(i);
			// Use prefab mission in stage to set to handler
			missionHandlerList[i].mission = stage.missionList[i];
			missionHandlerList[i].mission.completed = false;
		}
	}

	/// <summary>
	/// Destroys every handler component and clears the static list so that SetMission rebuilds it.
	/// Daily missions are reset even when no handler existed.
	/// </summary>
	public void ResetAll()
	{
		if (hasMissionHandler) {
			int m = missionHandlerCount;
			
			for (int i = 0; i < m; i++) {
				Destroy(missionHandlerList[i]);
			}
			missionHandlerList.Clear();
		}

		DailyMissionManager.ResetDailyMission();
	}
	#endregion

	public void HideMission()
	{
		TimeManager.GamePauseToggle(false);
	}

	public void HideTopRight()
	{
		// Slides the holder 500 units to the right over half a second. ShowTopRight snaps it back
		// to (-90, 70, 0) with no animation.
		FxAnimation.AnimateTo(UIGamePlay.topRightHolderGO, Vector3.right * 500f, 0.5f, iTween.EaseType.linear, 0, null, string.Empty);
	}

	public void ShowTopRight()
	{
		UIGamePlay.topRightHolderGO.transform.localPosition = new Vector3(-90, 70, 0);
	}

	public void HidePanels()
	{
		ResetMissionIcon();
		HideTopRight();
		HideStatusPanel();
	}

	public void ShowPanels()
	{
		ShowTopRight();
	}

	public void HideStatusPanel()
	{
		FxAnimation.AnimateTo(UIGamePlay.statusGO, Vector3.up * 500f, 1f, iTween.EaseType.linear, 0f, null, string.Empty);
	}

	public void ShowStatusPanel()
	{
		FxAnimation.AnimateTo(UIGamePlay.statusGO, Vector3.zero, 1f, iTween.EaseType.linear, 0f, null, string.Empty);
	}

	#region Stage Mission Icon
	protected void ResetMissionIcon()
	{
		UIMissionController.ResetAllMissionIcon();
	}

	private void SetLayerRecursively(GameObject go, int layer)
	{	
		go.layer = layer;
		foreach(Transform item in go.GetComponentsInChildren<Transform>(true))
		{
			item.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Writes obj plus " Unlocked!" into the panel under tf, after destroying any earlier preview.
	/// unlockType then picks one of three displays: a spawned model (Enemy, Props, some Events), a
	/// sprite in UnlockIconSpriteHolder (World, or Events whose sprite loads), or a reward sprite
	/// (Coin, Capacity, Gem). Any other type changes only the label.
	/// </summary>
	private void ReplaceIcon(Transform tf, string obj, string unlockType, string world)
	{
		Transform parentIcon = tf.Find("unlockIcon_02");
				
		if(iconObj != null) {
			this.DestroyIcon();
		}
		
		UILabel unlockedText = tf.Find("unlockedText").GetComponent<UILabel>();
		unlockedText.text = obj + " Unlocked!";
		
		float iconScale = 8;
		GameObject eventIcon = parentIcon.Find("UnlockIconSpriteHolder").gameObject;

		// Temporary fix for Guidebook json naming wrong.
		unlockType = unlockType.Replace("_", string.Empty);

		switch(unlockType)
		{
			case "Enemy":
				// An unknown monster name falls back to the Chicka monster, so an Enemy unlock
				// still shows a model.
				MonsterStats m = MonsterDatabase.GetMonster(obj);
				if(m != null) {
					iconObj = ObjectsGenerator.GenerateMonster(Vector3.zero, m, true);
				} else {
					m = MonsterDatabase.GetMonster("Chicka"); 
					iconObj = ObjectsGenerator.GenerateMonster(Vector3.zero, m, true);
				}
				parentIcon.Find("UnlockIconSpriteHolder").gameObject.SetActive(false);
				
				break;
			case "Props":
				parentIcon.Find("UnlockIconSpriteHolder").gameObject.SetActive(false);
				iconObj = ObjectsGenerator.GenerateObject(Vector3.zero, world, obj, new Vector3() , new Vector3());
				break;
			case "World":
			case "Events":
				if(unlockType == "Events")
					obj = obj.ToLower().Replace(" ", "_");
				
				Sprite eventSprite = AssetBundleManager.LoadSprite(obj);
				if(eventSprite != null) {
					eventIcon.SetActive(true);
					eventIcon.GetComponent<SpriteRenderer>().sprite = eventSprite;
				} else {
					parentIcon.Find("UnlockIconSpriteHolder").gameObject.SetActive(false);
					if(unlockType == "Events") {
						switch(obj)
						{
							case "chicka_truck":
							case "laser_cow_truck":
								iconObj = ObjectsGenerator.GenerateObject(Vector3.zero, "events", "truck", new Vector3(), new Vector3()); 
								iconScale = 60;
								iconObj.GetComponent<EnemyVehicleAI>().enabled = false;
								break;
							
							case "chicka_helicopter":
							case "rocket_helicopter":
							case "laser_cow_helicopter":
							case "super_helicopter":
								iconObj = ObjectsGenerator.GenerateObject(Vector3.zero, "events", "helicopter", new Vector3(), new Vector3()); 
								iconScale = 40;
								iconObj.GetComponent<EnemyVehicleAI>().enabled = false;
								break;
							case "fighter_plane":
								iconObj = ObjectsGenerator.GenerateObject(Vector3.zero, "events", obj, new Vector3(), new Vector3()); 
								if(iconObj != null && iconObj.GetComponent<EnemyVehicleAI>() != null)
									iconObj.GetComponent<EnemyVehicleAI>().enabled = false;
								iconScale = 40;
								break;
							default:
								iconObj = ObjectsGenerator.GenerateObject(Vector3.zero, "events", obj, new Vector3(), new Vector3()); 
								break;
						}
					}
				}
				break;
			case "Coin":
			case "Capacity":
			case "Gem":
				eventIcon.SetActive(true);
				eventIcon.GetComponent<SpriteRenderer>().sprite = AssetBundleManager.LoadSprite(unlockType);
				// For rewards, obj carries the amount: obj "50" shows "Rewards : x 50", replacing
				// the Unlocked text.
				unlockedText.text = "Rewards : x " + obj;
				break;
		}
		
		// Places the model under the panel on the UI layer and scales it by iconScale (8 by
		// default, 40 or 60 for vehicles). It then stops its physics, self-destruction and
		// particles so it stays as a still icon.
		if(iconObj != null) {
			
			SetLayerRecursively(iconObj, LayerCacher.uiLayer);
			iconObj.transform.parent = parentIcon;
			if(obj == "Bones") {
				iconObj.transform.localPosition = new Vector3(50, -150, 0);
			} else {
				iconObj.transform.localPosition = Vector3.down * 60;
			}
			iconObj.transform.localScale = Vector3.one * iconScale;
			if(iconObj.rigidbody) iconObj.rigidbody.isKinematic = true;
			if(iconObj.GetComponent<SelfDestruct>()) iconObj.GetComponent<SelfDestruct>().enabled = false;
			ParticleSystem[] myParticleSystem = iconObj.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in myParticleSystem)
			{
				ps.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Objects spawned from the generator's "Objects" pool are returned to it, and anything else is
	/// destroyed. Clearing the field makes a second call return at once.
	/// </summary>
	public void DestroyIcon()
	{
		if(iconObj == null) 
		{
			return;
		}
		if(ObjectsGenerator.IsSpawned(iconObj.transform, "Objects"))
		{
			ObjectsGenerator.RemoveSpawned(iconObj.transform, "Objects");
		}
		else
		{
			Destroy(iconObj);
		}
		iconObj = null;
	}
	#endregion

	#region - Mission In Game-
	/// <summary>
	/// Reads a description without touching the handler list by adding a throwaway handler, reading
	/// it and destroying it. Unity removes the component only at the end of the frame.
	/// </summary>
	public string GetMissionDescription(Mission mission)
	{
		MissionHandler mh = gameObject.AddComponent(mission.handlerType) as MissionHandler;
		mh.mission = mission;
		string desc = mh.description;
		Destroy(mh);
		return desc;
	}

	public string GetAllMissionDescriptionsOnStage(Stage s)
	{
		string desc = string.Empty;
		int c = s.missionList.Count;
		if (c == 0)
			return desc;

		string[] descs = new string[c];
		for (int i = 0; i < c; ++i) {
			descs[i] = instance.GetMissionDescription(s.missionList[i]);
		}

		desc = string.Join("\n", descs);
		return desc;
	}

	public static void ResetMissionInGame(MissionResetKeyword key)
	{
		DailyMissionManager.ResetDailyMission(key);
	}

	/// <summary>
	/// Every overload follows the same path: each non-null, incomplete handler with this keyword
	/// gets the event, and then the daily missions get it, even when the list is empty.
	/// </summary>
	public static void DoMission(MissionExcuteKeyword key)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key);
			}
		}

		DailyMissionManager.DoDailyMission(key);
	}

	public static void DoMission(MissionExcuteKeyword key, string name)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key, name);
			}
		}

		DailyMissionManager.DoDailyMission(key, name);
	}

	public static void DoMission(MissionExcuteKeyword key, CollideType cType)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key, cType);
			}
		}

		DailyMissionManager.DoDailyMission(key, cType);
	}

	public static void DoMission(MissionExcuteKeyword key, CollideType cType, string name)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key, cType, name);
			}
		}

		DailyMissionManager.DoDailyMission(key, cType, name);
	}

	public static void DoMission(MissionExcuteKeyword key, int number)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key, number);
			}
		}

		DailyMissionManager.DoDailyMission(key, number);
	}

	//collect card
	public static void DoMission(MissionExcuteKeyword key, CardMissionObject obj, int num = 0, string cardName = null)
	{
		for (int i = 0, c = missionHandlerCount; i < c; i++)
		{
			MissionHandler mh = missionHandlerList[i];
			if (mh != null && mh.myKeyword == key && !mh.completed) {
				mh.DoMission(key, obj, num, cardName);
			}
		}

		DailyMissionManager.DoDailyMission(key, obj, num, cardName);
	}


	#endregion
}
