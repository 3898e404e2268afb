// Stands in for the FMOD Studio Unity integration's FMOD_StudioSystem, the sound device: it is
// initialised as soon as it is made, and GetEvent makes a new event instance for an event (by id
// or by FMODAsset). Nothing is heard.
public class FMOD_StudioSystem
{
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
		return new FMOD.Studio.EventInstance(id, null);
	}

	public FMOD.Studio.EventInstance GetEvent(FMODAsset asset)
	{
		if (asset == null)
			return null;
		return new FMOD.Studio.EventInstance(asset.id, asset.path);
	}
}
