/*
 * Sizes run Large 0, Medium 1 and Small 2, so Large is the default.
 */
using UnityEngine;

public enum PetSize{
	Large,
	Medium,
	Small,
}
