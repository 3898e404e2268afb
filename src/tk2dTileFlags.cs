using UnityEngine;

/// <summary>
/// Tile flags.
/// </summary>
[System.Flags]
public enum tk2dTileFlags {
	None = 0,
	/// <summary>
	/// Flags occupy only bits 24 to 26 and can be OR-ed: FlipX | Rot90 is 0x05000000.
	/// </summary>
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
