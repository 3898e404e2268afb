/*
 * Three lowercase sky kinds; city is zero and the default.
 */
using UnityEngine;

public enum SkyType
{
	city,
    desert,
	graveyard,
}
