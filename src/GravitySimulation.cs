/*
 * Three gravity modes; Normal is zero and therefore the default value.
 */
using UnityEngine;

public enum GravitySimulation{
	
	Normal,
	Moon,
	Underwater
}
