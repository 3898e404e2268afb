// Stands in for the FMOD Studio Unity integration's FMOD_StudioSystem, the sound device: it is
// initialised as soon as it is made, and GetEvent makes a new event instance for an event (by id
// or by FMODAsset), kept in events. Nothing is heard.
public class FMOD_StudioSystem
{
	/// <summary>The event instances made, oldest first (what the sound device was given).</summary>
	public readonly System.Collections.Generic.List<FMOD.Studio.EventInstance> events = new System.Collections.Generic.List<FMOD.Studio.EventInstance>();

	static FMOD_StudioSystem _instance;

	public static FMOD_StudioSystem instance
	{
		get
		{
			if (_instance == null)
				_instance = new FMOD_StudioSystem();
			return _instance;
		}
	}

	public bool isInitialized { get; private set; }

	FMOD_StudioSystem()
	{
		isInitialized = true;
	}

	public FMOD.Studio.EventInstance GetEvent(string id)
	{
		var e = new FMOD.Studio.EventInstance(id, null);
		events.Add(e);
		return e;
	}

	public FMOD.Studio.EventInstance GetEvent(FMODAsset asset)
	{
		if (asset == null)
			return null;
		var e = new FMOD.Studio.EventInstance(asset.id, asset.path);
		events.Add(e);
		return e;
	}
}
