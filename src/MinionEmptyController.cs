/*
 * Clicking an empty minion slot shows the rank screen's warning.
 */
using UnityEngine;

public class MinionEmptyController : MonoBehaviour {

    public void OnClick()
    {
        UIRank.instance.ToggleWarning(true);
    }
}
