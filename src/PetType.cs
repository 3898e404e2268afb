/*
 * Three pet kinds: Walker is zero, Flyer is one and Rider is two.
 */
using UnityEngine;

public enum PetType{
	Walker,
	Flyer,
	Rider
}
