/*
 * Runs the pet menu, which has three panels: the owned-pet list for equipping, the egg shop and
 * the single-pet upgrade view; each Show method turns its own panel on and the other two off.
 * Awake caches child widgets by hierarchy path, and every enable rebuilds the slot list from
 * PetDatabase.ownedPets. Egg purchases and upgrades first check affordability, then open a
 * confirmation dialog whose callback starts a coroutine that waits one frame before spending and
 * writing data. Equipping keeps selectedPetSlot, PetManager.instance.broughtPet and the stored
 * current pet index in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPets : MonoBehaviour
{
    public const bool DEBUG_MODE = true;

    /// <summary>
    /// Set in Awake; the static Toggle dereferences it, so calling Toggle before this object has
    /// woken throws.
    /// </summary>
    public static UIPets instance;

    public bool extraBuffOn = false;
    public GameObject noPetInfoPrefab;
    public GameObject libraryPetSlotPrefab;
    public GameObject slotsPetGO;

    public UILabel titleLabel;
    public GameObject petEquipGameObject;
    public GameObject petShopGameObject;
    public GameObject petUpgradeGameObject;

    public Transform petHolder;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public GameObject gemUpgradeBtnGO;
    public UILabel gemCostLabel;
    public GameObject coinUpgradeBtnGO;
    public UILabel coinCostLabel;
    public UILabel nextLevelLabel;
    public GameObject upgradePanelGo;
    public UISprite levelProgress;

    public List<UILabel> petSkillLabels = new List<UILabel>();
    public List<UILabel> petUpSkillLabels = new List<UILabel>();

    public UILabel skillNameLabel1;
    public UILabel skillNameLabel2;
    public UILabel upSkillNameLabel1;
    public UILabel upSkillNameLabel2;

    /// <summary>
    /// The slot whose equip button is lit, or null when no pet is equipped; SelectSlot sets it,
    /// while CleanUp and a repeat tap in SwapPet clear it.
    /// </summary>
    public UIPetSlot selectedPetSlot;

    UILabel _costLabelBasic;
    UILabel _costLabelMysterious;
    UILabel _costLabelEpic;

    PetGameItem _upgradingPetGameItem;
    /// <summary>
    /// Slots built by Initialize; CleanUp destroys and empties them before each rebuild.
    /// </summary>
    List<UIPetSlot> slots = new List<UIPetSlot>();

    UITable _petUITable;
    UIScrollView _scrollView;

    GameObject _noPetInfoGO;

    UIPetSlot _upgradingPetSlot;

    /// <summary>
    /// Owned pets with these names get no slot in Initialize, so they can never be selected from
    /// this list.
    /// </summary>
    readonly List<string> PETS_NO_ANIM = new List<string>() { "Caterpillar", "Goat", "Bull", "Snail" };

    /// <summary>
    /// Kept by ConfirmEggPurchase so that the parameterless ProcessEggPurchase callback knows which
    /// egg was confirmed.
    /// </summary>
    private EggType _purchaseEggType;

    /// <summary>
    /// Off-screen local position used while the menu is hidden.
    /// </summary>
    static readonly Vector3 HIDE_POS = new Vector3(2000, -1500);

    /// <summary>
    /// Local offset of the displayed pet under petHolder in the upgrade view.
    /// </summary>
    static readonly Vector3 PET_UPGRADE_POS = new Vector3(0.0f, -90.0f, 0.0f);

    /// <summary>
    /// Every path must match the prefab hierarchy: a renamed child makes Find return null and the
    /// following call throws. The public fields assigned here replace any values set in the
    /// Inspector.
    /// </summary>
    private void Awake ()
    {
        instance = this;

        Transform t = transform;

        _scrollView = t.Find("PetItems").GetComponent<UIScrollView>();
        _petUITable = _scrollView.transform.Find("UITable").GetComponent<UITable>();
        _costLabelBasic = t.Find("PetBuyEggs/BasicEgg/Cost/CostGems/Label").GetComponent<UILabel>();
        _costLabelMysterious = t.Find("PetBuyEggs/MysteriousEgg/Cost/CostGems/Label").GetComponent<UILabel>();
        _costLabelEpic = t.Find("PetBuyEggs/EpicEgg/Cost/CostGems/Label").GetComponent<UILabel>();
        petHolder = t.Find("PetUpgrade/Pet");
        nameLabel = t.Find("PetUpgrade/Pet/Name").GetComponent<UILabel>();
        levelLabel = t.Find("PetUpgrade/Info/Level").GetComponent<UILabel>();
        gemUpgradeBtnGO = t.Find("PetUpgrade/Info/UpgradePanel/Cost/CostGems").gameObject;
        gemCostLabel = t.Find("PetUpgrade/Info/UpgradePanel/Cost/CostGems/Label").GetComponent<UILabel>();
        coinUpgradeBtnGO = t.Find("PetUpgrade/Info/UpgradePanel/Cost/CostCoins").gameObject;
        coinCostLabel = t.Find("PetUpgrade/Info/UpgradePanel/Cost/CostCoins/Label").GetComponent<UILabel>();
        upgradePanelGo = t.Find("PetUpgrade/Info/UpgradePanel").gameObject;
        nextLevelLabel = t.Find("PetUpgrade/Info/UpgradePanel/Level/Value").GetComponent<UILabel>();
        levelProgress = t.Find("PetUpgrade/Info/UpgradePanel/Level/LevelBar/LevelBarFill").GetComponent<UISprite>();

        skillNameLabel1 = t.Find("PetUpgrade/Info/State/Skill1").GetComponent<UILabel>();
        skillNameLabel2 = t.Find("PetUpgrade/Info/State/Skill2").GetComponent<UILabel>();

        upSkillNameLabel1 = t.Find("PetUpgrade/Info/UpgradePanel/LevelUp/UpSkill1").GetComponent<UILabel>();
        upSkillNameLabel2 = t.Find("PetUpgrade/Info/UpgradePanel/LevelUp/UpSkill2").GetComponent<UILabel>();
    }

    void OnEnable ()
    {
        Initialize();
    }

	/// <summary>
	/// Show reaches this twice, once through OnEnable when Toggle activates the object and again
	/// from ShowPetEquip; calling CleanUp before the loop keeps the slot list from doubling.
	/// </summary>
	private void Initialize ()
    {
        // No pet unlocked and purchased
        if (PetDatabase.ownedPetCount <= 0)
        {
            // The placeholder is created only once and reused while no pet is owned, then
            // destroyed once the count becomes positive.
            if (_noPetInfoGO == null)
            {
                _noPetInfoGO = NGUITools.AddChild(_petUITable.gameObject, noPetInfoPrefab);
                _noPetInfoGO.name = "NoPetInfo";
            }
        }
        // Pets unlocked but removed
        else
        {
            if(_noPetInfoGO != null)
                Destroy(_noPetInfoGO);
        }

        // A saved selection replaces PetDatabase.currentPetIndex before slots are built.
        if (PlayerPrefs.HasKey("SELECTED_PET_INDEX"))
            PetDatabase.currentPetIndex = PlayerPrefs.GetInt("SELECTED_PET_INDEX");

        CleanUp();
        // Populates the list of pets
        foreach (PetGameItem pgi in PetDatabase.ownedPets)
        {
            string name = pgi.name;
            if (string.IsNullOrEmpty(name))
                continue;

            if(PETS_NO_ANIM.Contains(name))
                continue;

            GameObject go = NGUITools.AddChild(_petUITable.gameObject, libraryPetSlotPrefab);
            UIPetSlot uiSlot = go.GetComponent<UIPetSlot>();

            uiSlot.UpdateSlot(pgi);

            // Equip the last equipped pet
            // if none is equipped, leave it 
            if (selectedPetSlot == null && PetDatabase.currentPetGameItem != null)
            {
                if (PetDatabase.currentPetGameItem == pgi)
                    SelectSlot(uiSlot, false);
                else
                    uiSlot.equipBtn.SetActive(false);
            }
            else
                uiSlot.equipBtn.SetActive(false);
            
            slots.Add(uiSlot);
        }

        StartCoroutine(RepositionOnNextFrame());
    }

    public void SelectCurrentPetSlot()
    {
        // A negative index means nothing is equipped; SwapPet writes -1 when it unequips.
        if (PetDatabase.currentPetIndex >= 0) 
        {
            // Finds the slot whose pet index matches currentPetIndex, since the skips in
            // Initialize mean slot order need not match pet index.
            UIPetSlot currentSlot = slots.Find(s => s.petGameItem.index == PetDatabase.currentPetIndex);
            if (currentSlot != null)
                SelectSlot(currentSlot, false);
        }
    }

    /// <summary>
    /// Repositions the table and resets the scroll view after a wait, once the slots added in
    /// Initialize are in place.
    /// </summary>
    IEnumerator RepositionOnNextFrame ()
    {
        yield return new WaitForEndOfFrame();
    
        _petUITable.repositionNow = true;
        _petUITable.Reposition();
        _scrollView.ResetPosition();
    }

    #region PetEquipPanel

    /// <summary>
    /// Registers Hide with the background mask, whereas the three sub-panels register Show, so the
    /// mask callback from a sub-panel leads back to this full menu.
    /// </summary>
    public void Show ()
    {
        Toggle();

        ShowPetEquip();

        HidePetShop();
        
        HidePetUpgrade();

        UIFrontpage.ToggleAll(false);

        UIMenu.ToggleBackgroundMask(true, new EventDelegate.Callback[]
        {
            Hide
        });
    }

    public void Hide ()
    {
        Toggle(false);
        UIMenu.ShowMainMenu();
    }

    /// <summary>
    /// The game state switches to Pet only when enabling. Position is set before activation in both
    /// cases.
    /// </summary>
    public static void Toggle (bool isEnabled = true)
    {
        if (isEnabled)
        {
            GameState.SwitchState_Enter(CurrentGameState.Pet);
            instance.transform.localPosition = Vector3.zero;
        }
        else
        {
            instance.transform.localPosition = HIDE_POS;
        }

        instance.gameObject.SetActive(isEnabled);
    }

    public void ShowPetEquip ()
    {
        petEquipGameObject.SetActive(true);

        Initialize();

        titleLabel.gameObject.SetActive(true);
        titleLabel.text = StringHelper.Localize("Equip Pet");

        HidePetShop();
        HidePetUpgrade();

        UIMenu.ToggleBackgroundMask(
            true, 
            new EventDelegate.Callback[]
            {
                Show
            });
    }

    public void HidePetEquip ()
    {
        petEquipGameObject.SetActive(false);
    }


    #endregion


    #region PetShopPanel

    public void ShowPetShop ()
    {
        petShopGameObject.SetActive(true);
        titleLabel.gameObject.SetActive(true);
        titleLabel.text = StringHelper.Localize("Adopt Pet");

        // Only two egg labels are filled: the Mysterious label shows the Common egg cost and the
        // Epic label shows the Rare egg cost.
        _costLabelMysterious.text = string.Empty + PetDatabase.GetEggCost(EggType.Common).amount;
        _costLabelEpic.text = string.Empty + PetDatabase.GetEggCost(EggType.Rare).amount;

        HidePetEquip();
        HidePetUpgrade();

        UIMenu.ToggleBackgroundMask(
            true, 
            new EventDelegate.Callback[]
            {
                Show
            });
    }

    public void DrawRandomMysteriousEgg ()
    {
        ConfirmEggPurchase(EggType.Common);
    }

    public void DrawRandomEpicEgg ()
    {
        ConfirmEggPurchase(EggType.Rare);
    }

    /// <summary>
    /// Nothing is spent here. If the player cannot afford the egg, the shop offered matches the
    /// cost's currency and the method returns; otherwise the dialog calls ProcessEggPurchase.
    /// </summary>
    public void ConfirmEggPurchase (EggType eggType)
    {
        Cost eggCost = PetDatabase.GetEggCost(eggType);

        if (!CoinsGemsManager.CheckCost(eggCost))
        {
            if (eggCost.type == CostType.Coins)
                UIConfirm.ShowNoCoins(ShowCoinsShop);
            else
                UIConfirm.ShowNoGems(ShowGemsShop);
            return;
        }
        
        _purchaseEggType = eggType;
        UIConfirm.Show(
            ProcessEggPurchase,
            null,
            UIConfirm.Type.Normal,
            StringHelper.Localize("Confirm Purchase"),
            StringHelper.Localize("This costs {0} in total.", eggCost.costStr));
    }

    public void ProcessEggPurchase ()
    {
        StartCoroutine(ProcessEggPurchaseCoroutine());
    }

    /// <summary>
    /// Draws the pet, spends the egg cost looked up again from _purchaseEggType, then records the
    /// new pet.
    /// </summary>
    IEnumerator ProcessEggPurchaseCoroutine ()
    {
        yield return null;

        PetBaseItem petItem = GetRandomPet(_purchaseEggType);
        CoinsGemsManager.SpendCost(PetDatabase.GetEggCost(_purchaseEggType));
        PetDatabase.WriteNewPet(petItem);
    }

    /// <summary>
    /// Weighted draw over PetDatabase.pets using the total for the egg type. For example, with
    /// chances 50, 30 and 20 and a total of 100, a randomValue of 65 fails against 50 but passes
    /// 80, so the second pet is returned. Pets with zero or negative chance are skipped. If no
    /// cumulative weight passes randomValue, for example when the total exceeds the sum of chances,
    /// the method logs and returns null.
    /// </summary>
    private PetBaseItem GetRandomPet (EggType eggType)
    {
        int totalWeight = 0;
        
        if (eggType == EggType.Common)
            totalWeight = PetDatabase.totalCommonChance;
            
        else if (eggType == EggType.Rare)
            totalWeight = PetDatabase.totalRareChance;

        int randomValue = UnityEngine.Random.Range(0, totalWeight);
        
        int currentWeight = 0;
        foreach (PetBaseItem pet in PetDatabase.pets)
        {
            int chance = pet.GetChance(eggType);
            if (chance <= 0)
                continue;

            currentWeight += chance;
            if (randomValue < currentWeight)
                return pet;
        }

        Debug.LogError("UIPets : GetRandomPet - No pet drawn ");
        return null;
    }

    public void HidePetShop ()
    {
        petShopGameObject.SetActive(false);
    }

    #endregion

    #region PetUpgradePanel

    /// <summary>
    /// The slot is read from the companion's parent before the companion is reparented under
    /// petHolder, because afterwards its parent is petHolder. Companions left under petHolder from
    /// earlier views are destroyed, except pc.
    /// </summary>
    public void ShowPetUpgrade (PetCompanion pc)
    {
        _upgradingPetSlot = pc.transform.parent.GetComponent<UIPetSlot>();

        foreach (PetCompanion oldPet in petHolder.GetComponentsInChildren<PetCompanion>(true))
            if (oldPet != pc)
                Destroy(oldPet.gameObject);

        pc.transform.parent = petHolder;
        pc.transform.localPosition = PET_UPGRADE_POS;

        _upgradingPetGameItem = pc.petGameItem;
        // Names containing Trex or Phoenix are scaled 3 times and all others 5 times.
        if(pc.name.Contains("Trex") || pc.name.Contains("Phoenix"))
            pc.transform.localScale = Vector3.one * 3;
        else
            pc.transform.localScale = Vector3.one * 5;

        petUpgradeGameObject.SetActive(true);
        titleLabel.gameObject.SetActive(false);

        UpdateUpgradeUI();

        HidePetEquip();
        HidePetShop();

        UIMenu.ToggleBackgroundMask(
            true, 
            new EventDelegate.Callback[]
            {
                Show
            });
    }

    /// <summary>
    /// Level 5 is treated as the maximum. Below it, the bar shows level/5: level 2 gives a next
    /// level of 3 and a fill of 0.4. At level 5 the upgrade panel is hidden. Buff lines beyond the
    /// number of petSkillLabels are dropped.
    /// </summary>
    void UpdateUpgradeUI ()
    {
        nameLabel.text = _upgradingPetGameItem.name;
        levelLabel.text = "Lv." + _upgradingPetGameItem.level;

        List<PetBuff> buffs = _upgradingPetGameItem.getPetBuffs;
        for(int i = 0; i < buffs.Count; i++)
        {
            if (i >= petSkillLabels.Count) break;
            PetBuff buff = buffs[i];
            petSkillLabels[i].text = StringHelper.Localize(buff.buffName) + " " + (int)buff.modifier;
        }
        
        // If pet is below max level
        if (_upgradingPetGameItem.level < 5)
        {
            upgradePanelGo.SetActive(true);
            int nextLevel = _upgradingPetGameItem.level + 1;
            nextLevelLabel.text = nextLevel.ToString();
            float progress = (float)_upgradingPetGameItem.level / 5;
            levelProgress.fillAmount = progress;
        }
        else
        {
            upgradePanelGo.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing at level 5. Otherwise it uses the same affordability check and currency-matched
    /// shop fallback as ConfirmEggPurchase.
    /// </summary>
    public void ConfirmPetUpgrade()
    {
        if (_upgradingPetGameItem.level < 5)
        {
            if (!CoinsGemsManager.CheckCost(_upgradingPetGameItem.upgradeCost))
            {
                if (_upgradingPetGameItem.upgradeCost.type == CostType.Coins)
                    UIConfirm.ShowNoCoins(ShowCoinsShop);
                else
                    UIConfirm.ShowNoGems(ShowGemsShop);
                return;
            }

            UIConfirm.Show(
                ProcessUpgrade,
                null,
                UIConfirm.Type.Normal,
                StringHelper.Localize("Confirm Upgrade"),
                StringHelper.Localize("This costs {0} in total.", _upgradingPetGameItem.upgradeCost.costStr));
        }
    }

    public void ProcessUpgrade()
    {
        StartCoroutine(ProcessUpgradeCoroutine());
    }

    /// <summary>
    /// In server mode the post to the server is awaited and the loading dialog must close before
    /// local changes are made. Outside server mode the post is started and the local spend and
    /// level-up follow at once.
    /// </summary>
    IEnumerator ProcessUpgradeCoroutine()
    {
        yield return null;

        if (ServerSettings.SERVER_MODE)
        {
            UILoadingDialogue.Show("UIPets:ProcessUpgradeCoroutine");
            yield return StartCoroutine(ServerManager.instance.PostPetLevelUp(_upgradingPetGameItem.index, _upgradingPetGameItem.upgradeCost));
            UILoadingDialogue.Hide();
            while (UILoadingDialogue.isLoading)
                yield return null;
        }
        else
        {
            StartCoroutine(ServerManager.instance.PostPetLevelUp(_upgradingPetGameItem.index, _upgradingPetGameItem.upgradeCost));
        }

        // The cost is spent before LevelUp, and the panel and slot are refreshed last so they show
        // the new level.
        CoinsGemsManager.SpendCost(_upgradingPetGameItem.upgradeCost);

        _upgradingPetGameItem.LevelUp();

        UpdateUpgradeUI();
        _upgradingPetSlot.UpdateLevel();
    }

    #endregion

    /// <summary>
    /// Tapping the equipped slot unequips it: it writes index -1 and clears broughtPet. Tapping
    /// another slot first dims the previous button, because SelectSlot does not.
    /// </summary>
    public void SwapPet(UIPetSlot slot)
    {
        if (slot == selectedPetSlot)
        {
            PetDatabase.instance.WriteCurrentPetIndex(-1, true);

            selectedPetSlot.equipBtn.SetActive(false);
            PetManager.instance.broughtPet = null;
            selectedPetSlot = null;
        }
        else if (selectedPetSlot != null)
        {
            selectedPetSlot.equipBtn.SetActive(false);
            SelectSlot(slot,true);
        }
        else
        {
            SelectSlot(slot,true);
        }
    }

    /// <summary>
    /// Lights the slot's button, sets broughtPet to its companion and stores its pet index.
    /// Clearing the previous slot's button is left to the caller.
    /// </summary>
    public void SelectSlot (UIPetSlot slot, bool syncOnline = true)
    {
        selectedPetSlot = slot;
        selectedPetSlot.equipBtn.SetActive(true);
        PetManager.instance.broughtPet = selectedPetSlot.petCompanion;
        PetDatabase.instance.WriteCurrentPetIndex(slot.petGameItem.index, syncOnline);
    }

    public void HidePetUpgrade ()
    {
        petUpgradeGameObject.SetActive(false);
    }

    /// <summary>
    /// The coin shop is given UIFrontpage.ShowPets as its callback, which leads back to the pets
    /// screen; ShowGemsShop below does the same for the gem shop.
    /// </summary>
    public void ShowCoinsShop()
    {
        UIShop.ShowCoinsShop(UIFrontpage.ShowPets);
    }

    public void ShowGemsShop()
    {
        UIShop.ShowGemsShop(UIFrontpage.ShowPets);
    }

    /// <summary>
    /// The no-pet placeholder is not in slots, so it survives this; Initialize creates or destroys
    /// it separately.
    /// </summary>
    public void CleanUp()
    {
        foreach (UIPetSlot uips in slots)
            Destroy(uips.gameObject);
        slots.Clear();

        selectedPetSlot = null;
    }
}
