using System.Collections;
using UnityEngine;

/// <summary>
/// One quest on the redeem page: what to collect, how far along, and the reward. Redeeming asks
/// through the shop's confirm panel (which copies the "IconHolder" child), then spends the required
/// quest items and plays the reward, which credits it.
/// </summary>
public class UIRedeemSlot : MonoBehaviour {
	public Quest quest;

	public UILabel descriptionLabel;
	public UILabel progressLabel;
	public UISprite progressFillSprite;
	public UILabel rewardAmountLabel;
	public UISprite iconSprite;				// under IconHolder
	public UITexture iconTexture;			// under IconHolder
	public GameObject redeemButtonGO;

	public bool canRedeem {
		get { return quest != null && quest.requiredQuestItemsAmount > 0 && quest.collectedQuestItemsAmount >= quest.requiredQuestItemsAmount; }
	}

	public void UpdateSlot(Quest q) {
		quest = q;

		descriptionLabel.text = quest.description;
		progressLabel.text = quest.progressString;
		progressFillSprite.fillAmount = quest.requiredQuestItemsAmount > 0 ? Mathf.Clamp01(quest.progress) : 0f;
		rewardAmountLabel.text = "x" + quest.rewardAmount;

		iconSprite.gameObject.SetActive(quest.rewardItem.isUseSprite);
		iconTexture.gameObject.SetActive(!quest.rewardItem.isUseSprite);
		if (quest.rewardItem.isUseSprite) {
			iconSprite.spriteName = quest.rewardItem.iconSpriteName;
		} else {
			iconTexture.mainTexture = quest.rewardItem.iconTextrue;
		}

		UIHelper.ToggleButtonColor(redeemButtonGO, canRedeem);
	}

	public void Redeem() {
		if (quest == null) return;

		if (!canRedeem) {
			UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Not Yet"), quest.progressDescription);
			return;
		}

		UIShop.instance.ShowConfirm(this, StringHelper.Localize("Redeem {0}?", StringHelper.LocalizePlural(
			CoinsGemsManager.GetShopItemTypeString(quest.rewardType), quest.rewardAmount)));
	}

	/// <summary>
	/// Run by UIShop once the redeem is confirmed. In server mode the server must accept the
	/// reward first; otherwise it is told in the background.
	/// </summary>
	public IEnumerator ProcessRedeem() {
		if (!canRedeem) yield break;

		bool isSuccess = true;
		if (ServerSettings.SERVER_MODE) {
			yield return StartCoroutine(ServerManager.instance.PostQuestReward(quest, value => isSuccess = value));
		} else {
			ServerManager.instance.StartCoroutine(ServerManager.instance.PostQuestReward(quest, value => { }));
		}

		if (!isSuccess) yield break;

		quest.DoRedeem();
		QuestDatabase.Write();
		UIRewardAnimation.Play(quest.rewardItem, BonusClassify.Quest);
		UIRedeemShop.UpdateRedeemPanel();
	}
}
