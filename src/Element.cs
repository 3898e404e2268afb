/*
 * Seven elements, from Normal at zero to NoElement at six.
 */
using UnityEngine;

public enum Element{
	Normal,
	Fire,
	Water,
	Wood,
	Dark,
	Tech,
	NoElement
}
