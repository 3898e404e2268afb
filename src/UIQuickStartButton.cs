/*
 * Shows or hides the quick-start button every physics step, visible whenever QuickStartManager
 * reports an infinity or a stage quick start, and passes clicks on to QuickStartManager.
 */
using UnityEngine;

public class UIQuickStartButton : MonoBehaviour {
    public static UIQuickStartButton instance;
    UISprite sprite;
    BoxCollider collider;
    bool isActive = false;
    
	void Awake () {
        instance = this;
        sprite = GetComponent<UISprite>();
        collider = GetComponent<BoxCollider>();
	}

    void FixedUpdate()
    {
        // check weather quick start button should show or not.
        if (!QuickStartManager.instance.isQuickStartInfinity && !QuickStartManager.instance.isQuickStartStage)
        {
            Toggle(false);
        }
        else {
            Toggle(true);
        }
    }
    
    public void Toggle(bool isToggle) {
        // Sprite and collider are only written when the state changes; isActive starts false, so
        // an early Toggle(false) leaves them as set in the scene.
        if (isActive != isToggle)
        {   
            isActive = isToggle;
            if (sprite != null)
            {
                sprite.enabled = isToggle;
            }
            if (collider != null)
            {
                collider.enabled = isToggle;
            }
        }
    }


    public void QuickStart() {
        QuickStartManager.instance.QuickStart();
    }
}
