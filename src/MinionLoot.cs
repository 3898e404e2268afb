/*
 * Holds one friend minion's pending loot: the reward type it carries and the server time after
 * which it can be collected. It round-trips through a "Type/binaryTime" string. Each collection
 * rolls a new weighted type and a new wait of 10 to 59 minutes, then saves the friend stats list.
 */
using UnityEngine;
using System;

public class MinionLoot
{
    public const int MIN_LOOT_TIME = 10;
    public const int MAX_LOOT_TIME = 60;

    public enum Type
    {
        Coin,
        MoneyBagSmall,
        MoneyBagMedium,
        MoneyBagBig,
        Gem,
        Common,
        Uncommon,
        Rare,
        Platinum,

        /// <summary>
        /// Sentinel that counts the real types; the loops stop before it, so new types must be
        /// added above it.
        /// </summary>
        _LastDoNotUse,
    };

    public Type type;
    public DateTime nextLootTime = ServerManager.serverTime;

    public MinionLoot()
    { }

    public MinionLoot(Type type, DateTime nextLootTime)
    {
        this.type = type;
        this.nextLootTime = nextLootTime;
    }

    public bool canLoot
    {
        // Strictly after: at exactly nextLootTime the loot is not ready yet.
        get { return ServerManager.serverTime > nextLootTime; }
    }

    public static MinionLoot CreateMinionLoot(string str)
    {
        // Splits on the '/' written by ToString. Input with no separator yields a default loot:
        // Coin, ready at the server time of construction.
        string[] strs = str.Split("/"[0]);
        if (strs.Length < 2)
        {
            return new MinionLoot();
        }
        else
        {
            return new MinionLoot((Type)Enum.Parse(typeof(Type), strs[0]), DateTime.FromBinary(Convert.ToInt64(strs[1])));
        }
    }

    public void SetNextLootTime()
    {
        // Integer Random.Range excludes the maximum, so the wait is 10 to 59 minutes.
        nextLootTime = ServerManager.serverTime.AddMinutes(UnityEngine.Random.Range(MIN_LOOT_TIME, MAX_LOOT_TIME));
        type = RandomLootType();

        MyInfo.WriteFriendStatsList();
    }
    
    float GetLootChance(Type lootType)
    {
        switch (lootType)
        {
            case Type.Coin: return 100f;
            case Type.MoneyBagSmall: return 5f;
            case Type.MoneyBagMedium: return 3.5f;
            case Type.MoneyBagBig: return 1.5f;
            case Type.Gem: return 0.5f;
            case Type.Common: return 0.5f;
            case Type.Uncommon: return 0.25f;
            case Type.Rare: return 0.1f;
            case Type.Platinum: return 0.05f;
            default: return 0f;
        }
    }

    Type RandomLootType()
    {
        float f = UnityEngine.Random.value;
        float sum = 0f;
        float p = 0f;

        // The weights sum to 111.4. Coin wins when the roll is at most 100/111.4 ≈ 0.898, the
        // small bag up to ≈ 0.943, and so on. The Coin return after the loop covers a roll beyond
        // the last rounded cumulative share.
        for (int i = 0; i < (int)Type._LastDoNotUse; i++)
        {
            sum += GetLootChance((Type)i);
        }
        for (int i = 0; i < (int)Type._LastDoNotUse; i++)
        {
            p += GetLootChance((Type)i) / sum;
            if (f <= p) return (Type)i;
        }

        return MinionLoot.Type.Coin;
    }

    public override string ToString()
    {
        return type.ToString() + "/" + nextLootTime.ToBinary().ToString();
    }
}
