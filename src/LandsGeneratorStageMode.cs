/*
 * Drives the land generator from the current stage's settings: Awake publishes this object as the
 * static instance, and ChangeWorldData copies height-shift, gap, road-length and pattern values
 * from StageManager.currentStage into the shared generator state.
 */
using UnityEngine;

public class LandsGeneratorStageMode : LandsGenerator
{
    public static LandsGeneratorStageMode instance;
    
    protected override void Awake()
    {
        instance = this;
    }

    protected override void ChangeWorldData(string selectedWorld)
    {
        // An empty selection falls back to the city world.
        if (selectedWorld == string.Empty)
        {
            selectedWorld = "city";
        }

        LandsGenerator.curWorld = selectedWorld;

        if(StageManager.instance)
        {
            Vector3 v = StageManager.currentStage.shiftAndGap;
            // A zero y or z component in shiftAndGap turns off height shift or gaps respectively.
            LandsGenerator.isCurWorldNoHeightShift = v.y == 0;
            LandsGenerator.isCurWorldNoGap = v.z == 0;

            this.minRoadSize = StageManager.currentStage.minRoadLength;
            this.roadSize = StageManager.currentStage.roadLength + 1;

            this.patterns = StageManager.currentStage.patterns;
        }
        else
        {
            Debug.LogError("LandsGeneratorStageMode:ChangeWorldData - StageManager is disable, but called by " + name);
            // Without a stage manager, both flags are cleared.
            LandsGenerator.isCurWorldNoGap = false;
            LandsGenerator.isCurWorldNoHeightShift = false;
        }
    }
    
    public override void ResetToCity()
    {
        LandsGenerator.curWorld = "city";
        StageManager.SelectStage("city");
    }
}
