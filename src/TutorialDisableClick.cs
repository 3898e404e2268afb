/*
 * While this component exists, it turns off clicks on the UIDeckSlot of each object named by a
 * path string, then turns them back on when it is destroyed. Awake disables the component and
 * registers it with a TutorialInstance, so Start runs only once the component is enabled. Start
 * resolves the targets and disables their slots. Only slots that were enabled are switched off and
 * recorded, so Reset never enables a slot that was already off.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDisableClick : MonoBehaviour {

    public string[] targets;
    private List<GameObject> targetGOs = new List<GameObject>();
    /// <summary>
    /// Holds the slots this component switched off; Reset re-enables exactly these.
    /// </summary>
    private List<UICardSlot> disabledClickOnCardSlots = new List<UICardSlot>();

    void Awake()
    {
        if (enabled)
        {
            enabled = false;
        }

        RegisterToTutorialInstance();
    }

    void Start()
    {
        Init();           

        for (int i = 0; i < targetGOs.Count; i++)
        {
            if (targetGOs[i] == null)
            {
                continue;
            }
            DisableClickOn(targetGOs[i]);
        }
    }

    private void DisableClickOn(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        UIDeckSlot uds = go.GetComponent<UIDeckSlot>();
        // If a target is listed twice, the second pass finds isEnabled already false and does not
        // add the slot again.
        if (uds != null && uds.isEnabled)
        {
            uds.isEnabled = false;
            this.disabledClickOnCardSlots.Add(uds);
        }   
    }

    private void RegisterToTutorialInstance()
    {
        TutorialInstance ti = this.GetComponent<TutorialInstance>();
        if (ti == null)
        {
            return;
        }
        ti.RegisterAssitScripts(this);
    }

    private void Init()
    {
        if (targets == null || targets.Length == 0)
        {
            return;
        }

        for (int i = 0; i < targets.Length; i++)
        {
            // Any path that does not resolve is skipped; "|" separates the root name from the
            // child path.
            GameObject go = GetObjectByPath(this.targets[i]);

            if (go == null)
            {
                continue;
            }

            targetGOs.Add(go);
        }
    }

    /// <summary>
    /// Runs from OnDestroy; with nothing recorded it does nothing.
    /// </summary>
    private void Reset()
    {
        if (this.disabledClickOnCardSlots == null || disabledClickOnCardSlots.Count == 0)
        {
            return;
        }

        for (int i = 0; i < disabledClickOnCardSlots.Count; i++)
        {
            disabledClickOnCardSlots[i].isEnabled = true;
        }
    }

    private void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Example: "Deck|Slot1" finds the active object Deck, then its child Slot1. It returns null
    /// when either lookup fails.
    /// </summary>
    private GameObject GetObjectByPath(string nameOrPath)
    {
        string[] names = CSVHelper.GetStringArrayBy(nameOrPath, "|");
        GameObject go = null;
        if (names != null && names.Length > 0)
        {
            go = GameObject.Find(names[0]);
        }
        if (go == null)
        {
            Debug.Log("Warning: Can't find object name: " + names[0] + ".");
            return go;
        }
        if (names.Length > 1)
        {
            string path = string.Join("/", names, 1, names.Length - 1);
            path = path.TrimEnd((char[])(@" ".ToCharArray()));

            Transform child = go.transform.Find(path);
            return child == null ? null : child.gameObject;
        }
        return go;
    }
}
