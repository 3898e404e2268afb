using UnityEngine;

/// <summary>
/// Marks the character's icon on the game's progress bar; UIGamePlay keeps a reference to it. The
/// bar itself is filled by UIProgress.
/// </summary>
public class BoyProgress : MonoBehaviour
{
}
