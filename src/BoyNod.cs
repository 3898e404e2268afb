/*
 * Start caches this object's Animator in a static field so the static DoNod can play it from
 * anywhere.
 */
using UnityEngine;

public class BoyNod : MonoBehaviour 
{
	public static Animator anim;

	void Start () 
	{
		anim = GetComponent<Animator>();
	}

	public static void DoNod()
	{
		anim.Play("boy_nod");
	}
}
