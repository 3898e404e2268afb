/*
 * Four treasure kinds; ClothesBag is zero and the boxes are one through three.
 */
using UnityEngine;

public enum TreasureType{
	ClothesBag,
	TreasureBox1,
	TreasureBox2,
	TreasureBox3
}
