/*
 * Plays and controls FMOD Studio events for a Unity game. InitDatabase reads a CSV resource of
 * id/path rows into FMODAsset objects and indexes them by the last path segment, and that key
 * names the event in every later call. Two enum tables turn UI and gameplay effect enums into
 * those keys. Play, PlayOneShot, Stop, Pause and Resume create or look up EventInstances cached in
 * the static eventDict, and events started with canStop go into stopablePlayingList so a music
 * switch can stop them together. Gameplay music is steered through four parameters of
 * "music_gameplay": the dying, rainbow and low-health methods set flags and a per-frame step, and
 * Update moves the parameters toward 0 or 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mengatur dan mengelola Suara.
/// Download link : http://www.fmod.org/download/
/// </summary>
public class AudioManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the component that woke most recently; the static PlayCharacterAudio and
	/// SetIsAudioEnabled reach the component through it, so both need Awake to have run.
	/// </summary>
	public static
	AudioManager		instance		;

	#region game audio type
	/// <summary>
	/// Gaming Sound Effect
	/// </summary>
	public enum GamingSoundEffect {
		NONE				,
		Particles			,//Saat Healthpack/energy/etc diambil
		Coins				,//Saat Items lain di ambil selebihnya
		Cow					,//Saat Si Cow muncul
		BaseballHit			,//Saat baseball Tap player dan mengenai monster
		ChickenDie			,//Saat Chicken di kill, mati
		ChickenHelment		,//Saat Chicken dgn Hat (Helment) mati
		BoyLanding			,//Saat Baby Jatuh	/dari Jetpack / Koala?
		BoyFlying			,//Saat Baby Terbang
		HeartBeat			,//Saat HUD health Critical <,30%
		SharkCrunch			,//Saat Shark Chomp
		GroundExplosion		,//Saat Ground Explode
		Weaponconnect		,//Saat Serangan Kena monster
		WeaponSwing			,//Saat Melakukan serangan @Milkus / Fido / total / Cow / FireBall
		BigGun				,//Saat Pakai Big Gun / minigun / gatling / dll,(bs sama) 
		Error				,//Saat Pakai Tombol Serangan tapi masih cooldown	
		TankEngine			,//Saat Tank Keluar, Suara Engine
		TankGun				,//Saat Tank Keluar, Suara Gun
		TankLand			,//Saat Tank jatuh ke tanah
		LuluSpawn			,//Saat Lulu First Spawn
		LuluWalk			,//Saat Lulu Jalan
		LuluEat				,//Saat Lulu Eat
		PetVanish			,//Saat Pet Hilang jd pemain (Pet Antar Pemain ke TOP)
		BoySteps			,//Saat pemain Berjalan
		Laser				,//Saat Laser   beam analog kanan
		MultiLaser			,//Saat Laser Multi
		Droids				,
		HammerTime			,//Saat HammerTime / MC
		ReviveBottleSuck	,//Saat SpeedPotion digunakan 
		ReviveGetup			,//Saat pemain bangkit dari jatuh dan siap terbang
		CowHeliexplode		,//Saat CowHeli Cenel meledak
		CowHeliHover		,//Saat CowHeli hover
		CowHelilaser		,//Saat CowHeli laser menyerang
		LaserPandaAppear	,//Saat LaserPanda Muncul diatas
		LaserPandaSmash		,//Saat LaserPanda MetorAttack
		LaserPandaStomp		,//Saat LaserPanda MeriamMunculDariBawah
		LaserPandaLaserBottom,//Saat LaserPanda MeriamLaserMuncul (Warning)
		LaserPandaLaserTop	,//Saat LaserPanda MeteorLanding? Ndak fix bgmn ini
		LaserPandaLaserLoop	,//Saat LaserPanda Meriam Loop Tembak
		PropBounce			,//Saat Prop Acid Ketemn Kasur Bouncing
		ChickaDeathPlode	,//Chicka Mati -Plode
		ChickaDeathSmall	,//Chicka Mati -Small
		ChickaDeathBig		,//Chicka Mati - Big
		ChickaBigBounce,//Chicka Mati -BigBounce
		BigBounce,//main _bigbounce
		DrinkMilk, //titlescreen_drinkmilk
		EatCandy, //titlescreen_eatcandy
		BabyHurt, //titlescreen_babyhurt
		BabyJump, //titlescreen_babyjump
		LaserLockTarget,//Saat Laser LockTarget Start
		LandMine			,//Land Mines meledak
	}

	/// <summary>
	/// UI Sound Effect
	/// </summary>    
	public enum UISoundEffect {
		Eyesquish			,
		Mechabird			,
		Rocket				,
		MenuClick1			,
		MenuClick2			,
		MenuClick3			,
		MenuFalling			,
		MenuHeighScore		,
		MenuRising			,
		MenuSafeUnlock		,
		MenuSmack			,
		TitleBuilding		,
		TitleSmash			,
		DadSpeech			,
		Babyuhhuh			,
		MenuCardUnlock		,
		CardGiftPop			,
		Logo				,

		Character_Ting01	,
		Character_Ting02	,
		Character_Ting03	,
		Character_Ting04	,
		Character_rv01		,
		Character_rv02		,
		Character_rv03		,
		Character_milkus01	,
		Character_milkus02	,
		Character_milkus04	,
		Character_koala02	,
		Character_koala03	,
		Character_koala04	,
		Character_fido01	,
		Character_fido02	,
		Character_fido06	,
		NONE				,
	}

	private		int					debugCount			=0; 
	#endregion

	#region private fields
	/// <summary>
	/// Passed to Resources.Load, so it names a TextAsset under a Resources folder, given without
	/// its extension.
	/// </summary>
	private const
	string				FILENAME_AUDIO_DB		= "AudioDatabase";
	/// <summary>
	/// Stored as 1 or 0 and read with a default of 1, so music starts out enabled before the player
	/// has ever changed it.
	/// </summary>
	private const
	string				KEY_MUSIC_ENABLED		= "MusicEnabled";
	private const
	string				KEY_SOUND_ENABLED		= "SoundEnabled";
	/// <summary>
	/// Counts logo plays that took the normal-pitch branch in PlayLogo; DeleteKeys removes it so
	/// the count starts over.
	/// </summary>
	private const
	string				KEY_LOGO_NORMAL_VOICE_COUNTER		= "LogoNormalVoiceCounter";
	/// <summary>
	/// CheckFmodError compares each result with this code. Once it is seen, _isFmodClashed stays
	/// true and both enable properties read false for the rest of this component's life.
	/// </summary>
	private const
	FMOD.RESULT			RESULT_FMOD_CLASHED		= (FMOD.RESULT)74;

	/// <summary>
	/// Holds every parsed CSV row in file order, including rows whose key is later rejected as a
	/// duplicate in assetDict.
	/// </summary>
	private 
	List<FMODAsset>			assetList			= new List<FMODAsset>();
	/// <summary>
	/// Keyed by the last '/'-separated piece of each asset path; the first row with a given key
	/// wins.
	/// </summary>
	private 
	Dictionary<string, FMODAsset>			assetDict			= new Dictionary<string, FMODAsset>();

	/// <summary>
	/// Static, so it is shared by every AudioManager; Reset in Awake stops live entries and empties
	/// it, so a newly woken component starts with an empty cache.
	/// </summary>
	public static 
	Dictionary<string, FMOD.Studio.EventInstance>			eventDict			= new Dictionary<string, FMOD.Studio.EventInstance>();
	/// <summary>
	/// Every Add is guarded by Contains, so a key appears at most once.
	/// StopAudiosExcludeCurrCharacterAudio stops these keys and then empties the list.
	/// </summary>
	public static 
	List<string>			stopablePlayingList			= new List<string>();
	/// <summary>
	/// Holds only keys that Pause actually switched to paused; ResumeAllGameEffectAudio returns at
	/// once while it is empty.
	/// </summary>
	public static 
	List<string>			pausedList			= new List<string>();

	/// <summary>
	/// Filled with Add in Awake, which throws on a key already present, so Reset must clear these
	/// static tables before they are filled again.
	/// </summary>
	public static 
	Dictionary<UISoundEffect, string> uiSoundEffectDict = new Dictionary<UISoundEffect, string>();
	public static 
	Dictionary<GamingSoundEffect, string> gamingSoundEffectDict = new Dictionary<GamingSoundEffect, string>();
	private 
	Dictionary<GamingSoundEffect, float>	soundDict = new Dictionary<GamingSoundEffect, float>();

	private static
	Dictionary<string, int>	vo;

	/// <summary>
	/// Tracked here so that repeated PlayBoyStepsAudio or PauseBoyStepsAudio calls do nothing
	/// instead of restarting or pausing again.
	/// </summary>
	private bool				isBoyStepPlaying	=false;

	/// <summary>
	/// These four handles are fetched from "music_gameplay" by InitPlayBMG and are null until
	/// GamePlayBMG has run. Slow is driven by the dying ramp, Fast by the rainbow ramp, lowhealth
	/// by the low-health ramp, and End by win and death.
	/// </summary>
	private 
	FMOD.Studio.ParameterInstance		musicGmeplaySlow				;
	private
	FMOD.Studio.ParameterInstance		musicGameplayFast				;
	private
	FMOD.Studio.ParameterInstance		musicGameplayEnd				;
	private 
	FMOD.Studio.ParameterInstance		musisGameplayLowHealth				;
	/// <summary>
	/// Fetched by PlayUISafeUnlock; UISaveUnlock_SetRate writes through it afterwards.
	/// </summary>
	private 
	FMOD.Studio.ParameterInstance		safe_unlock_rate				;
	private static
	FMOD.Studio.EventInstance			musicGameplayEvent	;

	private bool 							isDyingGradullyIn;
	private bool 							isDyingGradullyOut;
	/// <summary>
	/// The step is deltaTime/duration, taken once when a ramp starts. At 60 fps (deltaTime about
	/// 0.0167) the 3 s in-ramp adds about 0.0056 per frame and needs about 180 frames from 0 to 1.
	/// </summary>
	private float 							dyingStep =0;
	private float 							dyingDuritionIn =3.0f;
	private float 							dyingDuritionOut =1.5f;

	private bool 							isRainbowGradullyIn;
	private bool 							isRainbowGradullyOut;
	/// <summary>
	/// At 60 fps the 0.37 s out-ramp steps about 0.045 per frame, so about 22 frames from 1 to 0;
	/// the 2.31 s in-ramp steps about 0.0072.
	/// </summary>
	private float 							rainbowStep =0;
	private float 							rainbowChangeDurationIn =2.31f;
	private float 							rainbowChangeDurationOut =0.37f;

	/// <summary>
	/// Hold the last value read by the up and down ramps, shared by all three parameters. A read
	/// that equals it means the previous setValue did not move the value, and the ramp ends;
	/// float.MinValue stands for no earlier read.
	/// </summary>
	private float							gradullyUpTest			= float.MinValue;
	private float							gradullyDownTest		= float.MinValue;

	/// <summary>
	/// A 0.5 s ramp steps about 0.033 per frame at 60 fps, about 30 frames. isCurrentLowHealth
	/// records which side the layer is heading to and blocks a repeat call toward the same side.
	/// </summary>
	private float							lowhealthChangeDuration	= 0.5f;
	private float							lowhealthStep =0;
	private bool							isLowhealthChangeDurationIn	;
	private bool							isLowhealthChangeDurationOut	;
	private bool							isCurrentLowHealth	;

	/// <summary>
	/// The voice last picked by PlayCharacterAudio. It is stopped before a new pick and is skipped
	/// by StopAudiosExcludeCurrCharacterAudio.
	/// </summary>
	private static UISoundEffect currentCharacterAudio = UISoundEffect.NONE;

	// Logo animation
	private static int count = 0;
	private FMOD.Studio.ParameterInstance logoPitchParameter;

	/// <summary>
	/// The getter also folds in the clash flag, so it can read false while the stored preference is
	/// true. The setter saves the preference; enabling then starts menu music through MainMenuBMG,
	/// and disabling stops every registered event except the current character voice.
	/// </summary>
	public bool isMusicEnabled {
		get { return !_isFmodClashed && _isMusicEnabled; }
		set {
			_isMusicEnabled = value;
			PlayerPrefs.SetInt( KEY_MUSIC_ENABLED, _isMusicEnabled ? 1 : 0 );
			if( value ) {
				MainMenuBMG();
			}
			else {
				StopAudiosExcludeCurrCharacterAudio();
			}
		}
	}

	/// <summary>
	/// The setter only stores the flag. Sounds already playing continue, and later play calls check
	/// the getter and return early.
	/// </summary>
	public bool isSoundEnabled {
		get { return !_isFmodClashed && _isSoundEnabled; }
		set {
			_isSoundEnabled = value;
			PlayerPrefs.SetInt( KEY_SOUND_ENABLED, _isSoundEnabled ? 1 : 0 );
		}
	}

	private bool		_isFmodClashed			= false;
	private bool		_isMusicEnabled			= true;
	private bool		_isSoundEnabled			= true;
	#endregion

	/// <summary>
	/// Read from the FMOD_StudioSystem singleton on every access instead of being cached.
	/// </summary>
	private static FMOD_StudioSystem fmodSys {
		get { return FMOD_StudioSystem.instance; }
	}

	#region initialization
	/// <summary>
	/// The order matters. The preferences load first, and Reset clears the static tables before
	/// they are filled again. assetDict is filled before anything can look up an event key.
	/// </summary>
	void Awake() {
		instance = this;
		count++;
		_isMusicEnabled = PlayerPrefs.GetInt( KEY_MUSIC_ENABLED, 1 ) == 1;
		_isSoundEnabled = PlayerPrefs.GetInt( KEY_SOUND_ENABLED, 1 ) == 1;
		Reset();

		InitDatabase();
		InitUISoundEffectDict();
		InitGamingSoundEffectDict();
		InitFmod();
	}

	void InitFmod () {
		FMOD_StudioSystem s = FMOD_StudioSystem.instance;
	}

	/// <summary>
	/// Stops immediately and releases every cached instance that is not already stopped, then
	/// empties the lists and tables. pausedList is left as it is.
	/// </summary>
	public void Reset() {
		if( eventDict != null && eventDict.Count > 0 ) {
			foreach (FMOD.Studio.EventInstance e in eventDict.Values) {
				// A null instance is skipped, and the Clear calls below still run.
				if (e == null) {//rare case, i think android killed it
					continue;
				}

				// getPlaybackState reports invalid handles and failed queries as STOPPED, so those
				// entries are skipped here too.
				if ( getPlaybackState(e) != FMOD.Studio.PLAYBACK_STATE.STOPPED) {
					e.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
					e.release();
				}
			}
		}
		

		if (stopablePlayingList != null) {
			stopablePlayingList.Clear();
		}

		if (eventDict != null) {
			eventDict.Clear();
		}

		if (assetDict != null) {
			assetDict.Clear();
		}

		if (assetList != null) {
			assetList.Clear();
		}

		if ( uiSoundEffectDict != null ) {
			uiSoundEffectDict.Clear();
		}
		if ( gamingSoundEffectDict != null ) {
			gamingSoundEffectDict.Clear();
		}
	}
	#endregion

	#region fmod

	/// <summary>
	/// Passes every result to ERRCHECK, flags the clash code, and returns the result unchanged so
	/// callers can compare it with OK.
	/// </summary>
	FMOD.RESULT CheckFmodError( FMOD.RESULT result ) {
		FMOD.Studio.UnityUtil.ERRCHECK(result);
		if( result == RESULT_FMOD_CLASHED ) {
			Debug.LogWarning("AudioManager:CheckFmodError - Fmod clashed, turn off AudioManager");
			_isFmodClashed = true;
		}

		return result;
	}

	/// <summary>
	/// Returns the cached instance for a key. It re-creates the instance from the asset id when the
	/// cached handle is no longer valid, and creates and caches it on first use. Whenever a new
	/// instance is needed, name must be an assetDict key. A null result is logged but still
	/// returned and cached.
	/// </summary>
	FMOD.Studio.EventInstance GetEventByName(string name) {
		if (eventDict.ContainsKey(name)) {
			if (!(eventDict[name]).isValid()) {
				eventDict[name] = fmodSys.GetEvent (assetDict [name].id);
			}

			if (eventDict [name] == null) {
				Debug.LogError ("AudioManager:GetEventByName - Can't get event " + name);
			}

			return eventDict [name];
		} else {
			FMOD.Studio.EventInstance e = fmodSys.GetEvent (assetDict [name].id);
			eventDict.Add (name, e);
			if (e == null) {
				Debug.LogError ("AudioManager:GetEventByName - Can't get event " + name);
			}
			return e;
		}
	}

	/// <summary>
	/// Null handles, invalid handles and failed queries all come back as STOPPED, so callers can
	/// treat "not STOPPED" as meaning live.
	/// </summary>
	public FMOD.Studio.PLAYBACK_STATE getPlaybackState(FMOD.Studio.EventInstance e) {
		if (e == null || !e.isValid()) {
			return FMOD.Studio.PLAYBACK_STATE.STOPPED;
		}

		FMOD.Studio.PLAYBACK_STATE state = FMOD.Studio.PLAYBACK_STATE.STOPPED;
		FMOD.RESULT result = e.getPlaybackState(out state);
		if (CheckFmodError(result) == FMOD.RESULT.OK) {
			return state;
		}
		return FMOD.Studio.PLAYBACK_STATE.STOPPED;
	}

	/// <summary>
	/// Plays the audio with the name. (Similar to FMOD API, use event name as key. So the audio will be identified by its key.)
	/// </summary>
	/// <param name="name">Name - in this project, use event/file name ex:ui01_eyespop. The audio's name.</param>
	public void PlayOneShot(string name, bool canStop = false) {
		if (assetDict.ContainsKey(name)) {
			FMOD.Studio.EventInstance e = fmodSys.GetEvent(assetDict[name]);
		    if (e == null) {
				return;
			}

			// Overwrites any earlier handle under this key, so Stop and Pause reach only the most
			// recent shot.
			eventDict[name] = e;
			e.start();
			e.release();

			if (canStop && !stopablePlayingList.Contains(name)) {
				stopablePlayingList.Add(name);
			}
		}
	}

	/// <summary>
	/// Keeps one persistent instance per key and does not release it here, so looping events can be
	/// paused, resumed and stopped through the same handle. An event that is already PLAYING is
	/// left alone rather than restarted. With no valid cached instance, name must be an assetDict
	/// key.
	/// </summary>
	public void Play(string name, bool canStop=false) {
		FMOD.Studio.PLAYBACK_STATE isPlaying;
		if (eventDict.ContainsKey(name)) {
			// Stop releases the instance, so once that instance is destroyed its handle is invalid
			// and a fresh one is created here.
			if (!eventDict[name].isValid()) {
				eventDict[name] = fmodSys.GetEvent (assetDict [name].id);
			}

			eventDict[name].getPlaybackState( out isPlaying);
			if (isPlaying == FMOD.Studio.PLAYBACK_STATE.PLAYING) {
				return;
			}

			FMOD.Studio.EventInstance e = eventDict[name];
			if (e == null) {
				return;
			}
			e.start();

			if (canStop && !stopablePlayingList.Contains(name)) {
				stopablePlayingList.Add(name);
			}
		} else {
			FMOD.Studio.EventInstance e = fmodSys.GetEvent(assetDict[name].id);
			if (e == null) {
				return;
			}

			e.start();
			if (canStop && !stopablePlayingList.Contains(name)) {
				stopablePlayingList.Add(name);
			}
			eventDict.Add(name, e);
		}
	}

	/// <summary>
	/// Does nothing for keys not in eventDict or for stopped events. Otherwise it stops and
	/// releases, which leaves the cached handle to go invalid so the next Play or GetEventByName
	/// creates a new instance.
	/// </summary>
	public void Stop(string name, FMOD.Studio.STOP_MODE mode = FMOD.Studio.STOP_MODE.IMMEDIATE) {
		if (eventDict.ContainsKey(name)) {
			if (eventDict[name] == null) {
				return;
			}

			FMOD.Studio.PLAYBACK_STATE state;
			eventDict[name].getPlaybackState(out state);
			if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED) {
				return;
			}

			eventDict[name].stop(mode);
			eventDict[name].release();
		}
	}

	/// <summary>
	/// Skips instances that are already paused, so pausedList records only pauses made here.
	/// </summary>
	public void Pause(string name) {
		if (eventDict.ContainsKey(name)) {
			bool isPaused = false;
			eventDict[name].getPaused(out isPaused);
			if (isPaused) {
				return;
			}

			eventDict[name].setPaused(true);
			if (!pausedList.Contains(name)) {
				pausedList.Add(name);
			}
		}
	}

	/// <summary>
	/// Unpauses only an instance that reports itself paused, and drops its key from pausedList.
	/// </summary>
	public void Resume(string name) {
		if (eventDict.ContainsKey(name)) {
			bool isPaused = false;
			eventDict[name].getPaused(out isPaused);
			if (isPaused) {
				eventDict[name].setPaused(false);
				if (pausedList.Contains(name)) {
					pausedList.Remove(name);
				}
			}
		}
	}
    /// <summary>
    /// Releases without stopping: the instance keeps playing until it ends, and its entry stays in
    /// eventDict.
    /// </summary>
    public void Release(string name)
    {
        if (eventDict.ContainsKey(name))
        {
            if (eventDict[name] == null)
            {
                return;
            }
            eventDict[name].release();
        }

    }

	private bool IsPlaying(string name) {
		FMOD.Studio.PLAYBACK_STATE isPlaying;
		if (eventDict.ContainsKey(name)) {
			eventDict[name].getPlaybackState( out isPlaying);
			return isPlaying == FMOD.Studio.PLAYBACK_STATE.PLAYING;
		}
		return false;
	}

	/// <summary>
	/// A key that was never cached returns false, so "not cached" does not count as stopped.
	/// </summary>
	private bool IsStopped(string name) {
		FMOD.Studio.PLAYBACK_STATE isPlaying;
		if (eventDict.ContainsKey(name)) {
			eventDict[name].getPlaybackState( out isPlaying);
			return isPlaying == FMOD.Studio.PLAYBACK_STATE.STOPPED;
		}
		return false;
	}

	private bool IsPaused(string name) {
		if (eventDict.ContainsKey(name)) {
			bool isPaused = false;
			eventDict[name].getPaused(out isPaused);
			return isPaused;
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Runs on every GamePlayBMG call, so the four parameter handles always belong to whatever
	/// instance GetEventByName returns now, including a re-created one.
	/// </summary>
	void InitPlayBMG() {
		musicGameplayEvent = GetEventByName("music_gameplay");

		if (musicGameplayEvent != null) {
			musicGameplayEvent.getParameter("Slow", out musicGmeplaySlow);
			musicGameplayEvent.getParameter("Fast", out musicGameplayFast);
			musicGameplayEvent.getParameter("End", out musicGameplayEnd);
			musicGameplayEvent.getParameter("lowhealth", out musisGameplayLowHealth);
		}
	}

	// Outside audio initiator
	public void DyingAudio() {
		if (!isMusicEnabled) {
			return;
		}

		GamePlayBMG_DyingGraduallyIn();
	}

	/// <summary>
	/// Death and win only change End and the other layers on the running gameplay music, and are
	/// skipped while music is off.
	/// </summary>
	public void DeadAudio() {
		if (!isMusicEnabled) {
			return;
		}

		GamePlayBMG_Dead();
	}

	public void WinAudio() {
		if (!isMusicEnabled) {
			return;
		}

		GamePlayBMG_Win();
	}

	/// <summary>
	/// Returns early if menu music is already playing, so the isMusicEnabled setter doesn't restart
	/// it. Otherwise it stops registered events, keeping the character voice, and starts
	/// "music_menu" as stoppable so the next music switch stops it.
	/// </summary>
	public void MainMenuBMG() {
		if( !isMusicEnabled ) {
			return;
		}

		if (IsPlaying("music_menu")) {
			return;
		}

		StopAudiosExcludeCurrCharacterAudio();

		Play("music_menu", true);
    }

    /// <summary>
    /// Clears the registered events first, then re-fetches the gameplay event and its parameters.
    /// All four layers are zeroed before start, so each run begins with no slow, fast, end or
    /// low-health layer.
    /// </summary>
    public void GamePlayBMG() {
		if( !isMusicEnabled) {
			return;
		}

		StopAudiosExcludeCurrCharacterAudio();

		InitPlayBMG();

		FMOD.Studio.PLAYBACK_STATE isPlaying;
		musicGameplayEvent.getPlaybackState(out isPlaying);
		if (isPlaying == FMOD.Studio.PLAYBACK_STATE.PLAYING) {
			return;
        }
        musicGmeplaySlow.setValue(0f);
        musicGameplayFast.setValue(0f);
		musicGameplayEnd.setValue(0f);
		musisGameplayLowHealth.setValue(0f);

		if (musicGameplayEvent == null) {
			return;
		}

		musicGameplayEvent.start();
		if (!stopablePlayingList.Contains("music_gameplay")) {
			stopablePlayingList.Add("music_gameplay");
		}

		if (!eventDict.ContainsKey("music_gameplay")) {
			eventDict.Add("music_gameplay", musicGameplayEvent);
		}
	}

	/// <summary>
	/// Win writes End 0.9 and death writes 0.4. Both zero Slow and Fast and leave lowhealth as it
	/// is.
	/// </summary>
	private void GamePlayBMG_Win() {
		musicGameplayFast.setValue(0f);
		musicGmeplaySlow.setValue(0f);
		musicGameplayEnd.setValue(0.9f);
	}

	private void GamePlayBMG_Dead() {
		musicGameplayFast.setValue(0f);
		musicGmeplaySlow.setValue(0f);
		musicGameplayEnd.setValue(0.4f);
	}

	/// <summary>
	/// Setting the in-flag clears the out-flag, so Update never drives lowhealth both ways in one
	/// frame. UpdateToggle then re-enables the component so Update runs.
	/// </summary>
	public void GamePlayBMG_LowhealthGradullyIn() {
		if (isLowhealthChangeDurationIn || !isMusicEnabled || isCurrentLowHealth) {
			return;
		}
		
		float deltaTime = Time.deltaTime;
		lowhealthStep = 0;
		lowhealthStep = deltaTime/lowhealthChangeDuration;
		
		isLowhealthChangeDurationOut = false;
		isLowhealthChangeDurationIn = true;
		isCurrentLowHealth = true;
		UpdateToggle();
	}

	public void GamePlayBMG_LowhealthGradullyOut() {
		if (isLowhealthChangeDurationOut || !isMusicEnabled || !isCurrentLowHealth) {
			return;
		}
		float deltaTime = Time.deltaTime;
		lowhealthStep = 0;
		lowhealthStep = deltaTime/lowhealthChangeDuration;

		isLowhealthChangeDurationOut = true;
		isLowhealthChangeDurationIn = false;
		isCurrentLowHealth = false;
		UpdateToggle();
	}

	/// <summary>
	/// Acts only while the low-health layer is on: it sets lowhealth to 0 at once, with no ramp,
	/// and clears its flags. The dying in-ramp calls this first, so both layers are never raised
	/// together.
	/// </summary>
	private void ResetLowHealthAudio () {
		if (musisGameplayLowHealth != null && isCurrentLowHealth) {
			musisGameplayLowHealth.setValue(0f);
			isCurrentLowHealth = false;
			isLowhealthChangeDurationIn = false;
			isLowhealthChangeDurationOut = false;
		}
	}

	/// <summary>
	/// Chicka dying duration audio. segera meredakan audio chicka untuk menghindari mumbling
	/// </summary>
	public void GamePlayBMG_DyingGraduallyIn() {
		// Only an in-ramp already running blocks this, so a call during the out-ramp turns the
		// direction around.
		if (isDyingGradullyIn || !isMusicEnabled) {
			return;
		}

		ResetLowHealthAudio();

		float deltaTime = Time.deltaTime;
		dyingStep = 0;
		dyingStep = deltaTime/dyingDuritionIn;

		isDyingGradullyOut = false;
		isDyingGradullyIn = true;
		UpdateToggle();
	}

	/// <summary>
	/// Chicka dying duration audio. Segera menghidupkan kembali audio chicka.
	/// </summary>
	public void GamePlayBMG_DyingGraduallyOut() {
		if (isDyingGradullyOut || !isMusicEnabled) {
			return;
		}

		float deltaTime = Time.deltaTime;
		dyingStep = 0;
		dyingStep = deltaTime/dyingDuritionOut;

		isDyingGradullyIn = false;
		isDyingGradullyOut = true;
		UpdateToggle();
	}

	/// <summary>
	/// Rainbows in. Segera meredakan audio ketika rainbow
	/// </summary>
	public void RainbowIn() {
		// Also starts "gameplay_babypower" through Play without registering it as stoppable.
		// RainbowOut is blocked only while an out-ramp is still running.
		if (isRainbowGradullyIn || !isMusicEnabled) {
			return;
		}

		Play ("gameplay_babypower", false);
			
		float deltaTime = Time.deltaTime;
		rainbowStep = 0;
		rainbowStep = deltaTime/rainbowChangeDurationIn;

		isRainbowGradullyIn = true;
		UpdateToggle();
	}

	/// <summary>
	/// Rainbows out. Segera kembalikan audio ke kondisi sebelumnya ketika rainbow
	/// </summary>
	public void RainbowOut() {
		if (isRainbowGradullyOut || !isMusicEnabled) {
			return;
		}

		float deltaTime = Time.deltaTime;
		rainbowStep = 0;
		rainbowStep = deltaTime/rainbowChangeDurationOut;

		isRainbowGradullyOut = true;
		UpdateToggle();
	}

	#region UI Sound Effect
	/// <summary>
	/// Uses the cached persistent instance rather than a one-shot, fetches its Rate parameter for
	/// UISaveUnlock_SetRate, and starts it only when it is not already playing.
	/// </summary>
	public void PlayUISafeUnlock() {
		if( !isSoundEnabled ) {
			return;
		}

		FMOD.Studio.EventInstance e = GetEventByName("menu_safeunlock");
		if (e == null) {
			return;
		}
		e.getParameter("Rate", out safe_unlock_rate);
		if (getPlaybackState(e) != FMOD.Studio.PLAYBACK_STATE.PLAYING) {
			e.start();
		}
	}

	/// <summary>
	/// Has no effect until PlayUISafeUnlock has fetched the parameter.
	/// </summary>
	public void UISaveUnlock_SetRate(float rate) {
		if (safe_unlock_rate != null) {
			safe_unlock_rate.setValue(rate);
		}
	}

	// TitleScreen's Logo animation
public void PlayLogo() {
	// Gated by the music flag, not the sound flag.
	if( !isMusicEnabled ) {
		return;
	}

	FMOD.Studio.EventInstance e = GetEventByName("menu_LogoSeqNormal");
	if (e == null) {
		return;
	}

	int logoPlayCount = PlayerPrefs.GetInt(KEY_LOGO_NORMAL_VOICE_COUNTER, 0);

	e.getParameter("Pitch", out logoPitchParameter);

	// The first 11 plays always take the else branch: the counter goes from 0 up to 11, because 10
	// > 10 is false. After that, about half of the plays set a random Pitch between 0.5 and 0.9
	// and leave the counter as it is.
	if (logoPlayCount > 10 && Random.value < 0.5f) {
		float rand = Random.Range(0.5f, 0.9f);
		logoPitchParameter.setValue(rand);
	} else {
		PlayerPrefs.SetInt(KEY_LOGO_NORMAL_VOICE_COUNTER, ++logoPlayCount);
	}

	if (getPlaybackState(e) != FMOD.Studio.PLAYBACK_STATE.PLAYING) {
		e.start();
			// Released right after start, so FMOD frees it once it finishes and GetEventByName
			// creates a new instance on a later call.
			e.release();
		}
	}
	#endregion

	/// <summary>
	/// When no ramp flag is set the component is disabled and Unity stops calling Update; each ramp
	/// starter calls this after setting its flag.
	/// </summary>
	void UpdateToggle() {
		if (!isDyingGradullyIn && !isDyingGradullyOut && !isRainbowGradullyIn && !isRainbowGradullyOut && !isLowhealthChangeDurationIn && !isLowhealthChangeDurationOut) {
			enabled = false;
		} else {
			enabled = true;
		}
	}

	/// <summary>
	/// Each flag pair drives one parameter up or down. The helpers clear the flag when they finish,
	/// and the next frame's UpdateToggle then turns the component off. A zero step skips the ramp.
	/// </summary>
	void Update() {
		UpdateToggle();

		if (isDyingGradullyIn && dyingStep != 0) {
			SetParameterGraduallyUp(musicGmeplaySlow, dyingStep, ref isDyingGradullyIn);
		}

		if (isDyingGradullyOut && dyingStep != 0) {
			SetParameterGraduallyDown(musicGmeplaySlow, dyingStep, ref isDyingGradullyOut);
		}

			if (isRainbowGradullyIn && rainbowStep != 0) {
				SetParameterGraduallyUp(musicGameplayFast, rainbowStep, ref isRainbowGradullyIn);
			}

		if (isRainbowGradullyOut && rainbowStep != 0) {
			SetParameterGraduallyDown(musicGameplayFast, rainbowStep, ref isRainbowGradullyOut);
		}

		if (isLowhealthChangeDurationIn && lowhealthStep != 0) {
			SetParameterGraduallyUp(musisGameplayLowHealth, lowhealthStep, ref isLowhealthChangeDurationIn);
		}

		if (isLowhealthChangeDurationOut && lowhealthStep != 0) {
			SetParameterGraduallyDown(musisGameplayLowHealth, lowhealthStep, ref isLowhealthChangeDurationOut);
		}
	}
	
	/// <summary>
	/// Adds step on each frame and ends the ramp when the value has reached 1, when it reads the
	/// same as last frame, or when setValue fails. For example, 0.98 plus 0.033 writes 1.013, and
	/// the next frame reads at least 1 and ends the ramp.
	/// </summary>
	void SetParameterGraduallyUp(FMOD.Studio.ParameterInstance par, float step, ref bool isToggle) {
		if (par == null) {
			Debug.LogError("AudioManager:SetParameterGraduallyUp - Parameter '"+par+"' is null.");
			isToggle = false;
			return;
		}

		float val;
		FMOD.RESULT result = CheckFmodError(par.getValue(out val));

		if (val >= 1 || val == gradullyUpTest) {
			isToggle = false;
			return;
		}

		gradullyUpTest = val;
		result = CheckFmodError(par.setValue(val+step));
		if (result != FMOD.RESULT.OK) {
			gradullyUpTest = float.MinValue;
			isToggle = false;
		}
	}

	/// <summary>
	/// Mirror of the up ramp toward 0. It resets gradullyDownTest on every exit, so the next
	/// down-ramp starts without an earlier read.
	/// </summary>
	void SetParameterGraduallyDown(FMOD.Studio.ParameterInstance par, float step, ref bool isToggle) {
		if (par == null) {
			Debug.LogError(GetType()+"==> Parameter "+par+" is null.");
			gradullyDownTest=float.MinValue;
			isToggle = false;
			return;
		}

		float val;
		FMOD.RESULT result = CheckFmodError(par.getValue(out val));

		if (val <= 0 || val == gradullyDownTest) {
			gradullyDownTest=float.MinValue;
			isToggle = false;
			return;
		}
		gradullyDownTest = val;
		result = CheckFmodError(par.setValue(val-step));
		if (result != FMOD.RESULT.OK) {
			gradullyDownTest=float.MinValue;
			isToggle = false;
		}
	}

	/// <summary>
	/// Sets Slow to 0 at once, with no ramp; the parameter handle must already have been fetched by
	/// GamePlayBMG.
	/// </summary>
	public void GamePlayBMG_Revive() {
		musicGmeplaySlow.setValue(0f);
	}
	
	public void GamePlayBMG_Rainbow(bool isToggle) {
		float val = isToggle ? 1f : 0f;
		musicGameplayFast.setValue(val);
	}

	/// <summary>
	/// Resumes a paused footstep instance rather than restarting it. Otherwise Play starts it as a
	/// stoppable persistent event.
	/// </summary>
	public void PlayBoyStepsAudio() {
		if( !isSoundEnabled ) {
			return;
		}

		if (isBoyStepPlaying) {
			return;
		}
		if (IsPaused("gameplay_footsteps")) {
			Resume("gameplay_footsteps");
		} else {
			Play("gameplay_footsteps", true);
		}
		isBoyStepPlaying = true;
	}

	public void PauseBoyStepsAudio() {
		if( !isSoundEnabled ) {
			return;
		}

		if (!isBoyStepPlaying) {
			return;
		}
		Pause("gameplay_footsteps");
		isBoyStepPlaying = false;
	}

	/// <summary>
	/// Clears the flag even while sound is off, so a later PlayBoyStepsAudio isn't blocked.
	/// </summary>
	public void StopBoyStepsAudio() {
		Stop("gameplay_footsteps");
		isBoyStepPlaying = false;
	}

	/// <summary>
	/// Activates the name of the character audio with. 
	/// if name is filled with a string.Empty,then it will use the name of the current active character (Usually used when loading the last character that paused.)
	/// </summary>
	public static void PlayCharacterAudio(string name = "")  {
		// An empty name means the active character's name is used.
		if (name == string.Empty) {
			name = CharacterManager.activeCharacter.name;
		}

		// The previous voice is always stopped, even when the name matches no case below. An
		// unknown name plays nothing and leaves currentCharacterAudio unchanged.
		if (currentCharacterAudio != UISoundEffect.NONE) {
			instance.StopUISound(currentCharacterAudio);
		}

		int randomInt =0;
		switch (name) {
		case "Koala Kim":
			// The integer overload of Random.Range excludes its upper bound, so Range(1, 4) yields
			// 1 to 3 and every branch can be chosen. currentCharacterAudio is set even when
			// PlayUISound returns early because sound is off.
			randomInt = UnityEngine.Random.Range(1, 4);
			if( randomInt == 1 ) {
				instance.PlayUISound(UISoundEffect.Character_koala04, true);
				currentCharacterAudio = UISoundEffect.Character_koala04;
			}
			else if( randomInt == 2 ) {
				instance.PlayUISound(UISoundEffect.Character_koala02, true);
				currentCharacterAudio = UISoundEffect.Character_koala02;
			}
			else if( randomInt == 3 ) {
				instance.PlayUISound(UISoundEffect.Character_koala03, true);
				currentCharacterAudio = UISoundEffect.Character_koala03;
			}
			break;

		case "Ting Ting":
			randomInt = UnityEngine.Random.Range(1, 5);
			if( randomInt == 1 ) {
				instance.PlayUISound(UISoundEffect.Character_Ting01, true);
				currentCharacterAudio = UISoundEffect.Character_Ting01;
			}
			else if( randomInt == 2 ) {
				instance.PlayUISound(UISoundEffect.Character_Ting02, true);
				currentCharacterAudio = UISoundEffect.Character_Ting02;
			}
			else if( randomInt == 3 ) {
				instance.PlayUISound(UISoundEffect.Character_Ting03, true);
				currentCharacterAudio = UISoundEffect.Character_Ting03;
			}
			else if( randomInt == 4 ) {
				instance.PlayUISound(UISoundEffect.Character_Ting04, true);
				currentCharacterAudio = UISoundEffect.Character_Ting04;
			}
			break;

		case "Turbo RV":
			randomInt = UnityEngine.Random.Range(1, 4);
			if( randomInt == 1 ) {
				instance.PlayUISound(UISoundEffect.Character_rv01, true);
				currentCharacterAudio = UISoundEffect.Character_rv01;
			}
			else if( randomInt == 2 ) {
				instance.PlayUISound(UISoundEffect.Character_rv02, true);
				currentCharacterAudio = UISoundEffect.Character_rv02;
			}
			else if( randomInt == 3 ) {
				instance.PlayUISound(UISoundEffect.Character_rv03, true);
				currentCharacterAudio = UISoundEffect.Character_rv03;
			}
			break;
			
		case "Fido Ruff":
			randomInt = UnityEngine.Random.Range(1, 4);
			if( randomInt == 1 ) {
				instance.PlayUISound(UISoundEffect.Character_fido01, true);
				currentCharacterAudio = UISoundEffect.Character_fido01;
			}
			else if( randomInt == 2 ) {
				instance.PlayUISound(UISoundEffect.Character_fido02, true);
				currentCharacterAudio = UISoundEffect.Character_fido02;
			}
			else if( randomInt == 3 ) {
				instance.PlayUISound(UISoundEffect.Character_fido06, true);
				currentCharacterAudio = UISoundEffect.Character_fido06;
			}
			break;
		case "Milkus Solo":
			randomInt = UnityEngine.Random.Range(1, 4);
			if( randomInt == 1 ) {
				instance.PlayUISound(UISoundEffect.Character_milkus01, true);
				currentCharacterAudio = UISoundEffect.Character_milkus01;
			}
			else if( randomInt == 2 ) {
				instance.PlayUISound(UISoundEffect.Character_milkus02, true);
				currentCharacterAudio = UISoundEffect.Character_milkus02;
			}
			else if( randomInt == 3 ) {
				instance.PlayUISound(UISoundEffect.Character_milkus04, true);
				currentCharacterAudio = UISoundEffect.Character_milkus04;
			}
			break;

		default:
			break;
		}
	}

	#region gameplay sound effect
	/// <summary>
	/// Coroutines keep running after UpdateToggle disables this component, so the delayed follow-up
	/// sound still starts.
	/// </summary>
	IEnumerator PlayLaserLoop(float delay) {
		yield return new WaitForSeconds(delay);
		Play("gameplay_laserloop", true);
	}

	IEnumerator PlayCowHeliLaser(float delay) {
		yield return new WaitForSeconds(delay);
		Play("gameplay_cowhelilaser", true);
	}

	IEnumerator PlayBigBounce(float delay) {
		yield return new WaitForSeconds(delay);
		PlayGamingSoundEffect(GamingSoundEffect.BigBounce);
	}

	/// <summary>
	/// Types not listed here leave effect as NONE, which PlayGamingSoundEffect only logs as not
	/// found.
	/// </summary>
	public void PlayMonsterHittedAudio (MonsterAudioType type) {
		GamingSoundEffect effect = GamingSoundEffect.NONE;

		if (type == MonsterAudioType.NONE) {return;}
		
		if (type == MonsterAudioType.Chicka_Small) {
			effect = GamingSoundEffect.ChickaDeathSmall;
		} else if (type == MonsterAudioType.Chicka_Normal) {
			effect = GamingSoundEffect.ChickenDie;
		} else if (type == MonsterAudioType.Chicka_Plode) {
			effect = GamingSoundEffect.ChickaDeathPlode;
		} else if (type == MonsterAudioType.Chicka_Big) {
			effect = GamingSoundEffect.ChickaDeathBig;
		} else if (type == MonsterAudioType.Chicka_BigBounce) {
			effect = GamingSoundEffect.ChickaBigBounce;
		}
		
		PlayGamingSoundEffect(effect);
	}
	#endregion

	public void StopAudiosExcludeCurrCharacterAudio( FMOD.Studio.STOP_MODE mode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT ) {
		if (stopablePlayingList == null || stopablePlayingList.Count == 0) {
			return;
		}

		// The character voice key is skipped here but still removed by the Clear below, so later
		// calls no longer see it as registered.
		for (int i = 0; i < stopablePlayingList.Count; i++) {
			if (currentCharacterAudio != UISoundEffect.NONE && uiSoundEffectDict.ContainsKey(currentCharacterAudio) &&
			    stopablePlayingList[i] == uiSoundEffectDict[currentCharacterAudio]) {
				continue;
			}
			Stop(stopablePlayingList[i]);
		}

		stopablePlayingList.Clear();
	}

	/// <summary>
	/// Matches by substring, so "gameplay_footsteps" is paused while "music_gameplay" is not,
	/// because it has no underscore after "gameplay".
	/// </summary>
	public void PauseAllGameEffectAudio() {
		pausedList.Clear();

		foreach (string key in eventDict.Keys) {
			if (key.Contains("gameplay_")) {
				Pause(key);
			}
		}
	}

	/// <summary>
	/// Once anything has been paused, this resumes every paused key in eventDict, not only the
	/// gameplay_ ones.
	/// </summary>
	public void ResumeAllGameEffectAudio() {
		if (pausedList.Count == 0) {
			return;
		}

		foreach (string key in eventDict.Keys) {
			Resume(key);
		}
	}

	#region Sound service
	/// <summary>
	/// UI sounds always go through PlayOneShot; isloop only decides whether the key is registered
	/// as stoppable.
	/// </summary>
	public void PlayUISound(UISoundEffect uiSound, bool isloop = false) {
		if( !isSoundEnabled ) {
			return;
		}
		
		if (uiSoundEffectDict.ContainsKey(uiSound)) {
			PlayOneShot(uiSoundEffectDict[uiSound], isloop);
		} else {
			Debug.Log (GetType()+"==>Can't find audio:"+uiSound.ToString());
		}
	}

	public void PlayEyesquish() {
		PlayUISound(UISoundEffect.Eyesquish);
	}
	
	public void PlayMechabird () {
		PlayUISound(UISoundEffect.Mechabird, true);
	}

	public void PlayRocket () {
		PlayUISound(UISoundEffect.Rocket);
	}

	/// <summary>
	/// Reaches only the latest handle cached for the key, which for one-shots is the most recent
	/// play.
	/// </summary>
	public void StopUISound (UISoundEffect uiSound) {
		if (uiSoundEffectDict.ContainsKey(uiSound)) {
			Stop(uiSoundEffectDict[uiSound]);
		}
	}

	public void StopRocket () {
		StopUISound(UISoundEffect.Rocket);
	}
	#endregion

	#region gaming sound
	public void PlayGamingSoundEffect(GamingSoundEffect sound, bool isLoop=false) {
		if( !isSoundEnabled ) {
			return;
		}

		switch (sound) {
			// The initiate sound plays as a one-shot and the loop follows 0.6 s later through
			// Play; CowHelilaser does the same after 1.1 s. LandMine plays GroundExplosion now and
			// BigBounce after 1.1 s.
			case GamingSoundEffect.Laser:
			PlayOneShot("gameplay_laserinitiate", isLoop);
			StartCoroutine(PlayLaserLoop(0.6f));
				break;
			case GamingSoundEffect.CowHelilaser:
			PlayOneShot("gameplay_cowhelilaserinitiate", isLoop);
			StartCoroutine(PlayCowHeliLaser(1.1f));
				break;
			case GamingSoundEffect.LandMine:
			PlayGamingSoundEffect(GamingSoundEffect.GroundExplosion);
			StartCoroutine(PlayBigBounce(1.1f));
				break;
			default:
				if (gamingSoundEffectDict.ContainsKey(sound)) {
					switch(sound) {
						// These six effects use a persistent instance that isn't restarted while
						// playing and is always registered as stoppable, whatever isLoop says.
						case GamingSoundEffect.TankEngine:
						case GamingSoundEffect.TankGun:
						case GamingSoundEffect.LuluWalk:
						case GamingSoundEffect.HeartBeat:
						case GamingSoundEffect.CowHeliHover:
						case GamingSoundEffect.LaserPandaLaserLoop:
							Play(gamingSoundEffectDict[sound], true);
							break;
						default:
							PlayOneShot(gamingSoundEffectDict[sound], isLoop);
							break;
					}
				} else {
					Debug.Log (GetType()+"==>Can't find audio: "+sound.ToString());
				}
				break;
		}
	}

	public void StopGamingSoundEffect (GamingSoundEffect sound) {
		switch (sound) {
			case GamingSoundEffect.NONE:
				break;
			// Goes through StopBoyStepsAudio so isBoyStepPlaying is cleared as well; Laser and
			// CowHelilaser stop both their initiate and loop keys.
			case GamingSoundEffect.BoySteps:
				StopBoyStepsAudio();
				break;
			case GamingSoundEffect.Laser:
			Stop("gameplay_laserinitiate");
			Stop("gameplay_laserloop");
				break;
			case GamingSoundEffect.CowHelilaser:
			Stop("gameplay_cowhelilaser");
			Stop("gameplay_cowhelilaserinitiate");
				break;
			default:
				if (gamingSoundEffectDict.ContainsKey(sound)) {
					Stop(gamingSoundEffectDict[sound]);
				} else {
					Debug.Log (GetType()+"==>Can't find audio: "+sound.ToString());
				}
				break;
		}
	}
	#endregion

	#region initialize databases
	void InitUISoundEffectDict () {
		uiSoundEffectDict.Add(UISoundEffect.Eyesquish,		 "titlescreen_eyesquish");
		uiSoundEffectDict.Add(UISoundEffect.Mechabird,		 "titlescreen_mechabird");
		uiSoundEffectDict.Add(UISoundEffect.Rocket,			 "titlescreen_rocket");
		uiSoundEffectDict.Add(UISoundEffect.MenuClick1,	 "menu_click1");
		uiSoundEffectDict.Add(UISoundEffect.MenuClick2,	 "menu_click2");
		uiSoundEffectDict.Add(UISoundEffect.MenuClick3,	 "menu_click3");
		uiSoundEffectDict.Add(UISoundEffect.MenuFalling,	 "menu_falling");
		uiSoundEffectDict.Add(UISoundEffect.MenuHeighScore, "menu_highscore");
		uiSoundEffectDict.Add(UISoundEffect.MenuRising,	 "menu_rising");
		uiSoundEffectDict.Add(UISoundEffect.MenuSmack,		 "menu_smack");
		uiSoundEffectDict.Add(UISoundEffect.TitleBuilding,	 "titlescreen_openingsfx");
		uiSoundEffectDict.Add(UISoundEffect.TitleSmash,	 "titlescreen_pokesmash");

		uiSoundEffectDict.Add(UISoundEffect.DadSpeech,		 "gameplay_dad");
		uiSoundEffectDict.Add(UISoundEffect.Babyuhhuh,		 "gameplay_babyuhhuh");
		uiSoundEffectDict.Add(UISoundEffect.MenuCardUnlock, "menu_cardunlock");
		uiSoundEffectDict.Add(UISoundEffect.MenuSafeUnlock, "menu_safeunlock");
		uiSoundEffectDict.Add(UISoundEffect.CardGiftPop, "menu_gift");

		// titlescreen logo animation audio
		uiSoundEffectDict.Add(UISoundEffect.Logo, "menu_LogoSeqNormal");

		//CHARACTER SOUND
		uiSoundEffectDict.Add(UISoundEffect.Character_koala02,"menu_Koala02");
		uiSoundEffectDict.Add(UISoundEffect.Character_koala03,"menu_Koala03");
		uiSoundEffectDict.Add(UISoundEffect.Character_koala04,"menu_Koala04");
		uiSoundEffectDict.Add(UISoundEffect.Character_Ting01,	"menu_Ting01");
		uiSoundEffectDict.Add(UISoundEffect.Character_Ting02,	"menu_Ting02");
		uiSoundEffectDict.Add(UISoundEffect.Character_Ting03,	"menu_Ting03");
		uiSoundEffectDict.Add(UISoundEffect.Character_Ting04,	"menu_Ting04");
		uiSoundEffectDict.Add(UISoundEffect.Character_rv01,	"menu_rv01");
		uiSoundEffectDict.Add(UISoundEffect.Character_rv02,	"menu_rv02");
		uiSoundEffectDict.Add(UISoundEffect.Character_rv03,	"menu_rv03");
		uiSoundEffectDict.Add(UISoundEffect.Character_milkus01, "menu_milkus01");
		uiSoundEffectDict.Add(UISoundEffect.Character_milkus02, "menu_milkus02");
		uiSoundEffectDict.Add(UISoundEffect.Character_milkus04, "menu_milkus04");
		uiSoundEffectDict.Add(UISoundEffect.Character_fido01, "menu_fido01");
		uiSoundEffectDict.Add(UISoundEffect.Character_fido02, "menu_fido02");
		uiSoundEffectDict.Add(UISoundEffect.Character_fido06, "menu_fido06");
	}

	void InitGamingSoundEffectDict () {
		gamingSoundEffectDict.Add(GamingSoundEffect.Particles,			"gameplay_particle");
		gamingSoundEffectDict.Add(GamingSoundEffect.Coins,				"gameplay_coin");
		gamingSoundEffectDict.Add(GamingSoundEffect.Cow,				"gameplay_cowmoo");
		gamingSoundEffectDict.Add(GamingSoundEffect.BaseballHit,		"gameplay_baseballconnect");
		// BaseballHit, ChickenHelment and TankLand share "gameplay_baseballconnect", so they share
		// one cache slot: stopping any of them stops the latest instance under that key.
		gamingSoundEffectDict.Add(GamingSoundEffect.ChickenHelment,	"gameplay_baseballconnect");
		gamingSoundEffectDict.Add(GamingSoundEffect.BoyLanding,		"gameplay_babyfall");
		gamingSoundEffectDict.Add(GamingSoundEffect.BoyFlying,			"gameplay_babyflying");
		gamingSoundEffectDict.Add(GamingSoundEffect.HeartBeat,			"gameplay_heartbeat");
		gamingSoundEffectDict.Add(GamingSoundEffect.Error,				"gameplay_error");
		gamingSoundEffectDict.Add(GamingSoundEffect.SharkCrunch,		"gameplay_dragoncrunch");
		gamingSoundEffectDict.Add(GamingSoundEffect.WeaponSwing,		"gameplay_weaponswing");
		gamingSoundEffectDict.Add(GamingSoundEffect.Weaponconnect,		"gameplay_weaponconnect");
		gamingSoundEffectDict.Add(GamingSoundEffect.BigGun,			"gameplay_biggun");
		gamingSoundEffectDict.Add(GamingSoundEffect.GroundExplosion,	"gameplay_groundexplosion");
		gamingSoundEffectDict.Add(GamingSoundEffect.TankEngine,		"gameplay_tankengine");
		gamingSoundEffectDict.Add(GamingSoundEffect.TankGun,			"gameplay_tankgun");
		gamingSoundEffectDict.Add(GamingSoundEffect.TankLand,			"gameplay_baseballconnect");
		gamingSoundEffectDict.Add(GamingSoundEffect.LuluSpawn,			"gameplay_lulugrow");
		gamingSoundEffectDict.Add(GamingSoundEffect.LuluWalk,			"gameplay_luluwalking");
		gamingSoundEffectDict.Add(GamingSoundEffect.LuluEat,			"gameplay_lulugulp");
		gamingSoundEffectDict.Add(GamingSoundEffect.PetVanish,			"gameplay_vanish");
		gamingSoundEffectDict.Add(GamingSoundEffect.BoySteps,			"gameplay_footsteps");

		gamingSoundEffectDict.Add(GamingSoundEffect.MultiLaser,		"gameplay_multilaser");
		gamingSoundEffectDict.Add(GamingSoundEffect.HammerTime,		"gameplay_hammertime");

		gamingSoundEffectDict.Add(GamingSoundEffect.ReviveBottleSuck,	"gameplay_revivebottlesuck");
		gamingSoundEffectDict.Add(GamingSoundEffect.ReviveGetup,		"gameplay_revivegetup");
		
		gamingSoundEffectDict.Add(GamingSoundEffect.CowHeliexplode,	"gameplay_cowheliexplode");
		gamingSoundEffectDict.Add(GamingSoundEffect.CowHeliHover,		"gameplay_cowhelihover");
		gamingSoundEffectDict.Add(GamingSoundEffect.CowHelilaser,		"gameplay_cowhelilaserinitiate");
		
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaLaserBottom,	"gameplay_lasereyepandabeam1");
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaLaserTop,	"gameplay_lasereyepandabeam2");
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaLaserLoop,	"gameplay_lasereyepandaloop");
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaSmash,	"gameplay_lasereyepandasmash");
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaStomp,	"gameplay_lasereyepandastomp");
		gamingSoundEffectDict.Add(GamingSoundEffect.LaserPandaAppear,	"gameplay_wildlasereyepandaappears");
		gamingSoundEffectDict.Add(GamingSoundEffect.PropBounce,		"gameplay_propbounce");

		gamingSoundEffectDict.Add(GamingSoundEffect.ChickenDie,		"gameplay_chickadeath");
		gamingSoundEffectDict.Add(GamingSoundEffect.ChickaDeathPlode,		"gameplay_chickadeathplode");
		gamingSoundEffectDict.Add(GamingSoundEffect.ChickaDeathSmall,		"gameplay_chickadeathsmall");
		gamingSoundEffectDict.Add(GamingSoundEffect.ChickaDeathBig,		"gameplay_chickadeathbig");
		gamingSoundEffectDict.Add(GamingSoundEffect.ChickaBigBounce,		"gameplay_chickabigbounce");

		gamingSoundEffectDict.Add(GamingSoundEffect.DrinkMilk,			"gameplay_milk");
		gamingSoundEffectDict.Add(GamingSoundEffect.EatCandy,			"gameplay_candy");
		gamingSoundEffectDict.Add(GamingSoundEffect.BabyHurt,			"gameplay_babyhurt");
		gamingSoundEffectDict.Add(GamingSoundEffect.BabyJump,			"gameplay_babyjump");

		gamingSoundEffectDict.Add(GamingSoundEffect.LaserLockTarget,	"gameplay_laserlock");
		gamingSoundEffectDict.Add(GamingSoundEffect.BigBounce,	"gameplay_bigbounce");
	}

	void InitDatabase () {
		TextAsset tA = Resources.Load(FILENAME_AUDIO_DB) as TextAsset;
		string[] eachRow = CSVHelper.SplitCsvToRows(tA, false, false);
		
		// Starts at 1 to skip the header row. Rows with fewer than two fields are dropped, and
		// rows with an empty id or path are logged but still added.
		for (int i = 1; i < eachRow.Length; i++) {
			string[] data = CSVHelper.SplitCsvRow(eachRow[i]);
			if (data.Length < 2) { continue; }

			FMODAsset a = ScriptableObject.CreateInstance("FMODAsset") as FMODAsset;
			if (string.IsNullOrEmpty(data[0]) || string.IsNullOrEmpty(data[1])) {
				Debug.LogError (GetType()+"==> Get incorrect information in : AudioDatabase.csv line: "+i);
			}
			a.id = data[0];
			a.path = data[1];

			assetList.Add(a);
		}

		if (assetList != null && assetList.Count > 0) {
			for (int i = 0; i < assetList.Count; i++) {
				// The key is the last piece of the path split on "/", so a path such as
				// a/b/menu_click1 gives the key menu_click1.
				string[] s = CSVHelper.GetStringArrayBy(assetList[i].path, "/");
				int l = s.Length;
				if (l == 0) {
					continue;
				}

				string fileName = s[l-1];
				if (assetDict.ContainsKey(fileName)) {
					Debug.Log (GetType()+"==> dupicated audio name: "+fileName);
				} else {
					assetDict.Add(fileName, assetList[i]);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Writes the backing fields directly, so unlike the properties it neither starts menu music
	/// nor stops anything.
	/// </summary>
	void SetIsAudioEnabled ( bool isEnabled ) {
		instance._isMusicEnabled = isEnabled;
		PlayerPrefs.SetInt( KEY_MUSIC_ENABLED, _isMusicEnabled ? 1 : 0 );
		instance._isSoundEnabled = isEnabled;
		PlayerPrefs.SetInt( KEY_SOUND_ENABLED, _isSoundEnabled ? 1 : 0 );
	}

	/// <summary>
	/// Removes only the logo counter; the music and sound preferences stay.
	/// </summary>
	public static void DeleteKeys () {
		PlayerPrefs.DeleteKey( KEY_LOGO_NORMAL_VOICE_COUNTER );
	}
}
