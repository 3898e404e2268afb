/*
 * While this component exists, it moves and/or rescales one scene object named by a path string,
 * then restores the saved values when it is destroyed. Awake turns the component off and registers
 * it with a TutorialInstance on the same object, if there is one. Because Unity calls Start only
 * once a component is enabled, the change is applied only after something enables it again. Start
 * resolves the target and applies the flagged changes. OnDestroy calls Reset to write the
 * originals back.
 */
using UnityEngine;

public class TutorialChangeTargetScaleAndPosition : MonoBehaviour {
    /// <summary>
    /// Format is "Root|child|grandchild": the first segment is looked up with GameObject.Find and
    /// the rest with Transform.Find.
    /// </summary>
    public string target;
    private Transform targetTrans;

    public bool doChangePosition;
    public Vector3 newLocalPosition;

    public bool doChangeScale;
    public Vector3 newLocalScale;

    private Vector3 oriLocalPosition;
    private Vector3 oriLocalScale;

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

        if (targetTrans != null)
        {
            DoModification();
        }
    }

    private void DoModification()
    {
        if (targetTrans == null)
        {
            return;
        }

        if (doChangePosition)
        {
            // Originals are captured only for the flags that are set, and Reset checks the same
            // flags, so values that were never changed are left alone.
            oriLocalPosition = targetTrans.localPosition;
            targetTrans.localPosition = newLocalPosition;
        }

        if (doChangeScale)
        {
            oriLocalScale = targetTrans.localScale;
            targetTrans.localScale = newLocalScale;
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
        if (string.IsNullOrEmpty(target))
        {
            return;
        }
       
        GameObject go = GetObjectByPath(this.target);

        if (go == null)
        {
            return;
        }

        this.targetTrans = go.transform;
    }

    /// <summary>
    /// If Start never ran or the target was not found, targetTrans is null and nothing is restored.
    /// </summary>
    private void Reset()
    {
        if (targetTrans == null)
        {
            return;
        }

        if (doChangePosition)
        {
            targetTrans.localPosition = oriLocalPosition;
        }

        if (doChangeScale)
        {
            targetTrans.localScale = oriLocalScale;
        }
    }

    private void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Example: "Canvas|Panel|Button" finds the active object Canvas, then its child
    /// "Panel/Button", with trailing spaces trimmed from the joined path. It returns null if any
    /// step fails.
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
            Debug.Log("Warning: Can't find object name: "+ names[0] + ".");
            return go;            
        }
        if (names.Length > 1)
        {
            string path = string.Join("/", names, 1, names.Length - 1);
            path = path.TrimEnd((char[])(@" ".ToCharArray()));

            Transform child = go.transform.Find(path);
            return child == null? null : child.gameObject;
        }
        return go;
    }
}
