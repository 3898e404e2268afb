// Stands in for the FMOD Studio Unity integration's FMODAsset: the asset naming one FMOD event,
// by its id and its path (e.g. "event:/menu/menu_click1").
using UnityEngine;

public class FMODAsset : ScriptableObject
{
	public string id;
	public string path;
}
