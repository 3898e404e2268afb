/*
 * Makes a clicked UI element open the pet shop: Start replaces the trigger's click handlers with
 * UIFrontpage.instance.ShowPetShop.
 */
using UnityEngine;

public class ButtonHelper : MonoBehaviour 
{

    public UIEventTrigger eventTrigger;

	void Awake () 
	{
        if(eventTrigger==null) eventTrigger = GetComponent<UIEventTrigger>();
	}

    void Start()
    {
        eventTrigger.onClick = new System.Collections.Generic.List<EventDelegate>
        {
            new EventDelegate(UIFrontpage.instance.ShowPetShop)
        };
    }
	
}
