/*
 * Holds one card definition parsed from a CSV row and derives display data from it. That data
 * covers sprite names built from colour, type and rareness, a tint colour, and icon assets. The
 * icons are loaded lazily, either from local card resources or from a named asset bundle. The
 * constructor reads columns by position, so the column order is fixed. CloneFrom copies the
 * gameplay fields from another card but not id, bundleName, the damage multiplier or the cached
 * icons.
 */
using UnityEngine;

public class CardBaseItem
{
    /// <summary>
    /// Rareness at or above this marks a gold card, which switches both border sprite names to the
    /// gold variants.
    /// </summary>
    private const int GOLD_RARENESS = 7;

    public enum CardColor
    {
        Red,
        Yellow,
        Green,
        Blue,
        Black,
        NONE
    }

    public enum CardType
    {
        Enhance,
        Rush,
        Shield,
        Melee,
        Range,
        Summon,
        Perk,
        Nuke
    }

    public int initUseCount = 5;

    public CardType type = CardType.Rush;
    public string bundleName = string.Empty;

    public int id;

    public string name;
    public string bonus;
    public string description;

    public float duration;
    public float cooldown;

    public int rareness;

    public int particles;

    public float upgradeDamageMultiplier;
    public float upgradeEffectMultiplier;
    public float upgradeParticleMultiplier;
    public float upgradeCooldownMultiplier;

    public CardColor color;
    public bool isExtendDurationInUpgrade;

    public int baseDamage;

    public TitleAdjective titleAdjective;

    private Texture _iconTexture;
    private Sprite _iconSprite;

    public bool isGold
    {
        get
        {
            return rareness >= GOLD_RARENESS;
        }
    }

    public bool isPassive
    {
        get
        {
            // A card with zero or negative particles counts as passive.
            return particles <= 0;
        }
    }

    public string borderSpriteName
    {
        get
        {
            return "card_bg_" + (isGold ? "gold" : "common");
        }
    }

    public string borderSmallSpriteName
    {
        get
        {
            return "card_bg_" + (isGold ? "gold" : "common") + "_ci";
        }
    }

    public string iconFilename
    {
        // RUSH CURSE -> cards_rush_curse
        get
        {
            return "cards_" + name.ToLower().Replace(" ", "_").Replace("'", string.Empty).Replace(".", string.Empty);
        }
    }

    public Color borderColor
    {
        get
        {
            switch (color)
            {
                case CardColor.Red: return new Color(1f, 0.3f, 0.2f);
                case CardColor.Yellow: return new Color(1f, 1f, 0.5f);
                case CardColor.Green: return new Color(0.4f, 1f, 0.4f);
                case CardColor.Blue: return new Color(0.3f, 0.6f, 0.9f);
                case CardColor.Black: return new Color(0.4f, 0.4f, 0.3f);
                // NONE, and any value not listed above, maps to white.
                default: return Color.white;
            }
        }
    }

    public Texture iconTexture
    {
        get
        {
            // Loaded once and then cached; if the load returns null, it is retried on the next
            // access. An empty bundleName selects the local card texture.
            if (_iconTexture == null)
            {
                if (string.IsNullOrEmpty(bundleName))
                    _iconTexture = AssetBundleManager.LoadLocalCardTexture(iconFilename);
                else
                    _iconTexture = AssetBundleManager.LoadTexture(bundleName, iconFilename, false);
            }

            return _iconTexture;
        }
    }

    public Sprite iconSprite
    {
        get
        {
            if (_iconSprite == null)
            {
                if (string.IsNullOrEmpty(bundleName))
                    _iconSprite = AssetBundleManager.LoadLocalCardSprite(iconFilename);
                else
                    _iconSprite = AssetBundleManager.LoadSprite(bundleName, iconFilename, false);
            }

            return _iconSprite;
        }
    }

    public string skill
    {
        get
        {
            // Same cleanup as iconFilename but without lowercasing or a prefix: "Bull's Eye."
            // becomes "BullsEye".
            return name.Replace(" ", string.Empty).Replace("'", string.Empty).Replace(".", string.Empty);
        }
    }

    public string colorNameLower
    {
        get
        {
            return color.ToString().ToLower();
        }
    }

    public string iconBackgroundSpriteName
    {
        get
        {
            return colorNameLower + "Large";
        }
    }

    public string iconBackgroundSmallSpriteName
    {
        get
        {
            return colorNameLower + "Small";
        }
    }

    public string colorSpriteName
    {
        get
        {
            return "card_color_" + colorNameLower;
        }
    }

    public string typeSpriteName
    {
        get
        {
            return "card_type_" + type.ToString().ToLower();
        }
    }

    /// <summary>
    /// Column layout: 0 id, 1 name, 2 colour, 3 type, 4 rareness, 5 particles, 6 duration, 7
    /// cooldown, 8 use count, 9 bonus, 10 description, 11 upgrade multipliers, 12 skipped, 13
    /// upgrade targets, 14 particle multiplier, 15 cooldown multiplier, 16 base damage, 19 title
    /// adjective. The row therefore needs at least 20 columns.
    /// </summary>
    public CardBaseItem(string[] cols)
    {
        int index = 0;
        id = CSVHelper.GetInt(cols[index++]);
        name = cols[index++];
        // An empty colour defaults to Red and an empty type to Perk. A non-empty value that is not
        // an exact, case-sensitive enum member name makes Enum.Parse throw.
        color = (string.IsNullOrEmpty(cols[index++]) == false) ?	
        			(CardColor) System.Enum.Parse(typeof(CardColor), cols[index-1]) : CardColor.Red;
        
        type = (string.IsNullOrEmpty(cols[index++]) == false) ?
        			(CardType) System.Enum.Parse(typeof(CardType), cols[index-1]) : CardType.Perk;
        rareness = CSVHelper.GetInt(cols[index++], 1);
        particles = CSVHelper.GetInt(cols[index++]);
        duration = CSVHelper.GetFloat(cols[index++]);
        cooldown = CSVHelper.GetInt(cols[index++]);

        initUseCount = CSVHelper.GetInt(cols[index++]);
        bonus = cols[index++];
        description = cols[index++];
        GetUpgradeMultiplier(cols[index++]);
        index++;
        isExtendDurationInUpgrade = GetUpgradeTarget(cols[index++]);
        upgradeParticleMultiplier = CSVHelper.GetFloat(cols[index++]);
        upgradeCooldownMultiplier = CSVHelper.GetFloat(cols[index++]);
        baseDamage = CSVHelper.GetInt(cols[index++]);

        titleAdjective = new TitleAdjective(cols[19]);
    }

    public void CloneFrom(CardBaseItem cbi)
    {
        name = cbi.name;
        color = cbi.color;
        type = cbi.type;
        rareness = cbi.rareness;
        particles = cbi.particles;
        duration = cbi.duration;
        cooldown = cbi.cooldown;

        initUseCount = cbi.initUseCount;
        bonus = cbi.bonus;
        description = cbi.description;
        upgradeEffectMultiplier = cbi.upgradeEffectMultiplier;
        isExtendDurationInUpgrade = cbi.isExtendDurationInUpgrade;
        upgradeParticleMultiplier = cbi.upgradeParticleMultiplier;
        upgradeCooldownMultiplier = cbi.upgradeCooldownMultiplier;
        baseDamage = cbi.baseDamage;
        titleAdjective = cbi.titleAdjective;
    }

    private bool GetUpgradeTarget(string s)
    {
        // Returns true if any '|'-separated entry equals "duration" ignoring case, for example
        // "Damage|Duration".
        string[] items = CSVHelper.GetStringArrayBy(s, "|");

        if (items == null || items.Length == 0)
        {
            return false;
        }

        foreach (string item in items)
        {
            if (item.ToLower() == "duration")
            {
                return true;
            }
        }

        return false;
    }

    private void GetUpgradeMultiplier(string s)
    {
        string[] items = s.Split('|');

        // "1.2|1.5" sets effect 1.2 and damage 1.5; a single value leaves upgradeDamageMultiplier
        // at 0. Parts after the second are ignored. Split always yields at least one element, so
        // items[0] exists.
        if (items.Length == 1)	//Single multiplier, only usefull for effect
        {
            upgradeEffectMultiplier = CSVHelper.GetFloat(items[0]);
        }
        else	//Seperate multipliers for damage and effect
        {
            upgradeEffectMultiplier = CSVHelper.GetFloat(items[0]);
            upgradeDamageMultiplier = CSVHelper.GetFloat(items[1]);
        }
    }

    public int numStars
    {
        get
        {
            // Integer division: rareness 7 gives 3 stars, while rareness 1 gives Max(1, 0) = 1.
            return Mathf.Max(1, rareness / 2);
        }
    }

    public override string ToString()
    {
        return string.Format("[CardBaseItem: id={0}, name={1}, type={2}, color={3}, rareness={4}]", id, name, type, color, rareness);
    }
}
