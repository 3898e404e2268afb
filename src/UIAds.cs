/*
 * A gift-pack slot shown as a pop-up ad. needToShowAds rolls a random chance that depends on
 * whether the latest unlocked stage's server id is below 7 and whether the current stage was
 * passed this round; on success it also picks the pack into instance.giftPack, which ShowAds then
 * displays and animates. isEnabled allows only one purchase per ShowAds. Hide parks the panel
 * off-screen and deactivates it.
 */
using UnityEngine;

public class UIAds : UIGiftPackShopSlot
{
	public static UIAds instance;
	private static bool isLastShown;
	public static bool isEnabled = true;
	private static float lastShownTime = -180f;

	void Awake()
	{
		instance = this;
		// instance is assigned before deactivating, so the static members can reach this object
		// while it is hidden.
		gameObject.SetActive(false);
	}

	public static bool isShown { get { return instance.gameObject.activeInHierarchy; } }
    
    public static bool needToShowAds
    {
        get
        {
            // Reading this property has side effects: it clears giftPack, may set a new one, and
            // updates lastShownTime and isLastShown.
            instance.giftPack = null;
            if(StageManager.instance != null)
            {
                if (StageManager.instance.hasNotClearedTutorialStages)
                    return false;
            }

            bool showAds = false;
            float randomFactor = Random.value;

            int latestUnlockedStageServerId = StageManager.latestUnlockedStage == null ? 0 : StageManager.latestUnlockedStage.serverId;

            // Example: server id 3 on an unpassed stage shows with probability 0.5; id 10 on a
            // passed stage shows with probability 0.1.
            if (latestUnlockedStageServerId < 7)
            {
                if (StageManager.currentStage.isPassedThisGameRound)
                {
                    showAds = randomFactor > 0.7f;
                }
                else
                {
                    showAds = randomFactor > 0.5f;
                }
            }
            else
            {
                if (StageManager.currentStage.isPassedThisGameRound)
                {
                    showAds = randomFactor > 0.9f;
                }
                else
                {
                    showAds = randomFactor > 0.7f;
                }
            }

            if (showAds)
            {
                // Below id 7, pack 1 is picked half the time; otherwise one of packs 2, 3 or 4 is
                // drawn.
                if (latestUnlockedStageServerId < 7 && Random.value < 0.5f)
                    instance.giftPack = GiftPackDatabase.GetItem(1);
                else
                    GetRandomItem();

                lastShownTime = Time.unscaledTime;
            }

            isLastShown = showAds;
            return showAds;
        }
    }

    public static void ShowAds()
    {		
		instance.gameObject.SetActive(true);
		isEnabled = true;
		instance.UpdateGiftPackItem();
		FxAnimation.AnimateTo(instance.transform.Find("Panel").gameObject, Vector3.zero, 1.0f, iTween.EaseType.easeOutExpo);
	}

	public override void UpdateGiftPackItem()
	{
		base.UpdateGiftPackItem();
		// Needs giftPack set, as needToShowAds does when it returns true.
		GameAnalytics.ShowGiftPackEvent(giftPack.id);
	}

	private static void GetRandomItem()
	{
		var randomItem = Random.value;
		if (randomItem < 0.33f)
			instance.giftPack = GiftPackDatabase.GetItem(3);
		else if (randomItem < 0.66f)
			instance.giftPack = GiftPackDatabase.GetItem(2);
		else
			instance.giftPack = GiftPackDatabase.GetItem(4);

		// Draws again while the pack is already purchased and not repeatable.
		if (instance.giftPack.isPurchased && !instance.giftPack.isRepeatable)
			GetRandomItem();
	}

	public void HideAds()
	{
		Hide();
		GameAnalytics.CancelGiftPackEvent(giftPack.id);
	}

	public override void DoBuy()
	{
		// Cleared here and set again only by ShowAds.
		if (!isEnabled) return;
		isEnabled = false;

		base.DoBuy();
	}

	public static void Hide()
	{
		// Moving the panel 2000 units up before deactivating gives ShowAds' tween a start point to
		// animate down to zero.
		instance.transform.Find("Panel").localPosition = Vector3.up * 2000;
		instance.gameObject.SetActive(false);
		UIStatsShare.Toggle();
        UIEnding.ToggleRandomFriend(false);
    }
}
