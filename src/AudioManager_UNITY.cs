/*
 * Plays game and menu audio through one cache. Requests by enum value or by name are mapped to
 * clip names, and each ends in a Play overload that keeps one child GameObject with an AudioSource
 * per clip name in audioGoDict and reuses it later. Sources created as loops are also listed in
 * loopPlayingSourceList, which the music methods fade before starting another track. The music and
 * sound flags persist in PlayerPrefs and are loaded in Awake. While sound is off, Play returns
 * null unless forcePlay is set, as the music methods do. Pause and resume act on cached sources
 * keyed "gameplay_", and footsteps are handled on their own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager_UNITY : MonoBehaviour 
{
	/// <summary>
	/// Menu and title screen sounds. PlayUISound maps each value to a clip name, and StopUISound
	/// handles only some of them.
	/// </summary>
	public enum UISoundEffect
	{
		Eyesquish,
		Mechabird,
		Rocket,

		MenuClick1,
		MenuClick2,
		MenuClick3,
		MenuFalling,
		MenuHeighScore,
		MenuRising,
		MenuSafeUnlock,
		MenuSmack,

		TitleBuilding,
		TitleSmash,

	}

	/// <summary>
	/// In-game effects handled by PlayGamingSoundEffect. NONE has no clip and only passes through
	/// the 0.1 s throttle before reaching the default case.
	/// </summary>
	public enum GamingSoundEffect
	{
		NONE,

		Particles,
		Coins,
		Cow,
		BaseballHit,
		ChickenDie,
		ChickenHelment,
		BoyLanding,
		BoyFlying,
		HeartBeat,
		SharkCrunch,
		GroundExplosion,
		Weaponconnect,
		WeaponSwing,
		BigGun,
		Error,
		TankEngine,
		TankGun,
		TankLand,
		LuluSpawn,
		LuluWalk,
		LuluEat,
		PetVanish,

		BoySteps,
		Laser,
		MultiLaser,
		Droids,
		HammerTime,

		ReviveBottleSuck,
		ReviveGetup,
		CowHeliexplode,
		CowHeliHover,
		CowHelilaser,
		LaserPandaAppear,
		LaserPandaSmash,
		LaserPandaStomp,
		LaserPandaLaserBottom,
		LaserPandaLaserTop,
		LaserPandaLaserLoop,
		PropBounce,
	}

	/// <summary>
	/// Assigned in Awake, so with several managers the last one to wake wins, and it is null before
	/// any has woken.
	/// </summary>
	public static AudioManager_UNITY instance;

	private int debugCount;
	private float lastHitTime;
	private float lastCoinTime;
	
	/// <summary>
	/// Keyed by clip.name, not by the name passed to LoadAudioClip, so a cached source is found
	/// again only when the two match. Entries are removed only by DestroyLoopingAudio.
	/// </summary>
	Dictionary<string, GameObject> audioGoDict = new Dictionary<string, GameObject>();

	
	/// <summary>
	/// Filled by Play when it creates a new source with isLoop, and by GamePlayBMG. The fades and
	/// StopAllLoopMusic walk this list, but stopping a source does not remove it.
	/// </summary>
	public List<AudioSource> loopPlayingSourceList = new List<AudioSource>();
	/// <summary>
	/// Sources paused by PauseAllGameEffectAudio and replayed by ResumeAllGameEffectAudio. The list
	/// is cleared only at the next pause.
	/// </summary>
	public List<AudioSource> pausedSourceList = new List<AudioSource>();
	/// <summary>
	/// Set before the footsteps are stopped on pause, so resume can tell whether they were running.
	/// </summary>
	private bool stepsWerePlaying;
	/// <summary>
	/// Holds only the most recently registered loop object, and DestroyLoopingAudio acts on this
	/// one alone.
	/// </summary>
	public GameObject currLoopPlayingGO;
	
	Transform myTransform;

	/// <summary>
	/// Both default to true. Awake replaces them with the saved PlayerPrefs values, where a missing
	/// key counts as enabled.
	/// </summary>
	private bool _isMusicEnabled = true;
	private bool _isSoundEnabled = true;

	public bool isMusicEnabled
	{
		get
		{
			return _isMusicEnabled;
		}
		// Saves the flag. Turning music on starts menu music at once with no fade. Turning it off
		// fades every listed loop source within a frame, including looping effects such as the
		// heartbeat.
		set
		{
			_isMusicEnabled = value;
			PlayerPrefs.SetInt("MusicEnabled", _isMusicEnabled ? 1 : 0);
			if(value)
			{
				MainMenuBMG(0);
			}
			else
			{
				StopAllLoopMusic();
			}
		}
	}

	public bool isSoundEnabled
	{
		get
		{
			return _isSoundEnabled;
		}
		// Only saves the flag. Sounds already playing keep playing, and later Play calls without
		// forcePlay return null.
		set
		{
			_isSoundEnabled = value;
			PlayerPrefs.SetInt("SoundEnabled", _isSoundEnabled ? 1 : 0);
		}
	}
	
	/// <summary>
	/// Writes the backing fields, not the properties, so loading the settings neither rewrites
	/// PlayerPrefs nor starts or stops music.
	/// </summary>
	void Awake()
	{
		instance = this;
		myTransform = transform;
		_isMusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
		_isSoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
	}

	/// <summary>
	/// When a source is cached under clipName, playing or not, its clip is returned. Otherwise, or
	/// if that object has no AudioSource, the clip is loaded through AssetBundleManager with the
	/// given lookup order.
	/// </summary>
	public AudioClip LoadAudioClip(string clipName, bool tryResourceFirst = true)
	{
		AudioSource existingSource;
		if(CheckAudioExist(clipName, out existingSource) != -1)
		{
			if(existingSource != null) return existingSource.clip;
			else return AssetBundleManager.LoadAudio(clipName, tryResourceFirst);
		}
		else return AssetBundleManager.LoadAudio(clipName, tryResourceFirst);
	}

	/// <summary>
	/// Defaults tryResourceFirst to false, unlike LoadAudioClip, and plays at volume 1 with the
	/// other defaults.
	/// </summary>
	public AudioSource Play(string clipName, bool tryResourceFirst = false)
	{
		AudioClip clip = LoadAudioClip(clipName, tryResourceFirst);
		return Play(clip, 1);
	}
	
	/// <summary>
	/// isLoop only matters when this call creates the source.
	/// </summary>
	public AudioSource Play(AudioClip clip, bool isLoop)
	{
		return Play(clip, 1, 1, isLoop);
	}

	

	/// <summary>
	/// Returns null for a null clip, or when sound is off without forcePlay. An existing source
	/// takes the new volume and then behaves in one of three ways. If it is looping, it keeps
	/// playing as is. If it is playing once, a PlayOneShot is layered on it with its old pitch.
	/// Otherwise it restarts with the new pitch. Its loop flag is never changed here, so isLoop
	/// only counts when the source is first made.
	/// </summary>
	public AudioSource Play(AudioClip clip, float volume = 1, float pitch = 1, bool isLoop = false, bool forcePlay = false)
	{
		if (!clip) {
			return null;
		}
		if(forcePlay == false && isSoundEnabled == false) {
			return null;
		}
		GameObject clipGo;
		if (audioGoDict.ContainsKey(clip.name)) {
			clipGo = audioGoDict[clip.name];
			AudioSource clipSource = clipGo.GetComponent<AudioSource>();
			clipSource.volume = volume;
			if (clipSource.isPlaying && clipSource.loop) {
				return clipSource;
			}
			else if(clipSource.isPlaying && !clipSource.loop)
			{
				clipSource.PlayOneShot(clip, volume);
				return clipSource;
			}
			else
			{
				clipSource.pitch = pitch;
				clipSource.Play();
				return clipSource;
			}
			
		}
		else {
			// The first request for a clip name creates the object that every later request for
			// that name reuses. It is placed as a child of this object, at its position.
			clipGo = new GameObject("Audio: " + clip.name);
			audioGoDict.Add(clip.name, clipGo);
			clipGo.transform.position = myTransform.position;
			clipGo.transform.parent = myTransform;
			AudioSource source = clipGo.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.pitch = pitch;
			source.Play();
			
			// Only new looping sources are registered and kept across scene loads, and
			// currLoopPlayingGO then points at this one.
			if (isLoop && !loopPlayingSourceList.Contains(source)) {
				DontDestroyOnLoad(clipGo);
				source.loop = isLoop;
				
				currLoopPlayingGO = clipGo;
				loopPlayingSourceList.Add(source);
			}

			return source;
		}
	}
	
	/// <summary>
	/// Removing the dictionary entry makes the next Play of that clip build a fresh object. Other
	/// listed loop sources stay listed and keep playing.
	/// </summary>
	public void DestroyLoopingAudio()
	{		
		if (currLoopPlayingGO) {
			AudioSource loopSource = currLoopPlayingGO.GetComponent<AudioSource>();
			if (loopSource && loopSource.clip) audioGoDict.Remove(loopSource.clip.name);
			loopPlayingSourceList.Remove(loopSource);
			pausedSourceList.Remove(loopSource);
			Destroy(currLoopPlayingGO);
		}
		else {
			Debug.LogWarning("No playing audio.");
		}
	}

	/// <summary>
	/// Both overloads do the same thing. A zero or negative time becomes 0.0001 s to avoid dividing
	/// by zero, which drains the volume in one frame. Sources that are null or not playing are
	/// skipped.
	/// </summary>
	public void FadeOut(ref AudioSource source, float inTime)
	{
		if(source != null && source.isPlaying)
		{
			inTime = inTime <= 0 ? 0.0001f : inTime;
			StartCoroutine(DoFadeOut(source, inTime));
		}
	}

	public void FadeOut(AudioSource source, float inTime)
	{
		if(source != null && source.isPlaying)
		{
			inTime = inTime <= 0 ? 0.0001f : inTime;
			StartCoroutine(DoFadeOut(source, inTime));
		}
	}
	
	/// <summary>
	/// Lowers the volume by deltaTime/inTime each frame. With inTime 2 at 60 fps, it drops about
	/// 0.0083 a frame and reaches zero in about 2 s. Stop is called once the volume falls under
	/// 0.005. The volume is not restored here; the next Play call on the source sets it again.
	/// </summary>
	IEnumerator DoFadeOut(AudioSource source, float inTime)
	{
		while(source.volume > 0)
		{
			source.volume -= Time.deltaTime / inTime;
			yield return new WaitForEndOfFrame();
			if(source.volume < 0.005f)
			{
				source.Stop();
			}
		}
	}
	
	/// <summary>
	/// Unlike the music methods, this checks the sound flag. It plays music_dying once, not forced
	/// and not looped, while the loops fade.
	/// </summary>
	public void DyingAudio(float fadeoutTime)
	{
		if(isSoundEnabled == false) return;

		if(loopPlayingSourceList.Count != 0)
		{
			foreach(AudioSource source in loopPlayingSourceList)
			{
				FadeOut(source, fadeoutTime);
			}
		}
		AudioClip clip = LoadAudioClip("music_dying");
		Play(clip);
	}
	
	/// <summary>
	/// Fades every listed loop except the menu track, then plays music_menu forced and looped at
	/// 0.3. If the menu track is already looping, Play just returns it with its volume reset, so
	/// calling this again does not restart it.
	/// </summary>
	public void MainMenuBMG(float fadeoutTime = 0)
	{
		if(isMusicEnabled == false) return;

		if(loopPlayingSourceList.Count != 0)
		{
			foreach(AudioSource source in loopPlayingSourceList)
			{
				if(source != null && source.clip != null && source.clip.name == "music_menu") continue;
				FadeOut(source, fadeoutTime);
			}
		}
		AudioClip clip = LoadAudioClip("music_menu");
		Play(clip, 0.3f, 1f, true, true);
	}

	/// <summary>
	/// A playing gameplay track is stopped at once rather than faded, so the Play below restarts it
	/// from the beginning; other loops fade.
	/// </summary>
	public void GamePlayBMG(float fadeoutTime = 0)
	{
		if(isMusicEnabled == false) return;

		if(loopPlayingSourceList.Count != 0)
		{
			foreach(AudioSource source in loopPlayingSourceList)
			{
				if(source != null && source.clip != null && source.clip.name == "music_gameplay")
				{
					source.Stop();
					continue;
				}
				FadeOut(source, fadeoutTime);
			}
		}

		AudioClip clip = LoadAudioClip("music_gameplay");
		// Forced past the sound flag, and set to priority 0, which is Unity's highest, so other
		// sources are dropped before it when voices run out.
		AudioSource source1 = Play(clip, 0.75f, 1f, false, true);
		if(source1) source1.priority = 0;

		// Because isLoop was false, Play did not register the source. It is added to the list here
		// on every call, and the Loop component gets the fixed skip and insert lengths.
		if(audioGoDict.ContainsKey(clip.name))
		{
			Loop loop = audioGoDict[clip.name].GetComponent<Loop>();
			if(!loop) loop = audioGoDict[clip.name].AddComponent<Loop>();

			if(loop) 
			{
				loop.skipTimeLength = 3.84f;
				loop.insertTimeLength = 136.32f;
			}
			
			currLoopPlayingGO = audioGoDict[clip.name];
			loopPlayingSourceList.Add(audioGoDict[clip.name].audio);
		}
	}

// Audio Play
	
	public void PlayBoyStepsAudio()
	{
		// Starts the steps only when neither footstep clip nor the landing clip is playing. A clip
		// that is not cached counts as not playing.
		if(CheckAudioExist("gameplay_footstep1") != 1 && CheckAudioExist("gameplay_footstep2") != 1 && CheckAudioExist("gameplay_babyfall") != 1)
		{
			PlayGamingSoundEffect(GamingSoundEffect.BoySteps);
		}
	}
	
	public void StopBoyStepsAudio()
	{
		// Stops when either step clip is playing.
		if(CheckAudioExist("gameplay_footstep1") == 1 || CheckAudioExist("gameplay_footstep2") == 1)
		{
			StopGamingSoundEffect(GamingSoundEffect.BoySteps);
		}
	}

	/// <summary>
	/// Footstep2 follows 0.4 s after footstep1 and is played without looping, so it sounds once per
	/// start while footstep1 loops.
	/// </summary>
	IEnumerator PlayBoyFootstep2()
	{
		yield return new WaitForSeconds(0.4f);
		AudioClip footStep2 = LoadAudioClip("gameplay_footstep2");
		Play(footStep2);
	}

	/// <summary>
	/// Started by the Laser effect 0.6 s after the initiate clip. The loop clip plays looped at 0.6
	/// volume.
	/// </summary>
	IEnumerator PlayLaserLoop(float delay)
	{
		yield return new WaitForSeconds(delay);
		AudioClip laserLoopClip = LoadAudioClip("gameplay_laserloop");
		Play(laserLoopClip, 0.6f, 1, true);
	}

	/// <summary>
	/// Started by CowHelilaser 1.1 s after its initiate clip, and played once, not forced.
	/// </summary>
	IEnumerator PlayCowHeliLaser(float delay)
	{
		yield return new WaitForSeconds(delay);
		AudioClip audioClip = LoadAudioClip("gameplay_cowhelilaser");
		Play(audioClip, 1, 1, false, false);
	}
	
	/// <summary>
	/// A time of 0 is clamped to 0.0001 s, so each playing loop is silenced and stopped within a
	/// frame or so. The list itself is left unchanged.
	/// </summary>
	public void StopAllLoopMusic()
	{
		foreach(AudioSource source in loopPlayingSourceList)
		{
			FadeOut(source, 0);
		}
	}

	/// <summary>
	/// Footstep state is recorded before StopBoyStepsAudio runs, or it would always read false.
	/// Steps are stopped rather than paused, and skipped in the loop, so resume restarts them
	/// fresh. Keys containing "gameplay_" are paused only if playing, and music_gameplay does not
	/// match.
	/// </summary>
	public void PauseAllGameEffectAudio()
	{
		pausedSourceList.Clear();
		stepsWerePlaying = CheckAudioExist("gameplay_footstep1") == 1 || CheckAudioExist("gameplay_footstep2") == 1;
		StopBoyStepsAudio();
		foreach(string key in audioGoDict.Keys)
		{
			if (key.Contains("gameplay_"))
			{
				if ((key == "gameplay_footstep1") || (key == "gameplay_footstep2"))
					continue;

				AudioSource source = audioGoDict[key].audio;
				if (source.isPlaying)
				{
					source.Pause();
					Debug.Log("source name: "+ key);
					pausedSourceList.Add(source);
				}
			}
		}
	}

	public void ResumeAllGameEffectAudio()
	{
		// With nothing paused and no steps stopped, the footsteps are not restarted either.
		if(pausedSourceList.Count == 0 && !stepsWerePlaying) return;

		// Runs whenever the early return is passed, even if only other sources were paused. It
		// still checks that no step or landing clip is playing.
		PlayBoyStepsAudio();

		// Sources are replayed in pause order. The list is kept, so a second resume plays them
		// again.
		foreach(AudioSource source in pausedSourceList)
		{
			Debug.Log("source name: "+ source.name);
			source.Play();
		}
	}



	/// <summary>
	/// Every case plays with the defaults: volume 1, no loop and not forced, so all UI sounds are
	/// silent while sound is off. Unlike gaming effects, they are not throttled.
	/// </summary>
	public void PlayUISound(UISoundEffect uiSound)
	{
		switch(uiSound)
		{
			case UISoundEffect.Eyesquish:
			{
				AudioClip clip = LoadAudioClip("titlescreen_eyesquish");
				Play(clip);
				break;
			}
			case UISoundEffect.Mechabird:
			{
				AudioClip clip = LoadAudioClip("titlescreen_mechabird");
				Play(clip);
				break;
			}
			case UISoundEffect.Rocket:
			{
				AudioClip clip = LoadAudioClip("titlescreen_rocket");
				Play(clip);
				break;
			}

			case UISoundEffect.MenuClick1:
			{
				AudioClip clip = LoadAudioClip("menu_click1");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuClick2:
			{
				AudioClip clip = LoadAudioClip("menu_click2");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuClick3:
			{
				AudioClip clip = LoadAudioClip("menu_click3");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuFalling:
			{
				AudioClip clip = LoadAudioClip("menu_falling");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuHeighScore:
			{
				AudioClip clip = LoadAudioClip("menu_highscore");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuRising:
			{
				AudioClip clip = LoadAudioClip("menu_rising");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuSafeUnlock:
			{
				AudioClip clip = LoadAudioClip("menu_safeunlock");
				Play(clip);
				break;
			}
			case UISoundEffect.MenuSmack:
			{
				AudioClip clip = LoadAudioClip("menu_smack");
				Play(clip);
				break;
			}
			case UISoundEffect.TitleBuilding:
			{
				AudioClip clip = LoadAudioClip("titlescreen_openingsfx");
				Play(clip);
				break;
			}
			case UISoundEffect.TitleSmash:
				{
					AudioClip clip = LoadAudioClip("titlescreen_pokesmash");
					Play(clip);
				break;
				}

			default:
				break;
		}
	}

	public void PlayEyesquish()
	{
		PlayUISound(UISoundEffect.Eyesquish);
	}

	public void PlayMechabird()
	{
		PlayUISound(UISoundEffect.Mechabird);
	}

	public void PlayRocket()
	{
		PlayUISound(UISoundEffect.Rocket);
	}

	/// <summary>
	/// Only the five listed values have a stop mapping. The clicks and the other menu sounds fall
	/// to default and keep playing.
	/// </summary>
	public void StopUISound(UISoundEffect uiSound)
	{
		switch(uiSound)
		{
			case UISoundEffect.Eyesquish:
				StopAudio("titlescreen_eyesquish");
				break;
			case UISoundEffect.Mechabird:
				StopAudio("titlescreen_mechabird");
				break;
			case UISoundEffect.Rocket:
				StopAudio("titlescreen_rocket");
				break;
			case UISoundEffect.MenuFalling:
				StopAudio("menu_falling");
				break;
			case UISoundEffect.MenuHeighScore:
				StopAudio("menu_highscore");
				break;
				
			default:
				break;
		}
	}
	
	public void StopRocket()
	{
		StopUISound(UISoundEffect.Rocket);
	}

	/// <summary>
	/// Last accepted play time for each effect, used for the 0.1 s throttle.
	/// </summary>
	Dictionary<GamingSoundEffect, float> soundDict = new Dictionary<GamingSoundEffect, float>();
	/// <summary>
	/// Starting pitches. Both are raised on first use, since their clamp floors are 0.8 and 1.
	/// </summary>
	private float chickPitch = 0.2f;
	private float coinPitch = 0.2f;

	/// <summary>
	/// Drops an effect if the same one was accepted less than 0.1 s ago, and updates the time only
	/// on accepted calls. For calls at 1.00, 1.05 and 1.12 s, the first plays, the second is
	/// dropped and the third plays, 0.12 s after the first. The volume argument is used only by
	/// Particles, GroundExplosion, TankEngine, LuluWalk and BoySteps.
	/// </summary>
	public void PlayGamingSoundEffect(GamingSoundEffect sound, float volume = 1)
	{
		if(!soundDict.ContainsKey(sound))
		{
			soundDict[sound] = Time.time;
		}
		else if(Time.time - soundDict[sound] > 0.1f)
		{
			soundDict[sound] = Time.time;
		}
		else return;

		switch(sound)
		{
			case GamingSoundEffect.Particles:

				// Pitch falls by the seconds since the last particle and rises 0.02 per call,
				// clamped to 1–4. From 1, a call 0.15 s later gives 1 − 0.15 + 0.02 = 0.87,
				// clamped to 1. The pitch applies only if the source is new or not playing; an
				// overlapping PlayOneShot keeps the old pitch.
				coinPitch -= (Time.time - lastCoinTime);
				lastCoinTime = Time.time;
				coinPitch += 0.02f;
				coinPitch = Mathf.Clamp(coinPitch, 1, 4);

				AudioClip particleClip = LoadAudioClip("gameplay_particle");
				Play(particleClip, volume, coinPitch);
				break;
			case GamingSoundEffect.Coins:
				AudioClip coinClip = LoadAudioClip("gameplay_coin");
				Play(coinClip);
				break;
			case GamingSoundEffect.Cow:
				AudioClip cowClip = LoadAudioClip("gameplay_cowmoo");
				Play(cowClip);
				break;
			case GamingSoundEffect.BaseballHit:
				AudioClip baseballClip = LoadAudioClip("gameplay_baseballconnect");
				Play(baseballClip);
				break;
			case GamingSoundEffect.ChickenDie:
				// Uses the same scheme with +0.1 per hit and a 0.8–8 range. The first hit at 10 s,
				// from 0.2, gives 0.2 − 10 + 0.1, clamped to 0.8.
				chickPitch -= (Time.time - lastHitTime);
				lastHitTime = Time.time;
				chickPitch += 0.1f;
				chickPitch = Mathf.Clamp(chickPitch, 0.8f, 8);
				AudioClip chickenDieClip = LoadAudioClip("gameplay_chickadeath");
				Play(chickenDieClip, 1, chickPitch);
				break;
			case GamingSoundEffect.ChickenHelment:
				AudioClip chickenHlmtClip = LoadAudioClip("gameplay_chickahelment");
				Play(chickenHlmtClip);
				break;
			case GamingSoundEffect.BoyLanding:
				AudioClip boyLandingClip = LoadAudioClip("gameplay_babyfall");
				Play(boyLandingClip);
				break;
			case GamingSoundEffect.BoyFlying:
				AudioClip boyFlyingClip = LoadAudioClip("gameplay_babyflying");
				Play(boyFlyingClip);
				break;
			case GamingSoundEffect.HeartBeat:
				AudioClip heartBeatClip = LoadAudioClip("gameplay_heartbeat");
				// This overload loops, so the heartbeat is registered as a loop source when it is
				// created.
				Play(heartBeatClip, true);
				break;
			case GamingSoundEffect.Error:
				AudioClip errorClip = LoadAudioClip("gameplay_error");
				Play(errorClip);
				break;
			case GamingSoundEffect.SharkCrunch:
				AudioClip sharkCrunchClip = LoadAudioClip("gameplay_dragoncrunch");
				Play(sharkCrunchClip);
				break;
			case GamingSoundEffect.WeaponSwing:
				AudioClip weaponSwingClip = LoadAudioClip("gameplay_weaponswing");
				Play(weaponSwingClip);
				break;
			case GamingSoundEffect.Weaponconnect:
				AudioClip weaponConnectClip = LoadAudioClip("gameplay_weaponconnect");
				Play(weaponConnectClip);
				break;
			case GamingSoundEffect.BigGun:
				AudioClip bigGunClip = LoadAudioClip("gameplay_biggun");
				Play(bigGunClip);
				break;
			case GamingSoundEffect.GroundExplosion:
				AudioClip groundExplosionClip = LoadAudioClip("gameplay_groundexplosion");
				Play(groundExplosionClip, volume);
				break;
			case GamingSoundEffect.TankEngine:
				AudioClip tankEngineClip = LoadAudioClip("gameplay_tankengine");
				Play(tankEngineClip, volume, 1, true);
				break;
			case GamingSoundEffect.TankGun:
				AudioClip tankGunClip = LoadAudioClip("gameplay_tankgun");
				Play(tankGunClip);
				break;
			case GamingSoundEffect.TankLand:
				AudioClip tankLandClip = LoadAudioClip("gameplay_tankland");
				Play(tankLandClip);
				break;
			case GamingSoundEffect.LuluSpawn:
				AudioClip luluSpawnClip = LoadAudioClip("gameplay_lulugrow");
				Play(luluSpawnClip);
				break;
			case GamingSoundEffect.LuluWalk:
				AudioClip luluWalkClip = LoadAudioClip("gameplay_luluwalking");
				Play(luluWalkClip, volume, 1, true);
				break;
			case GamingSoundEffect.LuluEat:
				AudioClip luluEatClip = LoadAudioClip("gameplay_lulugulp");
				Play(luluEatClip);
				break;
			case GamingSoundEffect.PetVanish:
				AudioClip petVanish = LoadAudioClip("gameplay_vanish");
				Play(petVanish);
				break;
			// Footstep1 loops, and the coroutine adds footstep2 after 0.4 s. StopGamingSoundEffect
			// stops both.
			case GamingSoundEffect.BoySteps:
				AudioClip boyStepsClip = LoadAudioClip("gameplay_footstep1");
				Play(boyStepsClip, volume, 1, true);
				StartCoroutine(PlayBoyFootstep2());
				break;
			case GamingSoundEffect.Laser:
				AudioClip laserClip = LoadAudioClip("gameplay_laserinitiate");
				Play(laserClip);
				StartCoroutine(PlayLaserLoop(0.6f));
				break;
			case GamingSoundEffect.MultiLaser:
				AudioClip multiLaserClip = LoadAudioClip("gameplay_multilaser");
				Play(multiLaserClip);
				break;
			case GamingSoundEffect.HammerTime:
				AudioClip hammerTimeClip = LoadAudioClip("gameplay_hammertime");
				Play(hammerTimeClip);
				break;
			case GamingSoundEffect.ReviveBottleSuck:
				AudioClip reviveBottleSuckClip = LoadAudioClip("gameplay_revivebottlesuck");
				Play(reviveBottleSuckClip);
				break;
			case GamingSoundEffect.ReviveGetup:
				AudioClip reviveGetupClip = LoadAudioClip("gameplay_revivegetup");
				Play(reviveGetupClip);
				break;
			case GamingSoundEffect.CowHeliexplode:
				AudioClip cowHeliexplodeClip = LoadAudioClip("gameplay_cowheliexplode");
				Play(cowHeliexplodeClip);
				break;
			case GamingSoundEffect.CowHeliHover:
				AudioClip cowHeliHoverClip = LoadAudioClip("gameplay_cowhelihover");
				Play(cowHeliHoverClip, 1, 1, true);
				break;
			case GamingSoundEffect.CowHelilaser:
				AudioClip cowHeliLaserClip = LoadAudioClip("gameplay_cowhelilaserinitiate");
				Play(cowHeliLaserClip);
				StartCoroutine(PlayCowHeliLaser(1.1f));
				break;
			case GamingSoundEffect.LaserPandaLaserBottom:
				AudioClip laserPandaBottomClip = LoadAudioClip("gameplay_lasereyepandabeam1");
				Play(laserPandaBottomClip);
				break;
			case GamingSoundEffect.LaserPandaLaserTop:
				AudioClip laserPandaTopClip = LoadAudioClip("gameplay_lasereyepandabeam2");
				Play(laserPandaTopClip);
				break;
			case GamingSoundEffect.LaserPandaLaserLoop:
				AudioClip laserPandaLaserLoopClip = LoadAudioClip("gameplay_lasereyepandaloop");
				Play(laserPandaLaserLoopClip, 1, 1, true);
				break;
			case GamingSoundEffect.LaserPandaSmash:
				AudioClip laserPandaSmashClip = LoadAudioClip("gameplay_lasereyepandasmash");
				Play(laserPandaSmashClip);
				break;
			case GamingSoundEffect.LaserPandaStomp:
				AudioClip laserPandaStompClip = LoadAudioClip("gameplay_lasereyepandastomp");
				Play(laserPandaStompClip);
				break;
			case GamingSoundEffect.LaserPandaAppear:
				AudioClip laserPandaAppearClip = LoadAudioClip("gameplay_wildlasereyepandaappears");
				Play(laserPandaAppearClip);
				break;
			case GamingSoundEffect.PropBounce:
				AudioClip propBounceClip = LoadAudioClip("gameplay_propbounce");
				Play(propBounceClip);
				break;

			default:
				break;
		}		
	}

	/// <summary>
	/// Each case stops the cached sources for its clip names. Effects with no case here, such as
	/// Coins, GroundExplosion or PropBounce, fall to default. Stopped sources stay cached and
	/// listed.
	/// </summary>
	public void StopGamingSoundEffect(GamingSoundEffect sound)
	{
		switch(sound)
		{
			case GamingSoundEffect.Cow:
				StopAudio("gameplay_cowmoo");
				break;
			case GamingSoundEffect.BaseballHit:
				StopAudio("gameplay_baseballconnect");
				break;
			case GamingSoundEffect.ChickenDie:
				StopAudio("gameplay_chickadeath");
				break;
			case GamingSoundEffect.BoyLanding:
				StopAudio("gameplay_babyfall");
				break;
			case GamingSoundEffect.BoyFlying:
				StopAudio("gameplay_babyflying");
				break;
			case GamingSoundEffect.HeartBeat:
				StopAudio("gameplay_heartbeat");
				break;
			case GamingSoundEffect.Error:
				StopAudio("gameplay_error");
				break;
			case GamingSoundEffect.SharkCrunch:
				StopAudio("gameplay_dragoncrunch");
				break;
			case GamingSoundEffect.TankEngine:
				StopAudio("gameplay_tankengine");
				break;
			case GamingSoundEffect.TankGun:
				StopAudio("gameplay_tankgun");
				break;
			case GamingSoundEffect.TankLand:
				StopAudio("gameplay_tankland");
				break;
			case GamingSoundEffect.LuluSpawn:
				StopAudio("gameplay_lulugrow");
				break;
			case GamingSoundEffect.LuluWalk:
				StopAudio("gameplay_luluwalking");
				break;
			case GamingSoundEffect.LuluEat:
				StopAudio("gameplay_lulugulp");
				break;
			case GamingSoundEffect.BoySteps:
				StopAudio("gameplay_footstep1");
				StopAudio("gameplay_footstep2");
				break;
			case GamingSoundEffect.Laser:
				StopAudio("gameplay_laserinitiate");
				StopAudio("gameplay_laserloop");
				break;
			case GamingSoundEffect.MultiLaser:
				StopAudio("gameplay_multilaser");
				break;
			case GamingSoundEffect.HammerTime:
				StopAudio("gameplay_hammertime");
				break;
			case GamingSoundEffect.ReviveBottleSuck:
				StopAudio("gameplay_revivebottlesuck");
				break;
			case GamingSoundEffect.ReviveGetup:
				StopAudio("gameplay_revivegetup");
				break;
			case GamingSoundEffect.CowHeliexplode:
				StopAudio("gameplay_cowheliexplode");
				break;
			case GamingSoundEffect.CowHeliHover:
				StopAudio("gameplay_cowhelihover");
				break;
			case GamingSoundEffect.CowHelilaser:
				StopAudio("gameplay_cowhelilaser");
				StopAudio("gameplay_cowhelilaserinitiate");
				break;
			case GamingSoundEffect.LaserPandaLaserBottom:
				StopAudio("gameplay_lasereyepandabeam1");
				break;
			case GamingSoundEffect.LaserPandaLaserTop:
				StopAudio("gameplay_lasereyepandabeam2");
				break;
			case GamingSoundEffect.LaserPandaLaserLoop:
				StopAudio("gameplay_lasereyepandaloop");
				break;
			case GamingSoundEffect.LaserPandaSmash:
				StopAudio("gameplay_lasereyepandasmash");
				break;
			case GamingSoundEffect.LaserPandaStomp:
				StopAudio("gameplay_lasereyepandastomp");
				break;
			case GamingSoundEffect.LaserPandaAppear:
				StopAudio("gameplay_wildlasereyepandaappears");
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Returns 1 if a source cached under name is playing, and 0 if it is cached but stopped or has
	/// no AudioSource. It returns -1 if the name is absent, and then sets source to null.
	/// </summary>
	int CheckAudioExist(string name, out AudioSource source)
	{
		if(audioGoDict.ContainsKey(name))
		{
			source = audioGoDict[name].audio;
			if(source && source.isPlaying)
				return 1;
			else 
				return 0;

		}
		source = null;
		return -1;
	}

	
	int CheckAudioExist(string name)
	{
		AudioSource audioSource;
		
		return CheckAudioExist(name, out audioSource);
	}
	
	/// <summary>
	/// Names that are not cached, or whose source is not playing, are ignored.
	/// </summary>
	public void StopAudio(string name)
	{
		if(audioGoDict.ContainsKey(name))
		{
			AudioSource source = audioGoDict[name].audio;
			if(source && source.isPlaying)
				source.Stop();

		}
	}
	
	/// <summary>
	/// Waits the given number of seconds, then invokes act. It only runs when started with
	/// StartCoroutine.
	/// </summary>
	IEnumerator DelayImplement(float waitTimes, System.Action act)
	{
		yield return new WaitForSeconds(waitTimes);
		act();
	}
}
