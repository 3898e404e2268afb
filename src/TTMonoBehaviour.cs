using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The always-present object that runs coroutines for others, so they go on while the object
/// that started them is hidden or destroyed. It makes itself on first use and lives across scene
/// loads.
///
/// A coroutine can be given a name and a duration: while a named coroutine's duration runs, a
/// second start under that name is refused (unless it asks to restart, which stops the running
/// ones first), and BreakAll(name) stops every coroutine of that name.
/// </summary>
public class TTMonoBehaviour : MonoBehaviour
{
	private static TTMonoBehaviour _instance;

	public static TTMonoBehaviour instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("TTMonoBehaviour");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TTMonoBehaviour>();
			}
			return _instance;
		}
	}

	class NamedRoutine
	{
		public string name;
		public float busyUntil;
		public bool stopped;
	}

	private readonly List<NamedRoutine> namedRoutines = new List<NamedRoutine>();

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
	}

	/// <summary>
	/// Starts routine under a name. Returns null, starting nothing, while another routine of that
	/// name is within its duration and restart is false.
	/// </summary>
	public Coroutine StartCoroutine(IEnumerator routine, string name, float duration, bool restart = false)
	{
		if (restart)
		{
			BreakAll(name);
		}
		else
		{
			foreach (NamedRoutine r in namedRoutines)
			{
				if (r.name == name && Time.time < r.busyUntil) return null;
			}
		}

		NamedRoutine named = new NamedRoutine { name = name, busyUntil = Time.time + duration };
		namedRoutines.Add(named);
		return StartCoroutine(RunNamed(routine, named));
	}

	/// <summary>
	/// Stops every coroutine started under this name; they run no further step.
	/// </summary>
	public void BreakAll(string name)
	{
		for (int i = namedRoutines.Count - 1; i >= 0; i--)
		{
			if (namedRoutines[i].name == name)
			{
				namedRoutines[i].stopped = true;
				namedRoutines.RemoveAt(i);
			}
		}
	}

	IEnumerator RunNamed(IEnumerator routine, NamedRoutine named)
	{
		// The routine is stepped here, so a stopped one is simply not stepped again.
		while (!named.stopped && routine.MoveNext())
		{
			yield return routine.Current;
		}
		namedRoutines.Remove(named);
	}
}
