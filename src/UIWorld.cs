/*
 * A tabbed collection screen. Each Show* handler raises its tab's widgets 100 depth above the
 * others and picks one panel: the cards panel for the Cards tab and the unlock panel for every
 * other tab. The screen opens on Cards with the page buttons hidden.
 */
using UnityEngine;

public class UIWorld : MonoBehaviour
{
    public static UIWorld instance;

    public UILabel numberHintLabel;

    public GameObject tagWorld;
    public GameObject tagProps;
    public GameObject tagEnemys;
    public GameObject tagEvents;
    public GameObject tagCards;

    public GameObject panelUnlock;
    public GameObject panelCards;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ShowCards();
        transform.Find("PageButtons").gameObject.SetActive(false);
    }

    void PushBackAllTags()
    {
        foreach (UIWidget widget in transform.Find("Tags").GetComponentsInChildren<UIWidget>())
        {
            // Only depths above 100 are lowered, so a tab raised from 5 to 105 returns to 5 while
            // untouched widgets stay.
            if (widget.depth > 100) widget.depth -= 100;
        }
    }

    void BringForwardTag(GameObject go)
    {
        PushBackAllTags();

        // Because PushBackAllTags lowers first, showing the same tab twice still leaves it raised
        // by 100 only once.
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>())
        {
            widget.depth += 100;
        }
    }

    public void ShowWorlds()
    {
        BringForwardTag(tagWorld);

        panelUnlock.SetActive(true);
        panelCards.SetActive(false);
    }

    public void ShowProps()
    {
        BringForwardTag(tagProps);

        panelUnlock.SetActive(true);
        panelCards.SetActive(false);
    }

    public void ShowEnemys()
    {
        BringForwardTag(tagEnemys);

        panelUnlock.SetActive(true);
        panelCards.SetActive(false);
    }

    public void ShowEvents()
    {
        BringForwardTag(tagEvents);

        panelUnlock.SetActive(true);
        panelCards.SetActive(false);
    }

    public void ShowCards()
    {
        BringForwardTag(tagCards);

        panelUnlock.SetActive(false);
        panelCards.SetActive(true);
    }

    public void FeedNumberHint(string str)
    {
        numberHintLabel.text = str;
    }
}
