/*
 * Lifts a target UI object above a set of compare-to UIPanels by giving its UIPanel a depth one
 * higher than any deeper one, and undoes this on destroy. Awake disables the component and
 * registers it with a TutorialInstance. Start, which runs once the component is enabled, resolves
 * the target and the panels, and applies the change if effectOnStart is set. HackUIPanel is
 * public, so it can also be called later. A UIPanel added here is removed on destroy; otherwise
 * the original depth is saved once and restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialHackTargetUIPanel : MonoBehaviour
{
    public string target;
    /// <summary>
    /// Public so other code can read it, but hidden in the inspector; Init fills it from target.
    /// </summary>
    [HideInInspector]
    public Transform targetTransform;

    public string[] compareTo;
    public bool effectOnStart = true;
    private List<UIPanel> compareToUIPanels = new List<UIPanel>();

    private bool hasAddedPanel = false;
    /// <summary>
    /// int.MinValue means no original depth has been saved.
    /// </summary>
    private int oriPanelDepthOnOkBtn = int.MinValue;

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

        if (effectOnStart)
        {
            HackUIPanel();
        }
    }



    public void HackUIPanel()
    {
        if (this.targetTransform == null)
        {
            return;
        }

        UIPanel up = targetTransform.GetComponent<UIPanel>();

        //if there is no UI panel, add the UIPanel
        if (up == null)
        {
            hasAddedPanel = true;
            up = targetTransform.gameObject.AddComponent<UIPanel>();
        }


        // Example: the target depth is 0 and the compared depths are 5 then 3. With 5 > 0, the
        // target gets 6; then 3 > 6 fails. With the order 3 then 5, the target goes to 4 and then
        // to 6. Either way it ends above every deeper panel.
        for (int i = 0; i < this.compareToUIPanels.Count; i++)
        {
            if (compareToUIPanels[i] != null && compareToUIPanels[i].depth > up.depth)
            {
                // The depth is saved only the first time, so repeated calls keep the true
                // original. It is never saved for a panel added here, because Reset destroys that
                // panel instead.
                if (!this.hasAddedPanel && oriPanelDepthOnOkBtn == int.MinValue)
                {
                    oriPanelDepthOnOkBtn = up.depth;
                }

                up.depth = compareToUIPanels[i].depth + 1;
            }
        }

        // Toggling the object off and on re-runs OnDisable and OnEnable on its components after
        // the depth change.
        targetTransform.gameObject.SetActive(false);
        targetTransform.gameObject.SetActive(true);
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
        if (string.IsNullOrEmpty(this.target))
        {
            return;
        }

        GameObject go = GetObjectByPath(this.target);
        if (go != null)
        {
            this.targetTransform = go.transform;
        }
        else
        {
            Debug.Log("TutorialHackTargetUIPanel::Init >> Can't find target: " + target);
        }

        // Entries that do not resolve, or that have no UIPanel, are skipped.
        for (int i = 0; i < this.compareTo.Length; i++)
        {
            GameObject p = GetObjectByPath(this.compareTo[i]);
            if (p == null || p.GetComponent<UIPanel>() == null)
            {
                continue;
            }
            compareToUIPanels.Add(p.GetComponent<UIPanel>());
        }
    }

    /// <summary>
    /// A panel added by HackUIPanel is destroyed; otherwise the saved depth is written back if one
    /// was recorded. The object is then toggled off and on, as after the change.
    /// </summary>
    private void Reset()
    {
        if (this.targetTransform == null)
        {
            return;
        }

        UIPanel up = targetTransform.GetComponent<UIPanel>();
        if (up != null)
        {
            if (this.hasAddedPanel)
            {
                Destroy(up);
            }
            else
            {
                if (oriPanelDepthOnOkBtn != int.MinValue)
                {
                    up.depth = oriPanelDepthOnOkBtn;
                }
            }

            targetTransform.gameObject.SetActive(false);
            targetTransform.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// "Root|a|b" finds the active object Root, then its child "a/b"; it returns null when either
    /// lookup fails.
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
