/*
 * While this component exists, it sets the sorting order of the tk2dSprites named by path strings
 * to layerNumber, then restores each sprite's original order when it is destroyed. The Awake/Start
 * pattern matches the other tutorial helpers. Awake disables the component and registers it with a
 * TutorialInstance, so Start runs only once the component is enabled. Start resolves the sprites
 * and applies the new order. OnDestroy calls Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialChangeTk2dOrderInLayer : MonoBehaviour {

    public string[] targets;
    private List<tk2dSprite> targetSprits = new List<tk2dSprite>();
    /// <summary>
    /// Maps each changed sprite to the sorting order it had before the change; Reset reads from
    /// this map.
    /// </summary>
    private Dictionary<tk2dSprite, int> changedSprits = new Dictionary<tk2dSprite, int>();

    public int layerNumber;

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

        for (int i = 0; i < targetSprits.Count; i++)
        {
            if (targetSprits[i] == null)
            {
                continue;
            }
            SetSortLayer(targetSprits[i]);
        }
    }

    private void SetSortLayer(tk2dSprite s)
    {
        if (s == null)
        {
            return;
        }
        // Example: a sprite is listed twice, its original order is 3 and layerNumber is 10. The
        // first call stores 3 and sets 10. The second call is skipped, so Reset restores 3 rather
        // than 10.
        if (!changedSprits.ContainsKey(s))
        {
            changedSprits[s] = s.SortingOrder;
            s.SortingOrder = this.layerNumber;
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
            GameObject go = GetObjectByPath(this.targets[i]);

            if (go == null)
            {
                continue;
            }

            // Only a tk2dSprite on the resolved object itself counts; a path that resolves to
            // nothing, or to an object without one, is skipped.
            tk2dSprite p = go.GetComponent<tk2dSprite>();
            if (p == null)
            {
                continue;
            }

            this.targetSprits.Add(p);
        }  
    }

    /// <summary>
    /// Only sprites recorded in changedSprits are restored; any other sprite in the list keeps its
    /// current order.
    /// </summary>
    private void Reset()
    {
        if (this.targetSprits == null || targetSprits.Count == 0)
        {
            return;
        }

        for (int i = 0; i < targetSprits.Count; i++)
        {
            if (changedSprits.ContainsKey(targetSprits[i]))
            {
                targetSprits[i].SortingOrder = changedSprits[targetSprits[i]];
            }
        }
       
    }

    private void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Splits the path on "|": the first name goes to GameObject.Find, and the rest are joined with
    /// "/" for Transform.Find. It returns null when either lookup fails.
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
