/*
 * Shows and hands out a friend minion's loot icon. MinionUpdater supplies the friend stats and
 * itself, then calls Reload. Once the loot is ready, Reload shows the icon with the sprite and
 * scale for its type, enables this collider and disables the minion's own, and for card types
 * pre-rolls the card. GetLoot turns this collider off, grants the reward a frame later, plays the
 * animation and schedules the next loot; 2.5 seconds after the click it asks the updater to pop up
 * the bubble.
 */
using UnityEngine;
using System.Collections;

public class MinionLootManager : MonoBehaviour {

    /// <summary>
    /// Delay after collecting before the minion's bubble is asked to reappear.
    /// </summary>
    const float BUBBLE_POPUP_TIME = 2.5f;   

    public int minionLevel = 1;
    public PlayerStats friendStats;
    public MinionUpdater minionUpdater;

    /// <summary>
    /// Card rolled in Reload for card-type loot and granted in GetLootCoroutine, so Reload must run
    /// before GetLoot for those types.
    /// </summary>
    CardGameItem item;
    UISprite lootSprite;

    void Awake()
    {
        lootSprite = GetComponent<UISprite>();
    }

    public void Reload()
    {       
        if (friendStats.minionLoot.canLoot)
        {
            // enable sprite
            lootSprite.enabled = true;
            ToggleCollider();

            // Position and scale are reset on each reload because the per-type cases below
            // multiply localScale, which would otherwise compound over repeated reloads.
            transform.localPosition = new Vector3(0f, 0f, -5f);
            transform.localScale = Vector3.one;

            switch (friendStats.minionLoot.type)
            {
                case MinionLoot.Type.Coin:
                    {
                        lootSprite.spriteName = "common_coin";
                        lootSprite.MakePixelPerfect();
                        transform.localScale *= 1.2f;
                    }                    
                    break;

                case MinionLoot.Type.MoneyBagSmall:
                case MinionLoot.Type.MoneyBagMedium:
                case MinionLoot.Type.MoneyBagBig:
                    {
                        lootSprite.spriteName = "common_money_bag";
                        lootSprite.MakePixelPerfect();

                        // All three bags share one sprite and differ only in scale: 0.8, 1 and
                        // 1.2.
                        if (friendStats.minionLoot.type == MinionLoot.Type.MoneyBagSmall)
                        {
                            transform.localScale *= 0.8f;
                        }
                        else if (friendStats.minionLoot.type == MinionLoot.Type.MoneyBagMedium)
                        {
                            transform.localScale *= 1f;
                        }
                        else
                        {
                            transform.localScale *= 1.2f;
                        }                        
                    }
                    break;

                case MinionLoot.Type.Gem:
                    {
                        lootSprite.spriteName = "common_pball";
                        lootSprite.MakePixelPerfect();
                        transform.localScale *= 1.4f;
                    }
                    break;

                case MinionLoot.Type.Common:
                case MinionLoot.Type.Uncommon:
                case MinionLoot.Type.Rare:
                case MinionLoot.Type.Platinum:
                    {
                        lootSprite.spriteName = "card_back";
                        lootSprite.MakePixelPerfect();
                        // The card back is halved; the actual card is rolled below but not shown.
                        transform.localScale *= 0.5f;

                        switch (friendStats.minionLoot.type)
                        {
                            case MinionLoot.Type.Common:
                                // Integer Random.Range excludes its maximum, so the tiers draw
                                // 1–4, 4–6, 6–7 and 8–9; the value is passed to CreateRandom
                                // unchanged.
                                item = CardGameItem.CreateRandom(UnityEngine.Random.Range(1, 5));
                                break;
                            case MinionLoot.Type.Uncommon:
                                item = CardGameItem.CreateRandom(UnityEngine.Random.Range(4, 7));
                                break;
                            case MinionLoot.Type.Rare:
                                item = CardGameItem.CreateRandom(UnityEngine.Random.Range(6, 8));
                                break;
                            case MinionLoot.Type.Platinum:
                                item = CardGameItem.CreateRandom(UnityEngine.Random.Range(8, 10));
                                break;
                        }                        
                    }
                    break;
            }
            // The minion itself stops taking clicks while its loot is on display.
            minionUpdater.DisableCollider();
        }
        else
        {
            // disable sprite and collider
            lootSprite.enabled = false;
            // With no ready loot, both the icon and its click target are turned off.
            ToggleCollider(false);
        }
    }

    public void GetLoot()
    {        
        // The collider goes off first, so a second click cannot start another grant.
        ToggleCollider(false);
        StartCoroutine(GetLootCoroutine());
        StartCoroutine(PopUpBobble());
    }

    IEnumerator GetLootCoroutine()
    {
        // The reward is granted one frame after the click.
        yield return null;

        switch (friendStats.minionLoot.type)
        {
            case MinionLoot.Type.Coin:
                CoinsGemsManager.GainCoins(1);
                GameAnalytics.BonusCoinMinion(1);
                break;
            case MinionLoot.Type.MoneyBagSmall:
                CoinsGemsManager.GainCoins(5);
                GameAnalytics.BonusCoinMinion(5);
                break;
            case MinionLoot.Type.MoneyBagMedium:
                CoinsGemsManager.GainCoins(20);
                GameAnalytics.BonusCoinMinion(20);
                break;
            case MinionLoot.Type.MoneyBagBig:
                CoinsGemsManager.GainCoins(100);
                GameAnalytics.BonusCoinMinion(100);
                break;
            case MinionLoot.Type.Gem:
                CoinsGemsManager.GainGems(1);
                GameAnalytics.BonusGemMinion(1);
                break;
            case MinionLoot.Type.Common:
            case MinionLoot.Type.Uncommon:
            case MinionLoot.Type.Rare:
            case MinionLoot.Type.Platinum:
                // Equips the card rolled in Reload.
                CardLibrary.Equip(item, true);
                GameAnalytics.BonusCardMinion();
                break;
        }

        // SetNextLootTime rerolls the type and sets a time at least ten minutes ahead, then writes
        // the friend stats list, so canLoot is false until that time passes.
        ActiveAnimation.Play(animation, null, AnimationOrTween.Direction.Forward);
        friendStats.minionLoot.SetNextLootTime();
    }

    void ToggleCollider(bool isEnabled = true)
    {
        collider.enabled = isEnabled;
    }

    /// <summary>
    /// Runs alongside the grant. PopUpBubble(false) shows the bubble only when the updater's
    /// popUpBubbleAfterLoot is set; otherwise it just re-enables the minion's collider.
    /// </summary>
    IEnumerator PopUpBobble()
    {
        yield return new WaitForSeconds(BUBBLE_POPUP_TIME);
        minionUpdater.PopUpBubble(false);
    }
}
