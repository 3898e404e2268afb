/*
 * Shows the boss HP bar: a "current/max" label and a sprite whose width scales up to 350 at full
 * HP. Showing or hiding it also switches the progress layout and toggles the mission UI. A shared
 * instance is found on first access if Awake has not set it.
 */
using UnityEngine;

public class UIBossHP : MonoBehaviour
{

    const float BAR_HP_RATIO = 350f;

    static UIBossHP _instance;

    public UILabel hpText;
    public UILabel bossNameText;
    public UISprite barSprite;
    public GameObject myGO;

    void Awake()
    {
        _instance = this;
    }
    
    public void InitInitHPBar(string bossName, int maxHP) 
    {
        // Falls back to components on this GameObject when the fields are unassigned.
        if (barSprite == null)
        {
            barSprite = GetComponent<UISprite>();
        }

        if (myGO == null)
        {
            myGO = gameObject;
        }

        ShowBossHPBar(true);
        UpdateHPBar(maxHP,maxHP);
        bossNameText.text = bossName;
    }
    
    public void UpdateHPBar(int curHP, int maxHP)
    {
        if (curHP < 0)
        {
            curHP = 0;
        }
        hpText.text = curHP + "/" + maxHP;
        // Example: 120 of 400 HP gives round(120 * 350 / 400) = 105.
        int barSize = Mathf.RoundToInt( curHP * BAR_HP_RATIO / maxHP);
        barSprite.SetDimensions(barSize, barSprite.height);
    }
    
    public void ShowBossHPBar(bool b)
    {
        if (b)
        {
            myGO.SetActive(true);
            UIProgress.SetBossLayout();
            UIMissionController.ToggleAllMissions(false);
        }
        else
        {
            UIProgress.SetToNormalLayout();
            UIMissionController.ToggleAllMissions(true);
            myGO.SetActive(false);
        }
    }

    public static UIBossHP instance
    {
        get
        {
            // Searches the scene only when no instance is stored yet.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIBossHP>();
            }
            return _instance;
        }
    }
}
