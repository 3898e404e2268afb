using UnityEngine;

/// <summary>
/// Marks the game-play UI's event holder (UIGamePlay's "Camera/EventHolder"), which a tutorial
/// page turns on and never strips of its panel.
/// </summary>
public class EventHolder : MonoBehaviour
{
	private static GameObject _go;

	/// <summary>
	/// Falls back to the holder UIGamePlay found, for when this object started inactive and has not
	/// woken.
	/// </summary>
	public static GameObject go
	{
		get { return _go != null ? _go : UIGamePlay.eventHolderGO; }
	}

	void Awake()
	{
		_go = gameObject;
	}
}
