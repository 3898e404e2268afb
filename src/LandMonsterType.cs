/// <summary>
/// The monster kinds as the land AI names them. MonsterStats.monsterType is a MonsterType, so each
/// name here is the MonsterType it stands for: a normal land monster is MonsterType.Land.
/// </summary>
public static class LandMonsterType
{
	public const MonsterType normal = MonsterType.Land;
}
