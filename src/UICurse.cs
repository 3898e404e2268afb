/*
 * Keeps a static instance that passes curse type and duration to the CurseText under
 * Camera/AnchorTopLeft. Awake must run before UpdateCurse.
 */
using UnityEngine;

public class UICurse : MonoBehaviour
{
    public static UICurse instance;

    private CurseText _curseText;

	public void UpdateCurse(CurseType curseType, float duration)
	{
        _curseText.DisplayCurse(curseType, duration);
	}

    void Awake()
    {
        instance = this;
        _curseText = transform.Find("Camera/AnchorTopLeft/CurseTextIndicator").GetComponent<CurseText>();
    }
}
