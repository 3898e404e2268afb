/*
 * Holds one clothing row from the catalogue CSV along with its owned flag, which ClothingDatabase
 * sets. Derived properties work out the price currency, the new-item badge, the icon lookup and
 * the unlock state from the active character level.
 */
using UnityEngine;

public class ClothingItem
{
    public enum Type { Headwear, Handwear, Eyewear, Shoes, Mouthwear, Clothes, Bag, None }
    public int id;
    public string name;
    public Type type;
    public bool isAppend;
    public int costCoins;
    public int costGems;
    public int defense;
    public bool skipLeft;
    public int unlockedLevel;
    public string bundleName;
    public string setName;
    public bool owned;

    /// <summary>
    /// Reads columns by position in this order: id, name, type code, isAppend, coins, gems,
    /// unlockedLevel, defense, skipLeft, setName. A row with fewer than ten columns throws an
    /// IndexOutOfRangeException.
    /// </summary>
    public ClothingItem(string[] cols)
    {
        var i = 0;
        id = CSVHelper.GetInt(cols[i++]);
        name = cols[i++];
        type = GetClothesType(cols[i++]);
        isAppend = CSVHelper.GetBool(cols[i++]);
        costCoins = CSVHelper.GetInt(cols[i++]);
        costGems = CSVHelper.GetInt(cols[i++]);
        unlockedLevel = CSVHelper.GetInt(cols[i++]);
        defense = CSVHelper.GetInt(cols[i++]);
        skipLeft = CSVHelper.GetBool(cols[i++]);
        setName = cols[i++];
    }

    public ShopItemType cost
    {
        get
        {
            // Locked items are priced in gems and unlocked items in coins.
            return isUnlocked ? ShopItemType.Coin : ShopItemType.Gem;
        }
    }

    public bool isNew
    {
        get
        {
            // Counts as new while it is among the first five entries of ownedItems, which
            // ObtainClothing keeps newest first.
            if (owned)
            {
                for (int i = 0; i < 5 && i < ClothingDatabase.ownedItems.Count; i++) 
                {
                    if (ClothingDatabase.ownedItems[i] == this) 
                    {
                        return true;
                    }
                }           
            }                  
            return false;
        }
    }

    /// <summary>
    /// For example, "Red Hat" becomes "clothing_red_hat".
    /// </summary>
    string filename { get { return "clothing_" + name.ToLower().Replace(" ", "_"); } }
    public Texture iconTexture
    {
        get
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                return AssetBundleManager.LoadLocalClothingTexture(filename);
            }
            else
            {
                return AssetBundleManager.LoadTexture(bundleName, filename, false);
            }
        }
    }

    public Sprite iconSprite
    {
        get
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                return AssetBundleManager.LoadLocalClothingSprite(filename);
            }
            else
            {
                return AssetBundleManager.LoadSprite(bundleName, filename, false);
            }
        }
    }

    public bool isUnlocked
    {
        get
        {
            // Zero or a negative level means the item is always unlocked; otherwise the active
            // character must be at least that level.
            if (unlockedLevel <= 0)
                return true;

            return unlockedLevel <= CharacterManager.activeCharacterLevel;
        }
    }

    public int totalLevel
    {
        get
        {
            int level = CharacterManager.activeCharacterLevel;
            // A negative character level maps to int.MaxValue.
            if (level < 0)
                level = int.MaxValue;
            return level;
        }
    }

    public void CloneFrom(ClothingItem ci)
    {
        this.name = ci.name;
        this.type = ci.type;
        this.isAppend = ci.isAppend;
        this.costCoins = ci.costCoins;
        this.costGems = ci.costGems;
        this.unlockedLevel = ci.unlockedLevel;
        this.defense = ci.defense;
        this.skipLeft = ci.skipLeft;
        this.setName = ci.setName;
    }

    Type GetClothesType(string str)
    {
        switch(str)
        {
            case "H": return Type.Headwear;
            case "A": return Type.Handwear;
            case "E": return Type.Eyewear;
            case "S": return Type.Shoes;
            case "M": return Type.Mouthwear;
            case "C": return Type.Clothes;
            case "B": return Type.Bag;
        }
        // Any unknown type code falls back to Handwear.
        return Type.Handwear;
    }

    public override string ToString()
    {
        return string.Format("[ClothingItem: id={0}, name={1}, type={2}, costCoins={3}, costGems={4}]", id, name, type, costCoins, costGems);
    }
}
