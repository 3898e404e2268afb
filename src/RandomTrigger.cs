using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Alternates between on and off, running onEvents or offEvents at each switch. Each state is held
/// for a random time between the x and y of onDuration or offDuration.
/// </summary>
public class RandomTrigger : MonoBehaviour {

    public Vector2 onDuration = new Vector2(2f, 3f);
    public Vector2 offDuration = new Vector2(2f, 3f);

    public List<EventDelegate> onEvents = new List<EventDelegate>();
    public List<EventDelegate> offEvents = new List<EventDelegate>();

    private float nextToggleTime;
    private bool isOn;

    /// <summary>
    /// Enabling resets to off with the toggle due immediately, so a following Update turns it on.
    /// </summary>
    void OnEnable()
    {
        nextToggleTime = Time.time;
        isOn = false;
    }

    void Update()
    {
        if (Time.time > nextToggleTime)
        {
            if(isOn)
            {
                isOn = false;
                EventDelegate.Execute(offEvents);
                // With the default range of 2 to 3, an off phase lasts between 2 and 3 seconds.
                nextToggleTime = Time.time + UnityEngine.Random.Range(offDuration.x, offDuration.y);
            }
            else
            {
                isOn = true;
                EventDelegate.Execute(onEvents);
                nextToggleTime = Time.time + UnityEngine.Random.Range(onDuration.x, onDuration.y);
            }
        }
    }
}
