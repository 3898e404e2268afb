/*
 * Four pet actions numbered zero to three, starting with Run.
 */
using UnityEngine;

public enum PetAction{
	Run,
	Jump,
	Fall,
	Attack,
}
