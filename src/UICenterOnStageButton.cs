/*
 * Finds a UIScrollView among the parent objects during Awake and disables itself with a warning if
 * none exists; Start and OnEnable do nothing here.
 */
using UnityEngine;

public class UICenterOnStageButton : UICenterOnChild {
    void Awake () {
            if(mScrollView == null) {
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

			if (mScrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
	    }       
    }
    
    void Start() {}

    void OnEnable() {
    }
}
