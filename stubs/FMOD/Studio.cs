// Stands in for FMOD Studio's low-level API (namespace FMOD, FMOD.Studio): result codes, and event
// instances that keep their playback state, pause flag and parameters. Nothing is heard. An
// instance is valid until it is both released and stopped; calls on an invalid one answer
// ERR_INVALID_HANDLE.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
	public enum RESULT { OK = 0, ERR_INVALID_HANDLE = 30 }
}

namespace FMOD.Studio
{
	/// <summary>
	/// FMOD's enum also has STARTING, STOPPING and SUSTAINING; this stub has neither.
	/// </summary>
	public enum PLAYBACK_STATE { PLAYING, STOPPED }

	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	public static class UnityUtil
	{
		public static void ERRCHECK(RESULT result)
		{
			if (result != RESULT.OK)
				Debug.LogError("FMOD error: " + result);
		}
	}

	public class EventInstance
	{
		public readonly string id;
		public readonly string path;

		PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
		bool paused;
		bool released;
		readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();

		public EventInstance(string id, string path)
		{
			this.id = id;
			this.path = path;
		}

		public bool isValid()
		{
			return !(released && state == PLAYBACK_STATE.STOPPED);
		}

		public RESULT start()
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			state = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			// Mode is ignored and the state turns STOPPED at once, unlike FMOD, where ALLOWFADEOUT
			// first fades out (STOPPING).
			state = PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		public RESULT release()
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			released = true;
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			state = this.state;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setPaused(bool paused)
		{
			if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
			this.paused = paused;
			return RESULT.OK;
		}

		public RESULT getPaused(out bool paused)
		{
			paused = this.paused;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT getParameter(string name, out ParameterInstance parameter)
		{
			if (!isValid()) { parameter = null; return RESULT.ERR_INVALID_HANDLE; }
			if (!parameters.TryGetValue(name, out parameter))
				parameters[name] = parameter = new ParameterInstance(name);
			return RESULT.OK;
		}
	}

	public class ParameterInstance
	{
		public readonly string name;
		float value;

		public ParameterInstance(string name)
		{
			this.name = name;
		}

		public RESULT getValue(out float value)
		{
			value = this.value;
			return RESULT.OK;
		}

		public RESULT setValue(float value)
		{
			this.value = value;
			return RESULT.OK;
		}
	}
}
