/*
 * Loads a grid of missions from a CSV text resource when the component wakes, and serves them
 * through static lookups by row and column. Awake builds a map from hint text to target names,
 * sets the static instance, then calls Read, which fills the static array and counts the non-empty
 * cells. isReady turns true once at least one mission has been counted. GetMission logs a warning
 * and returns null when no grid cell exists at the given indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionDatabase : MonoBehaviour
{
    public static MissionDatabase instance = null;
    /// <summary>
    /// Rows match the CSV lines after the header, and columns match the header cells minus the
    /// first; a null cell means there is no mission there.
    /// </summary>
    private static Mission[,] missions;
    public static int missionsTotal;
    /// <summary>
    /// Maps each hint text to the target names it applies to; "Enemy" appears under two hints, so a
    /// search by target can match more than one hint.
    /// </summary>
    private static Dictionary<string, List<string>> _hintDicBasedOnTarget;
    public static bool isReady { get { return missionsTotal > 0; } }
    public static Dictionary<string, List<string>> hintDicBasedOnTarget
    {
        get { return _hintDicBasedOnTarget; }
    }
    protected readonly string
        HINT_ATTACK_WHITH_CARDS = "Attack with cards",
        HINT_JUMP = "Time your jump",
        HINT_PANDA = "Aim its hand",
        HINT_WEAK_BLUE = "Weak against blue cards",
        HINT_WEAK_GREEN = "Weak against green cards",
        HINT_WEAK_FIRE = "Weak against fire cards",
        HINT_WEAK_BLACK = "Weak against black cards",
        HINT_WEAK_WITHE = "Weak against white cards",
        HINT_KILL_CHICK = "They look innocent",
        HINT_ATTACK_WITH_JUMP_OR_CARD = "Jump on top or attack with cards",
        HINT_BOSS = "Stay focus",
        HINT_LOVE_LETTER = "Keep your eyes open",
        HINT_USE_CARD = "Use you cards",
        HINT_TO_ALL_ENEMY = "Do everything you can to kill them";
    void Awake()
	{
        _hintDicBasedOnTarget = new Dictionary<string, List<string>>
        {
            { HINT_WEAK_BLUE, new List<string> { "Chicka Mummy" } },
            { HINT_WEAK_GREEN, new List<string> { "IceChicken" } },
            { HINT_KILL_CHICK, new List<string> { "Chick" } },
            { HINT_WEAK_BLACK, new List<string> { "Tech Chicka" } },
            { HINT_WEAK_WITHE, new List<string> { "Chicka BabyZombie" } },
            { HINT_WEAK_FIRE, new List<string> { "PeaChicka" } },
            { HINT_ATTACK_WHITH_CARDS, new List<string> { "Enemy", "Chicka Truck" } },
            { HINT_ATTACK_WITH_JUMP_OR_CARD, new List<string> { "Cow" } },
            { HINT_PANDA, new List<string> { "Panda" } },
            { HINT_BOSS, new List<string> { "King", "IceChickaBoss" } },
            { HINT_LOVE_LETTER, new List<string> { "LoveLetter-Send", "LoveLetter-Collect" } },
            { HINT_JUMP, new List<string> { "Coin", "Particle", "Candy" } },
            { HINT_USE_CARD, new List<string> { "Card" } },
            { HINT_TO_ALL_ENEMY, new List<string> { "Enemy" } }
        };
		instance = this;
        Read();
	}

	public static Mission GetMission(Vector2 v)
    {
        // The casts truncate toward zero, so (2.9, 1.5) reads cell [2, 1].
        return GetMission((int)v.x, (int)v.y);
    }

    public static Mission GetMission(int x, int y)
    {
        // Negative or too-large indices, or a call made before Read has filled the array, throw an
        // exception that is caught here.
        try
        {
            return missions[x, y];
        }
        catch
        {
            Debug.LogWarning("MissionDatabase:GetMission - Cannot find mission of (" + x + "," + y + ")");
            return null;
        }
    }

    private void Read()
    {
        var data = Resources.Load("MissionDatabase") as TextAsset;
        var lines = CSVHelper.SplitCsvToRows(data, true, false);
        var firstLine = CSVHelper.SplitCsvRow(lines[0]);
        // The first header cell and the first cell of each row are labels, so both dimensions drop
        // one; a header with four cells gives three columns.
        missions = new Mission[lines.Length - 1, firstLine.Length - 1];
        for (int l = 1, linesLength = lines.Length; l < linesLength; l++)
        {
            var line = CSVHelper.SplitCsvRow(lines[l]);
            // skip empty line
            if (line.Length > 1)
            {
                // The loop stops before each row's last cell, so a five-cell row fills array
                // columns 0 to 2 from cells 1 to 3.
                for (int col = 1, lineLength = line.Length - 1; col < lineLength; col++)
                {
                    if (string.IsNullOrEmpty(line[col]))
                    {
                        missions[l - 1, col - 1] = null;
                    }
                    else
                    {
                        // Each Mission is given its own row and column indices along with the cell
                        // text.
                        missions[l - 1, col - 1] = new Mission(l - 1, col - 1, line[col]);
                        missionsTotal++;
                    }
                }
            }
        }
    }

    [ContextMenu("PrintMissions")]
    void PrintMissions()
    {
        Debug.Log(string.Format("Total {0} missions:", missionsTotal));
        // Walks the grid row by row and logs only the cells that hold a mission.
        for (int l = 0, xLength = missions.GetLength(0); l < xLength; l++)
        {
            for (int col = 0, missionLength = missions.GetLength(1); col < missionLength; col++)
            {
                if (missions[l, col] != null)
                    Debug.Log(missions[l, col]);
            }
        }
    }
}
