using UnityEngine;

/// <summary>
/// Animation update manager. Since we use UI animation during real time pause as button press animation, we need a special manager.
/// </summary>

public class AnimationUpdateManager : MonoBehaviour
{
    private AnimationState state;
    private float lastRealTime;
    
    void Awake() {
        state = animation["shakeAnim"];
    }
    
    void Update() {
        // While time runs, only real time is recorded, so the first paused frame adds one frame's
        // delta and not the time since startup.
        if (Time.timeScale != 0.0f)
        {
            lastRealTime = Time.realtimeSinceStartup;
            return;
        }
        
        state.weight = 1.0f;
        state.enabled = true; //Optional, If you don't want it to stop when time is paused
        // Advances the shake by real elapsed time, because timeScale 0 freezes normal playback.
        state.time += (Time.realtimeSinceStartup - lastRealTime);
        
        lastRealTime = Time.realtimeSinceStartup;
    }
}
