/*
 * Skill subclass with no behaviour of its own; its Awake is empty.
 */
using UnityEngine;

public class Milk : Skill {
	private void Awake() 
	{
	}
}
