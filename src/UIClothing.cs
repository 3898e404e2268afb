/*
 * Base class for the clothing screens. Each subclass fills showList for a type filter, then
 * UpdatePage rebuilds the slot grid and highlights the matching type button. curType holds the
 * filter, with -1 meaning all types. ReloadPage replays the matching Show method, so a subclass
 * override reloads showList before the redraw. Wearing, unwearing and stripping calls are
 * forwarded to the ClothingChanger singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class UIClothing : MonoBehaviour {
	public GameObject slotPrefab;
	public GameObject clothesHolderGO;
    public Transform boyHolderTrans;
    public UILabel defLabel;

    public Transform typeButtonsTrans;

    public bool debugMode;

    [HideInInspector] public int curType;
    protected List<UIClothingSlot> slots = new List<UIClothingSlot>();

    protected List<ClothingItem> showList;

    
    public void StripBoy() {
        ClothingChanger.instance.StripBoy();
    }

    /// <summary>
    /// -1 stands for the type now shown. On the All page that type is itself -1, so -1 is passed
    /// on.
    /// </summary>
    public void Unwear(int i = -1) {
        if (i == -1) i = curType;
        ClothingChanger.instance.Unwear(i);
    }

    public void ResetWear(int i = -1, bool resetToSavedClothes = true) {
        if (i == -1) i = curType;
        ClothingChanger.instance.ResetWear( i, resetToSavedClothes);
    }

    public void Wear(ClothingItem i) {
        ClothingChanger.instance.Wear( i);
    }

    public void ResetClothingChanger() {
        ClothingChanger.instance.ParentToUI(boyHolderTrans);
    }

    public void HideClothingChanger() {
        ClothingChanger.instance.gameObject.SetActive(false);
    }

    public virtual void ShowAll() {
        curType = -1;
        UpdatePage();
    }

    public virtual void ShowHeadwears() {
        curType = (int)ClothingItem.Type.Headwear;
        UpdatePage();
    }

    public virtual void ShowHandwears() {
        curType = (int)ClothingItem.Type.Handwear;
        UpdatePage();
    }

    public virtual void ShowEyewears() {
        curType = (int)ClothingItem.Type.Eyewear;
        UpdatePage();
    }

    public virtual void ShowShoes() {
        curType = (int)ClothingItem.Type.Shoes;
        UpdatePage();
    }

    public virtual void ShowMouthwears() {
        curType = (int)ClothingItem.Type.Mouthwear;
        UpdatePage();
    }

    public virtual void ShowClothes() {
        curType = (int)ClothingItem.Type.Clothes;
        UpdatePage();
    }

    public virtual void ShowBags() {
        curType = (int)ClothingItem.Type.Bag;
        UpdatePage();
    }

    public void UpdatePage() {
        UpdateSlots();
        UpdateButtons();
    }

    /// <summary>
    /// Dispatch goes through the virtual Show methods rather than calling UpdatePage alone, so a
    /// subclass refreshes showList from its data first. A curType that matches no case does
    /// nothing.
    /// </summary>
    public void ReloadPage() {
        switch (curType) {
            case -1:
                ShowAll();
                break;
            case (int)ClothingItem.Type.Headwear:
                ShowHeadwears();
                break;
            case (int)ClothingItem.Type.Handwear:
                ShowHandwears();
                break;
            case (int)ClothingItem.Type.Eyewear:
                ShowEyewears();
                break;
            case (int)ClothingItem.Type.Shoes:
                ShowShoes();
                break;
            case (int)ClothingItem.Type.Mouthwear:
                ShowMouthwears();
                break;
            case (int)ClothingItem.Type.Clothes:
                ShowClothes();
                break;
            case (int)ClothingItem.Type.Bag:
                ShowBags();
                break;

        }
    }

    protected virtual void UpdateSlots() {

        // A null showList means no page has been chosen yet, and the slots are left as they are.
        // An empty showList destroys every slot, including the None slot.
        if (showList == null ) {
            return;
        } else if ( showList.Count == 0) {
            CleanUp();
            return;
        }

        // The grid holds one slot per item plus a trailing None slot. A matching count means the
        // layout is unchanged: 5 items with 6 slots is not a first time, while 5 items with 4
        // slots is.
        bool firstTime = showList.Count != (slots.Count - 1);

        int n = 0;
        // The loop runs showList.Count + 1 times, and the extra pass (i == j) fills the None slot.
        // Missing slots are created from slotPrefab and named with a two-digit index, so i = 2
        // gives the prefab name followed by 03.
        for (int i = 0, j = showList.Count; i <= j; i++, n++) {
            if (n >= slots.Count) {
                GameObject go = NGUITools.AddChild(clothesHolderGO, slotPrefab);
                go.name = slotPrefab.name + (i + 1).ToString("D2");
                UIClothingSlot ucs = go.GetComponent<UIClothingSlot>();
                // The slot type decides which screen a slot's clicks are sent to and how it shows
                // prices.
                ucs.type = this is UIClothingShop ? UIClothingSlot.Type.Shop : UIClothingSlot.Type.Items;
                slots.Add(ucs);
            }

            if (i == j) {
				slots[n].MarkUnwear();
            } else {
                 slots[n].UpdateSlot(showList[i]);
            }
        }

        // The i-- and i++ cancel each other, so i stays at n while j counts down, and each pass
        // removes slots[n]. With 8 slots and n = 6, two passes remove the last two. Clearing the
        // parent takes the slot out of the holder's children at once, because Destroy only takes
        // effect later in the frame.
        for (int i = n, j = slots.Count; i < j; i--, j--, i++) {
            slots[i].transform.parent = null;
            Destroy(slots[i].gameObject);
            slots.RemoveAt(i);
        }
        
        if (firstTime) {
            // The coroutine is started on TTMonoBehaviour.instance rather than on this component.
            // It waits until the holder is active in the hierarchy before repositioning the grid.
            TTMonoBehaviour.instance.StartCoroutine(WaitAndRepositionUIGrid());
        }
        

        clothesHolderGO.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    System.Collections.IEnumerator WaitAndRepositionUIGrid() {
        while ( clothesHolderGO.gameObject.activeInHierarchy == false) yield return null;
        clothesHolderGO.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// The shop has no All page, so a negative curType is set to 0 and stored. Buttons are matched
    /// when their name contains the type name, such as Headwear or All. The match is tinted orange
    /// and every other button white.
    /// </summary>
    public void UpdateButtons() {
        if ( this is UIClothingShop && curType < 0) {
            curType = 0;
        }
        
        string curTypeName = curType < 0 ? "All" : ((ClothingItem.Type)curType).ToString();

        foreach (Transform child in typeButtonsTrans) {
            if (child == null) continue;
            UISprite sp = child.GetComponent<UISprite>();
            if (sp == null) continue;
            if ( child.name.Contains(curTypeName)) {
                sp.color = new Color(1, 0.725f, 0);
            } else {
                sp.color = Color.white;
            }
        }
    }

    public void CleanUp() {
        // As in UpdateSlots, i stays at 0 while j counts down, so each pass removes the first slot
        // until none remain.
        for (int i = 0, j = slots.Count; i < j; i--, j--, i++) {
            Destroy(slots[i].gameObject);
            slots.RemoveAt(i);
        }
    }

    /// <summary>
    /// Waits the given number of seconds, then scrolls the holder's parent scroll view back to its
    /// start.
    /// </summary>
    protected IEnumerator RepositionGrid(float waitingTime = 0) {
        yield return new WaitForSeconds(waitingTime);
        clothesHolderGO.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
}
