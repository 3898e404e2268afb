/*
 * Keeps the clothing catalogue in static lookups by id, name, type and set name, and tracks which
 * items the player owns using an int array in PlayerPrefs. ReadDatabaseColumn builds these lookups
 * one CSV row at a time. Awake must load the saved owned ids first so that rows read afterwards
 * can be marked owned. Obtain methods add items to the front of ownedItems and save the whole list
 * again. On Start, a daily shop of up to six unowned items per type is rerolled once per server
 * calendar day and stored as id arrays, which GetTodayShopList reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One live instance is kept in instance for the icon lookups, while all item data sits in static
/// fields shared across scenes until StaticReset clears them.
/// </summary>
public class ClothingDatabase : Database
{
    /// <summary>
    /// The arrow bag is left out of the daily bag shop and is the default id for AddSpecialItems.
    /// </summary>
    public const int ID_CLOTHING_ARROW_BAG = 7;
    /// <summary>
    /// Upper limit on how many items the daily reroll keeps for each type.
    /// </summary>
    private const int NUM_DAILY_SHOP_ITEMS = 6;
    private const string KEY_CLOTHING_BUYABLE_RESET_DATE = "ClothingBuyableResetDate";
    private const string KEY_CLOTHING_BUYABLE_HEADWEARS = "ClothingBuyableHeadwears";
    private const string KEY_CLOTHING_BUYABLE_HANDWEARS = "ClothingBuyableHandwears";
    private const string KEY_CLOTHING_BUYABLE_EYEWEARS = "ClothingBuyableEyewears";
    private const string KEY_CLOTHING_BUYABLE_SHOES = "ClothingBuyableShoes";
    private const string KEY_CLOTHING_BUYABLE_MOUTHWEARS = "ClothingBuyableMouthwears";
    private const string KEY_CLOTHING_BUYABLE_CLOTHES = "ClothingBuyableClothes";
    private const string KEY_CLOTHING_BUYABLE_BAGS = "ClothingBuyableBags";

    public static List<ClothingItem> specialItemsList = null;

    public static ClothingDatabase instance;
    /// <summary>
    /// Newest items come first, because ObtainClothing inserts at index 0; ClothingItem.isNew
    /// depends on this order.
    /// </summary>
    public static List<ClothingItem> ownedItems = new List<ClothingItem>();

    private static Dictionary<string, ClothingSetItem> clothingSets = new Dictionary<string, ClothingSetItem>();

    private static Dictionary<int, ClothingItem> items = new Dictionary<int, ClothingItem>();
    private static Dictionary<string, ClothingItem> itemsByName = new Dictionary<string, ClothingItem>();
    /// <summary>
    /// The saved owned ids, as read from PlayerPrefs; ReadDatabaseColumn checks new rows against
    /// it.
    /// </summary>
    private static List<int> ownedItemIds = new List<int>();

    private static List<ClothingItem> headwears = new List<ClothingItem>();
    private static List<ClothingItem> handwears = new List<ClothingItem>();
    private static List<ClothingItem> eyewears = new List<ClothingItem>();
    private static List<ClothingItem> shoes = new List<ClothingItem>();
    private static List<ClothingItem> monthwears = new List<ClothingItem>();
    private static List<ClothingItem> clothes = new List<ClothingItem>();
    private static List<ClothingItem> bags = new List<ClothingItem>();

    private static List<string> clothingBundles = new List<string>();

    protected override List<string> bundles { get { return clothingBundles; } }
    protected override string filenameDatabase { get { return "ClothingDatabase"; } }

    /// <summary>
    /// Returns a new list sorted by ascending id, so its order does not depend on the order in
    /// which items were obtained.
    /// </summary>
    public static List<ClothingItem> ownedItemsSorted { get { return ownedItems.OrderBy(i => i.id).ToList(); } }
    public static List<ClothingItem> ownedHeadwears { get { return GetOwned(ClothingItem.Type.Headwear); } }
    public static List<ClothingItem> ownedHandwears { get { return GetOwned(ClothingItem.Type.Handwear); } }
    public static List<ClothingItem> ownedEyewears { get { return GetOwned(ClothingItem.Type.Eyewear); } }
    public static List<ClothingItem> ownedShoess { get { return GetOwned(ClothingItem.Type.Shoes); } }
    public static List<ClothingItem> ownedMouthwears { get { return GetOwned(ClothingItem.Type.Mouthwear); } }
    public static List<ClothingItem> ownedClothes { get { return GetOwned(ClothingItem.Type.Clothes); } }
    public static List<ClothingItem> ownedBags { get { return GetOwned(ClothingItem.Type.Bag); } }
    
    public static List<ClothingItem> unownedHeadwears { get { return GetUnowned(ClothingItem.Type.Headwear); } }
    public static List<ClothingItem> unownedHandwears { get { return GetUnowned(ClothingItem.Type.Handwear); } }
    public static List<ClothingItem> unownedEyewears { get { return GetUnowned(ClothingItem.Type.Eyewear); } }
    public static List<ClothingItem> unownedShoes { get { return GetUnowned(ClothingItem.Type.Shoes); } }
    public static List<ClothingItem> unownedMouthwears { get { return GetUnowned(ClothingItem.Type.Mouthwear); } }
    public static List<ClothingItem> unownedClothes { get { return GetUnowned(ClothingItem.Type.Clothes); } }
    public static List<ClothingItem> unownedBags { get { return GetUnowned(ClothingItem.Type.Bag); } }

    /// <summary>
    /// Joins the sorted owned ids, each followed by a pipe; for example, owned ids 12 and 3 give
    /// "3|12|", and owning nothing gives an empty string.
    /// </summary>
    public static string validateChecksumStr
    {
        get
        {
            string checksumStr = string.Empty;
            foreach (var ownedItem in ownedItemsSorted)
            {
                checksumStr += ownedItem.id + "|";
            }
            return checksumStr;
        }
    }

    protected override void Awake()
    {
        instance = this;
        // The owned ids are loaded before base.Awake, so rows that ReadDatabaseColumn reads from
        // then on can be marked owned.
        ownedItemIds = new List<int>(PlayerPrefsX.GetIntArray("OwnedClothings"));
        base.Awake();
    }

    public void Start()
    {
        UpdateBuyableItems();
    }

    /// <summary>
    /// Turns one CSV row into an item, or merges it into an item already loaded with the same id,
    /// and files it by type and by set.
    /// </summary>
    protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
    {
        // Skips rows with zero or one column, such as blank lines.
        if (cols.Length <= 1)
            return;

        var newItem = new ClothingItem(cols);
        newItem.bundleName = bundleName;

        // is exist, then replace properties, won't add new item
        if (items.ContainsKey(newItem.id))
        {
            // Updates the existing object in place so that references held in the type lists,
            // ownedItems and sets stay valid; CloneFrom does not copy id, bundleName or owned, so
            // those keep their earlier values.
            items[newItem.id].CloneFrom(newItem);
            newItem = items[newItem.id];
        }
        // doesn't exist, add new
        else
        {
            items.Add(newItem.id, newItem);
            // Dictionary.Add throws if a different id already used this name.
            itemsByName.Add(newItem.name, newItem);
            switch (newItem.type)
            {
                case ClothingItem.Type.Headwear: headwears.Add(newItem); break;
                case ClothingItem.Type.Handwear: handwears.Add(newItem); break;
                case ClothingItem.Type.Eyewear: eyewears.Add(newItem); break;
                case ClothingItem.Type.Shoes: shoes.Add(newItem); break;
                case ClothingItem.Type.Mouthwear: monthwears.Add(newItem); break;
                case ClothingItem.Type.Clothes: clothes.Add(newItem); break;
                case ClothingItem.Type.Bag: bags.Add(newItem); break;
            }
            // update owned list
            if (ownedItemIds.Contains(newItem.id))
            {
                newItem.owned = true;
                if (!ownedItems.Contains(newItem))
                {
                    ownedItems.Add(newItem);
                }
            }
        }

        // Add to clothingSets
        if (clothingSets.ContainsKey(newItem.setName))
        {
            // Guards against adding the same object to its set twice when a row is merged again.
            if (!clothingSets[newItem.setName].clothingItems.Contains(newItem))
            {
                clothingSets[newItem.setName].AddClothingItem(newItem);
            }
        }
        else
        {
            var clothingSetItem = new ClothingSetItem(newItem.setName, newItem);
            clothingSets.Add(newItem.setName, clothingSetItem);
        }
    }

    public static void AddBundle(string bundleName)
    {
        clothingBundles.Add(bundleName);
    }

    /// <summary>
    /// Rebuilds ownership from PlayerPrefs: it clears every current owned flag, then marks items in
    /// the order of the saved ids, so ownedItems follows the saved order. Ids that have no loaded
    /// item are skipped.
    /// </summary>
    public static void ReloadOwned()
    {
        ownedItemIds = new List<int>(PlayerPrefsX.GetIntArray("OwnedClothings"));
        foreach (var olsOnwedItem in ownedItems)
        {
            olsOnwedItem.owned = false;
        }
        ownedItems.Clear();

        var allItems = new List<ClothingItem>(items.Values);
        foreach (var ownedItemId in ownedItemIds)
        {
            foreach (var ownedItem in allItems)
            {
                if (ownedItem.id == ownedItemId)
                {
                    ownedItem.owned = true;
                    if (!ownedItems.Contains(ownedItem))
                    {
                        ownedItems.Add(ownedItem);
                    }
                    break;
                }
            }
        }
    }

    public static List<ClothingItem> GetItems()
    {
        // Returns a copy of the values, so callers can change the list without affecting the
        // database.
        return new List<ClothingItem>(items.Values);
    }

    public static ClothingSetItem GetClothingSetItem(string clothingSetName)
    {
        if (!ClothingDatabase.clothingSets.ContainsKey(clothingSetName))
        {
            Debug.LogError("Couldn't find clothing set name:\"" + clothingSetName + "\" in clothing database.");
            return null;
        }
        return ClothingDatabase.clothingSets[clothingSetName];
    }

    public static ClothingItem GetItem(int id)
    {
        if (!items.ContainsKey(id))
        {
            Debug.LogError("Couldn't find clothing ID:" + id + " in clothing database.");
            return null;
        }
        return items[id];
    }

    public static ClothingItem GetItem(string exact)
    {
        if (!itemsByName.ContainsKey(exact))
        {
            Debug.LogError("Couldn't find clothing \"" + exact + "\" in clothing database.");
            return null;
        }
        return itemsByName[exact];
    }

    public static bool CheckExist(int id)
    {
        return items.ContainsKey(id);
    }

    public static bool CheckExist(string exact)
    {
        return itemsByName.ContainsKey(exact);
    }

    /// <summary>
    /// Returns false for an unknown id; GetItem also logs an error in that case.
    /// </summary>
    public static bool CheckOwned(int id)
    {
        var item = GetItem(id);
        if (item != null)
        {
            return item.owned;
        }
        return false;
    }

    /// <summary>
    /// Returns the internal per-type list itself, not a copy; any change a caller makes to it
    /// changes the database. None gives a new empty list.
    /// </summary>
    public static List<ClothingItem> GetList(ClothingItem.Type type)
    {
        switch (type)
        {
            case ClothingItem.Type.Headwear: return headwears;
            case ClothingItem.Type.Handwear: return handwears;
            case ClothingItem.Type.Eyewear: return eyewears;
            case ClothingItem.Type.Shoes: return shoes;
            case ClothingItem.Type.Mouthwear: return monthwears;
            case ClothingItem.Type.Clothes: return clothes;
            case ClothingItem.Type.Bag: return bags;
            default: return new List<ClothingItem>();
        }
    }

    public static List<ClothingItem> GetOwned(ClothingItem.Type type)
    {
        var newList = new List<ClothingItem>();
        foreach (var item in ownedItems)
        {
            if (item.type == type)
            {
                newList.Add(item);
            }
        }
        return newList;
    }

    public static List<ClothingItem> GetUnowned(ClothingItem.Type type)
    {
        // Works on a copy, because GetList returns the shared list.
        var newList = new List<ClothingItem>(GetList(type));
        for (int i = 0, c = newList.Count; i < c; i++)
        {
            if (newList[i].owned)
            {
                // After a removal, i and c are stepped back so the item that shifted into slot i
                // is checked next; for example, with [owned A, B], A is removed, i goes back to
                // -1, and the next pass checks B at index 0.
                newList.RemoveAt(i);
                i--;
                c--;
            }
        }
        // OrderBy is stable, so items that tie on both keys keep their CSV load order.
        newList = newList.OrderBy(i => i.totalLevel).ThenBy(i => i.unlockedLevel).ToList();
        return newList;
    }

    /// <summary>
    /// will return the unowned items of today's shop for the given type, limited to 6 max items
    /// </summary>
    /// <param name="Type"></param>
    /// <returns></returns>
    public static List<ClothingItem> GetTodayShopList(ClothingItem.Type Type)
    {
        int[] ids;
        switch (Type)
        {
            case ClothingItem.Type.Headwear:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_HEADWEARS);
                break;
            case ClothingItem.Type.Handwear:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_HANDWEARS);
                break;
            case ClothingItem.Type.Eyewear:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_EYEWEARS);
                break;
            case ClothingItem.Type.Shoes:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_SHOES);
                break;
            case ClothingItem.Type.Mouthwear:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_MOUTHWEARS);
                break;
            case ClothingItem.Type.Clothes:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_CLOTHES);
                break;
            case ClothingItem.Type.Bag:
                ids = PlayerPrefsX.GetIntArray(KEY_CLOTHING_BUYABLE_BAGS);
                break;
            default:
                ids = null;
                break;
        }
        // Ids saved by the last reroll are filtered against current ownership, so something bought
        // today drops out of the list without a reroll.
        if (ids != null && ids.Length > 0)
        {
            var newList = new List<ClothingItem>();
            for (int i = 0; i < ids.Length; i++)
            {
                if (!ownedItems.Contains(GetItem(ids[i])))
                {
                    newList.Add(GetItem(ids[i]));
                }
            }
            return newList;
        }
        Debug.LogWarning("ClothingDatabase:GetTodayShopList - Returned empty");
        return new List<ClothingItem>();
    }

    /// <summary>
    /// Writes ownedItems in its current, newest-first order; an empty list deletes the key, which
    /// later reads as no owned items.
    /// </summary>
    public static void SaveOwnedClothes()
    {
        if (ownedItems.Count <= 0)
        {
            PlayerPrefs.DeleteKey("OwnedClothings");
        }
        else
        {
            var ownedItemIds = new int[ownedItems.Count];
            for (int i = 0, c = ownedItems.Count; i < c; i++)
            {
                ownedItemIds[i] = ownedItems[i].id;
            }
            PlayerPrefsX.SetIntArray("OwnedClothings", ownedItemIds);
        }
    }

    /// <summary>
    /// Returns one random unowned item per type, in enum order from Headwear to Bag (seven entries,
    /// indices 0 to 6), with null for any type that has nothing unowned. Random.Range with ints
    /// excludes the upper bound, so every index is valid.
    /// </summary>
    public static List<ClothingItem> RandomClothesSetUnowned()
    {
        var clothes = new List<ClothingItem>();
        for (int i = 0; i < (int)ClothingItem.Type.None; i++)
        {
            var list = GetUnowned((ClothingItem.Type)i);
            if (list.Count <= 0)
            {
                clothes.Add(null);
            }
            else
            {
                clothes.Add(list[UnityEngine.Random.Range(0, list.Count)]);
            }
        }
        return clothes;
    }

    public static ClothingItem GetRandomItemByUnlockedLevel(int unlockedLevelThreshold)
    {
        var clothesSet = RandomClothesSetUnowned();
        var list = new List<ClothingItem>();
        foreach (var addedClothing in clothesSet)
        {
            // Only picks whose unlockedLevel is strictly above the threshold count; for example,
            // with a threshold of 5, an item at level 5 is dropped and one at level 6 is kept.
            if (addedClothing != null && addedClothing.unlockedLevel > unlockedLevelThreshold)
            {
                list.Add(addedClothing);
            }
        }

        if (list.Count <= 0)
        {
            Debug.LogWarning("ClothingDatabase:GetRandomItemByUnlockedLevel - No unowned clothing meet the requirement");
            // The fallback is the headwear slot, which can be null when all headwear is owned.
            return clothesSet[0];
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Marks every item in the set as owned. Each ObtainClothing call saves the full owned list, so
    /// a set of n items writes PlayerPrefs n times.
    /// </summary>
    public static ClothingSetItem ObtainClothingSet(string setName)
    {
        var setItem = GetClothingSetItem(setName);
        if (setItem == null)
        {
            Debug.LogWarning("ClothingDatabase:ObtainClothingSet - Clothing set\"" + setName + "\" cant found");
            return null;
        }
        foreach (var ci in setItem.clothingItems)
        {
            ObtainClothing(ci);
        }
        return setItem;
    }

    public static ClothingItem ObtainClothing(int id)
    {
        var ci = GetItem(id);
        return ObtainClothing(ci);
    }
    /// <summary>
    /// The item is inserted only if it is not already owned, but the list is saved and the flag set
    /// in both cases.
    /// </summary>
    public static ClothingItem ObtainClothing(ClothingItem ci)
    {
        if (!ownedItems.Contains(ci))
        {
            ownedItems.Insert(0, ci);
        }
        SaveOwnedClothes();
        ci.owned = true;

        return ci;
    }

    public static ClothingItem ObtainRandomClothing(ClothingItem.Type type = ClothingItem.Type.None)
    {
        var unownedItem = GetRandomClothing(type);
        if (unownedItem != null)
        {
            return ObtainClothing(unownedItem);
        }
        return null;
    }
	
    /// <summary>
    /// Returns null when everything of the type is owned, so the loop below can end. When the only
    /// unowned items are locked, the emergency loop picks any unowned item.
    /// </summary>
    public static ClothingItem GetRandomClothing(ClothingItem.Type type = ClothingItem.Type.None)
    {
        //prevent infinite loop if available = 0
        if (type == ClothingItem.Type.None)
        {
            if (items.Count <= ownedItems.Count)
                return null;
        }
        else
        {
            // With a specific type, ownership is counted within that type; with None, the total
            // item count is compared against the owned count.
            if (GetOwned(type).Count == GetList(type).Count)
                return null;
        }

        ClothingItem randomItem = null;
        // Checks up front whether a matching unlocked, unowned item exists, so the sampling loop
        // runs only when it can end.
        bool anyAvailable = items.Values.Any(i => (type == ClothingItem.Type.None || i.type == type) && !ownedItems.Contains(i) && i.isUnlocked);

        while (anyAvailable && randomItem == null)
        {
            // Rejection sampling: it draws uniformly from all ids and discards any draw of the
            // wrong type, already owned, or still locked, until one passes.
            var keysList = new List<int>(items.Keys);
            randomItem = items[keysList[UnityEngine.Random.Range(0, keysList.Count)]];
            //type conditions
            if (type != ClothingItem.Type.None && randomItem.type != type)
            {
                randomItem = null;
            }
            //owned conditions
            else if (ownedItems.Contains(randomItem))
            {
                randomItem = null;
            }
            //locked conditions
            else if (!randomItem.isUnlocked)
            {
                randomItem = null;
            }
        }

        //emergency
        while (randomItem == null)
        {
            // This loop checks ownership only. The early returns above guarantee that at least one
            // unowned item exists, so it ends.
            var keysList = new List<int>(items.Keys);
            randomItem = items[keysList[UnityEngine.Random.Range(0, keysList.Count)]];
            if (ownedItems.Contains(randomItem))
            {
                randomItem = null;
            }
        }

        return randomItem;
    }

    /// <summary>
    /// Rerolls the daily shop at most once per server calendar day. The stored reset time is
    /// compared by Year, Month and Date, so any difference in date triggers a reroll. A missing key
    /// counts as the first run.
    /// </summary>
    void UpdateBuyableItems()
    {
        string lastResetDateStr = PlayerPrefs.GetString(KEY_CLOTHING_BUYABLE_RESET_DATE);
        DateTime _today = ServerManager.serverTime;
        bool needReset = false;

        // first time or key is broken, reset immediately
        if (string.IsNullOrEmpty(lastResetDateStr))
        {
            needReset = true;
            // The time is stored as text and parsed back with DateTime.Parse on the next check.
            PlayerPrefs.SetString(KEY_CLOTHING_BUYABLE_RESET_DATE, ServerManager.serverTime.ToString());
        }
        else
        {
            DateTime lastestResetDate = DateTime.Parse(lastResetDateStr);
           
            if (_today.Year == lastestResetDate.Year && _today.Month == lastestResetDate.Month && _today.Date == lastestResetDate.Date)
            {
                // same day don't reset
                needReset = false;
            }
            else
            {
                // another daht, reset!
                needReset = true;
                PlayerPrefs.SetString(KEY_CLOTHING_BUYABLE_RESET_DATE, ServerManager.serverTime.ToString());
            }
        }

        // For each type it starts from the sorted unowned list and removes random entries until
        // six remain; for example, 10 unowned items lose 4 random ones, and the other 6 keep their
        // sorted order. Lists of six or fewer are saved whole.
        if (needReset)
        {
            // headwears
            var list = new List<ClothingItem>(unownedHeadwears);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            var idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_HEADWEARS, idsList);

            // handwears
            list = new List<ClothingItem>(unownedHandwears);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_HANDWEARS, idsList);

            // eyewears
            list = new List<ClothingItem>(unownedEyewears);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_EYEWEARS, idsList);

            // shoes
            list = new List<ClothingItem>(unownedShoes);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_SHOES, idsList);

            // monthwears
            list = new List<ClothingItem>(unownedMouthwears);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_MOUTHWEARS, idsList);

            // clothes
            list = new List<ClothingItem>(unownedClothes);
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_CLOTHES, idsList);

            // bags
            list = new List<ClothingItem>(unownedBags);
            for (int i = 0; i < list.Count; i++)
            {
                //skip arrow bag
                if(list[i].id == ID_CLOTHING_ARROW_BAG)
                {
                    list.RemoveAt(i);
                }
            }
            if (list.Count > NUM_DAILY_SHOP_ITEMS)
            {
                while (list.Count > NUM_DAILY_SHOP_ITEMS)
                {
                    var idx = UnityEngine.Random.Range(0, list.Count);
                    list.RemoveAt(idx);
                }
            }
            idsList = ClothingListToIdArray(list);
            PlayerPrefsX.SetIntArray(KEY_CLOTHING_BUYABLE_BAGS, idsList);
        }
    }

    /// <summary>
    /// Converts a list to its ids in the same order; a null or empty list gives null instead of an
    /// empty array.
    /// </summary>
    static int[] ClothingListToIdArray(List<ClothingItem> clothes)
    {
        if (clothes != null && clothes.Count > 0)
        {
            var newList = new int[clothes.Count];
            for (int i = 0; i < clothes.Count; i++)
            {
                newList[i] = clothes[i].id;
            }
            return newList;
        }
        return null;
    }

    /// <summary>
    /// Adds to a list that is created on first use. A duplicate id is added again and is not
    /// filtered out.
    /// </summary>
    public static void AddSpecialItems(int id = ID_CLOTHING_ARROW_BAG)
    {
        if (specialItemsList == null)
        {
            specialItemsList = new List<ClothingItem>();
        }
        specialItemsList.Add(GetItem(id));
    }

    /// <summary>
    /// Searches the "clothings" bundle first, then each registered bundle in the order it was
    /// added, and returns the first texture found or null. It needs instance to be set, which
    /// happens in Awake.
    /// </summary>
    public static Texture GetIconTexture(string iconTextureName)
    {
        //find local clothes texture first
        var loadedTexture = AssetBundleManager.LoadTexture("clothings", iconTextureName, true);
        if (loadedTexture != null)
        {
            return loadedTexture;
        }

        //then find in bundles
        foreach (string bundle in instance.bundles)
        {
            loadedTexture = AssetBundleManager.LoadTexture(bundle, iconTextureName, true);
            if (loadedTexture != null)
            {
                return loadedTexture;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same search order as GetIconTexture, but loads a sprite.
    /// </summary>
    public static Sprite GetIconSprite(string iconSpriteName)
    {
        //find local clothes sprite first
        var loadedSprite = AssetBundleManager.LoadSprite("clothings", iconSpriteName, true);
        if (loadedSprite != null)
        {
            return loadedSprite;
        }

        //then find in bundles
        foreach (string bundle in instance.bundles)
        {
            loadedSprite = AssetBundleManager.LoadSprite(bundle, iconSpriteName, true);
            if (loadedSprite != null)
            {
                return loadedSprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Empties the item lookups, the per-type lists and the owned list before the database is
    /// loaded again.
    /// </summary>
    public static void StaticReset()
    {
        items.Clear();
        itemsByName.Clear();
        ownedItems.Clear();
        headwears.Clear();
        handwears.Clear();
        eyewears.Clear();
        shoes.Clear();
        monthwears.Clear();
        clothes.Clear();
        bags.Clear();
    }
}
