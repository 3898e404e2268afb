using UnityEngine;

/// <summary>
/// Base of everything the character, the card skills and the pets can run into. collideType tells
/// the toucher how to treat it (BoyController, SkillDamage.DoEncounter), and collectedValue is what
/// a collectable is worth (ScoreSystem.DoScoreCollision).
/// </summary>
public class CollidableObjects : MonoBehaviour
{
	public CollideType collideType = CollideType.Undefine;
	public int collectedValue = 1;
}
