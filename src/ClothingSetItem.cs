/*
 * Groups the clothing items that share a set name, in the order ClothingDatabase files them. Set
 * icons are found through ClothingDatabase's bundle search, using the "clothing_set_" prefix plus
 * the set name in lowercase with spaces turned into underscores.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothingSetItem
{
    public string name;
    public List<ClothingItem> clothingItems;

    public ClothingSetItem(string name, ClothingItem clothingItem)
    {
        this.name = name;
        this.clothingItems = new List<ClothingItem>() { clothingItem };
    }

    public Texture iconTexture
    {
        get
        {
            return ClothingDatabase.GetIconTexture("clothing_set_" + name.ToLower().Replace(" ", "_"));
        }
    }

    public Sprite iconSprite
    {
        get
        {
            return ClothingDatabase.GetIconSprite("clothing_set_" + name.ToLower().Replace(" ", "_"));
        }
    }

    public void AddClothingItem(ClothingItem clothingItem)
    {
        this.clothingItems.Add(clothingItem);
    }

    public override string ToString()
    {
        var clothings = string.Empty;
        foreach (var clothingItem in clothingItems)
        {
            clothings += clothingItem.ToString();
        }
        return string.Format("[ClothingSetItem: name={0}, clothingItems={1}]", name, clothings);
    }
}
