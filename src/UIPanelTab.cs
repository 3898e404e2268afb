/*
 * Makes a set of tab buttons where one is active at a time. The static activeTab and activeTabGO
 * are shared by all tabs, so a click resets the previous tab, hides its content and shows this
 * tab's content.
 */
using UnityEngine;

public class UIPanelTab : MonoBehaviour
{
    static UIPanelTab activeTab;
    static GameObject activeTabGO;
    public GameObject myTabGameObject;

    bool isPressed;
    public void OnClick()
    {
        // Clicking the active tab again does nothing, which also keeps it from being raised twice.
        if (isPressed)
            return;
               
        ActiveEffect();
        isPressed = true;

        if (activeTab != null)
            activeTab.Reset();

        activeTab = this;

        if (activeTabGO != null)
            activeTabGO.SetActive(false);

        activeTabGO = myTabGameObject;
        activeTabGO.SetActive(true);
    }

    public void ActiveEffect()
    {
        UILabel lbl = GetComponent<UILabel>();
        lbl.effectStyle = UILabel.Effect.Outline8;
        lbl.effectColor = new Color(1.0f, 0.725f, 0.0f);
        lbl.effectDistance = new Vector2(2f, 2f);
        // Raises the tab by 20 units; Reset lowers it by the same amount.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 20, transform.localPosition.z); 
    }

    public void Reset()
    {
        // Lowers only a pressed tab, so its position never drifts.
        if (isPressed)
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 20, transform.localPosition.z);

        GetComponent<UILabel>().effectStyle = UILabel.Effect.None;
        isPressed = false;
    }
}
