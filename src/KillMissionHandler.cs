/*
 * Tracks a kill mission's progress in two modes. Normal missions add one per matching collision
 * report. The "Enemies in a row" streak takes its count from an integer report and is zeroed by
 * MissionResetSpree.
 */
using UnityEngine;



public class KillMissionHandler : MissionHandler
{
    public bool inARow;
    protected override void Init()
    {
        base.Init();

        myKeyword = MissionExcuteKeyword.KillTarget;
    }
    
    protected override void Start(){
        base.Start();
        
        inARow = mission.missionObject == "Enemies in a row";
    }
    
    public override string GetDescriptionOrCompletedBrief(string numStr)
    {
        return StringHelper.Localize("Kill {0} {1}", numStr, StringHelper.LocalizePlural(mission.missionObject.ToLower(), mission.difficulty));
    }
    
    public void MissionResetSpree(){
        if(inARow){
            progress = 0;
            UpdateProgressText();
        }
    }
    
    public override void DoMission(MissionExcuteKeyword key, CollideType cType, string name)
    {
        // Streak missions ignore collision reports and count only through the integer overload.
        if(inARow) return;
        
        // Generic "Enemy" or "Prop" missions count any collision of that type, whatever the
        // object's own name.
        if(mission.missionObject == "Enemy" && cType == CollideType.Enemy){
            name = mission.missionObject;
        }
        else if(mission.missionObject == "Prop" && cType == CollideType.Prop){
            name = mission.missionObject;
        }

        // Keeps the text before the first '(', so "Barrel(Clone)" becomes "Barrel" and matches the
        // mission object.
        if(name.Contains("(Clone)")){
            name = name.Split('(')[0];
        }

        if (mission.missionObject == name)
        {
            progress++;
            UpdateProgressText();
            CheckCompleted();
        }
    }

    public override void DoMission(MissionExcuteKeyword key, int val)
    {
        // The reported count replaces progress instead of adding to it.
        if(mission.missionType == "Kill" && inARow){
            progress = val;
            UpdateProgressText();
            CheckCompleted();
        }
    }
}
