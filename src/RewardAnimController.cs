/*
 * Handles the end of the reward animation: it grants the pending reward, then runs the follow-up
 * for whichever feature started it.
 */
using UnityEngine;

public class RewardAnimController : MonoBehaviour {
	
	public void EndOfAnimation(){
		UIRewardAnimation.DoReward();
		switch(UIRewardAnimation.bonusFor){
			case BonusClassify.Lottery:
				UILottery.instance.ReceivedLotteryItem();
				UIActiveManager.ToggleInGame(false);
				break;
			case BonusClassify.DailyMission:
				DailyMissionManager.DestoryCurrentDailyMission();
				DailyMissionManager.SetDailyMission();
				DailyMissionManager.Show();
				UIActiveManager.ToggleInGame(false);
				break;
			case BonusClassify.StageComplete:
				if(StageManager.currentStage != null){
					StageManager.currentStage.canReward = false;
				}
			
				UIEnding.instance.PostProcess();
				break;
			case BonusClassify.Tutorial:
				if(TutorialManager.hasTutorialActive){
					TutorialManager.SetEndTriggerEvent(TutorialEndTriggerEvent.Collect_Money);
				}
				break;
			case BonusClassify.GiftPack:
				// While gift pack or redeem items remain, the next one is played and the return
				// skips the closing steps below, so those run only after the last item.
				if(UIRewardAnimation.giftPack != null){
					UIRewardAnimation.PlayGiftPack(null, BonusClassify.GiftPack);
					return;
				}
				if(UIAds.isShown){
					UIAds.Hide();
				}
				break;
			case BonusClassify.RedeemCode:
				if(UIRewardAnimation.rewardItems != null){
					UIRewardAnimation.PlayRewards(null, BonusClassify.RedeemCode);	
					return;	
				}
				break;
			default:
				break;
		}
		if(TutorialManager.hasTutorialActive){
			TutorialManager.SetTriggerEvent(TutorialTriggerEvent.Collect_Lottery_Prize);
		}
		UIEnding.instance.okButtonGO.collider.enabled = true;
		
		// Undoes the move under the shop camera anchor that UIRewardAnimation.Play makes in the
		// shop state.
		if(GameState.state == CurrentGameState.Shop){
			Transform t = UIRewardAnimation.instance.transform;
			t.parent = UIGamePlay.instance.transform.Find("Camera/OffInGame/AnchorCenter");
			t.localPosition = Vector3.zero;
		}
		gameObject.SetActive(false);
	}
	
}
