using System.Collections.Generic;

/// <summary>
/// A land pattern read from its file: its objects and its length along x (the footer row's second
/// field).
/// </summary>
public class PatternInfo
{
	public List<PatternObject> patternObjects;
	public float patternLength;

	public PatternInfo(List<PatternObject> objects, float length)
	{
		patternObjects = objects ?? new List<PatternObject>();
		patternLength = length;
	}
}
