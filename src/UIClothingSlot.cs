/*
 * Shows one cell of the clothing grid. UpdateSlot fills it from an item, and MarkUnwear turns it
 * into the None cell that removes clothing. OnClick wears or removes clothing through whichever
 * screen the slot's type names. In shop cells, unowned items show a coin or gem price, and
 * gem-priced ones also get a mask. Awake keeps the prefab's icon texture for reuse in the None
 * cell.
 */
using UnityEngine;

public class UIClothingSlot : MonoBehaviour {
    public enum Type {
        Shop,
        Items
    }

    public Type type;
	public UILabel nameLabel;
	public UITexture iconTexture;
    public GameObject defGO;
    public UILabel defLabel;

    public GameObject costCoinsGO;
    public GameObject costGemsGO;

    public UILabel costCoinsLabel;
    public UILabel costGemsLabel;

    public GameObject newGO;
    public GameObject maskGO;
    public UISprite sellSprite;
    public UIItemsItem uiItemsItem;
    [HideInInspector] public ClothingItem item;

    private Texture noneTexture;

    void Awake() {
        noneTexture = iconTexture.mainTexture;
    }

	void OnClick() {
        // For the None cell in the shop, the current type is reset with resetToSavedClothes set to
        // false. In the inventory it unwears the current type, or strips everything on the All
        // page. It then saves, passing whether the item now worn in that type is owned, which
        // defaults to true.
        if (item == null) {
            if (type == Type.Shop) {
                UIClothingShop.instance.ResetWear(-1, false);
            } else {
                bool isClothingOwned = true;

                if (UIClothingItems.instance.curType >= 0) {
                    UIClothingItems.instance.Unwear();

                    // This is read after Unwear, so it reflects what remains worn in that type.
                    ClothingItem ci = ClothingChanger.GetWearedClothingItems(UIClothingItems.instance.curType);

                    if ( ci != null) {
                        isClothingOwned = ci.owned;
                    }
                } else {
                    UIClothingItems.instance.StripBoy();
                }

                ClothingChanger.SaveWearedClothings(false, isClothingOwned);
            }
        } else {
            // Shop clicks only try an item on without saving, while inventory clicks save at once.
            if (type == Type.Shop) {
                UIClothingShop.instance.Wear(item);
            } else {
                UIClothingItems.instance.Wear(item);
                ClothingChanger.SaveWearedClothings(false, item.owned);
            }
        }
    }


    public void MarkUnwear() {
        item = null;

        gameObject.SetActive(true);

		nameLabel.text = StringHelper.Localize("None");
        iconTexture.mainTexture = noneTexture;

        switch (type) {
            case Type.Shop:
				// Shop cells use a fixed 102x100 icon, and inventory cells use the texture's
				// native size.
				iconTexture.width = 102;
				iconTexture.height = 100;
                break;
            case Type.Items:
                iconTexture.MakePixelPerfect();
                break;
        }
        
        // Cells are reused, so the 45-degree tilt from an earlier hand or shoe item must be
        // undone.
        iconTexture.transform.localRotation = Quaternion.identity;

        defGO.SetActive(false);
        if (costCoinsGO != null) costCoinsGO.SetActive(false);
        if (costGemsGO != null) costGemsGO.SetActive(false);
        if (maskGO != null) maskGO.SetActive(false);
        if (newGO != null) newGO.SetActive(false);

        if (sellSprite != null) sellSprite.enabled = false;

    }

    /// <summary>
    /// Expects a child named UnwearIcon. Find returns null without it, and the next call would
    /// throw.
    /// </summary>
    public void UnmarkUnwear() {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
            w.enabled = true;
        }

        transform.Find("UnwearIcon").gameObject.SetActive(false);
    }

    public void UpdateSlot( ClothingItem i) {
        item = i;

        // A null item hides the cell and leaves item null.
        if (i == null) {
            gameObject.SetActive(false);
            return;
        } else {
            gameObject.SetActive(true);
			nameLabel.text = StringHelper.Localize(i.name);
            iconTexture.mainTexture = i.iconTexture;
            // The icon is fitted to 220 in shop cells and 110 in inventory cells.
            int size = 220;
            if( type == Type.Items ) {
                size = 110;
            }
            UIHelper.MakePixelPerfect( iconTexture, size, size);

            if (i.type == ClothingItem.Type.Handwear || i.type == ClothingItem.Type.Shoes) {
                iconTexture.transform.localRotation = Quaternion.Euler(Vector3.forward * 45);
            } else {
                iconTexture.transform.localRotation = Quaternion.identity;
            }


            defGO.SetActive(true);
            defLabel.text = ""+i.defense;

            // Prices show only for shop cells whose item isn't owned. Coins are used when the
            // active character level reaches unlockedLevel, or when there is no gem price.
            // Example: unlockedLevel 5 and costGems 10 show gems and the mask at level 3, and
            // coins at level 5. The new flag marks items unlocked exactly at the current level,
            // never those at level 0.
            if ((type == Type.Shop) && ClothingDatabase.ownedItems.Contains(i) == false) {
                if (i.unlockedLevel <= CharacterManager.activeCharacterLevel || i.costGems == 0) {
                    costCoinsGO.SetActive(true);
                    costGemsGO.SetActive(false);

                    costCoinsLabel.text = i.costCoins.ToString();
                    newGO.SetActive(i.unlockedLevel > 0 && (i.unlockedLevel == CharacterManager.activeCharacterLevel));

                    maskGO.SetActive(false);

                } else {
                    costCoinsGO.SetActive(false);
                    costGemsGO.SetActive(true);

                    costGemsLabel.text = i.costGems.ToString();
                    newGO.SetActive(false);

                    maskGO.SetActive(true);
                }

            } else {

                // Owned items and all inventory cells get the sell sprite and the item's own new
                // flag, with no price shown.
                if (sellSprite != null) sellSprite.enabled = true;

                newGO.SetActive(i.isNew);
				nameLabel.text = StringHelper.Localize(i.name);
                costCoinsGO.SetActive(false);
                costGemsGO.SetActive(false);

                maskGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// item must be set, and the hint combines its unlock level with its name.
    /// </summary>
    public void ShowUnlockHint(){
        UIShop.instance.ShowClothesUnlockHint(iconTexture.gameObject, 
			StringHelper.Localize("Character level {0} to unlock {1}", "" + item.unlockedLevel, item.name));
    }
}
