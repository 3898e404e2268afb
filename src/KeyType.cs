/*
 * Three key kinds numbered zero to two, starting with Magnifier.
 */
using UnityEngine;

public enum KeyType{
	Magnifier,
	Key,
	GoldenKey
}
