using System;
using UnityEngine;

/// <summary>
/// One object of a land pattern file. A row is
/// prefabName,posX,posY,posZ,angleX,angleY,angleZ,scaleX,scaleY,scaleZ,bundleName,poolName
/// (the order LandsGenerator reads);
/// missing numbers are 0, and a zero angle or scale leaves the prefab's own. Objects sort by x, so
/// a pattern spawns from its start to its end.
/// </summary>
public class PatternObject : IComparable<PatternObject>
{
	public string prefabName;
	public string bundleName;
	public string poolName;
	public Vector3 position;
	public Vector3 angle;
	public Vector3 scale;

	public PatternObject(string[] parts)
	{
		prefabName = Part(parts, 0).Trim();
		position = new Vector3(Number(parts, 1), Number(parts, 2), Number(parts, 3));
		angle = new Vector3(Number(parts, 4), Number(parts, 5), Number(parts, 6));
		scale = new Vector3(Number(parts, 7), Number(parts, 8), Number(parts, 9));
		bundleName = Part(parts, 10).Trim();
		poolName = Part(parts, 11).Trim();
	}

	public PatternObject(PatternObject other)
	{
		prefabName = other.prefabName;
		bundleName = other.bundleName;
		poolName = other.poolName;
		position = other.position;
		angle = other.angle;
		scale = other.scale;
	}

	private static string Part(string[] parts, int i)
	{
		return (i < parts.Length && parts[i] != null) ? parts[i] : string.Empty;
	}

	private static float Number(string[] parts, int i)
	{
		return CSVHelper.GetFloat(Part(parts, i), 0f);
	}

	public int CompareTo(PatternObject other)
	{
		if (other == null)
		{
			return 1;
		}
		int byX = position.x.CompareTo(other.position.x);
		return byX != 0 ? byX : position.y.CompareTo(other.position.y);
	}
}
