/*
 * Shows one medal as a list row, with its icon, name, next-rank description, three rank stars and
 * either a reward button or a progress bar, and lets the player claim its reward. UpdateRow reads
 * all of this from the assigned medal, so medal must be set before it is called. DoReward posts
 * the claim, applies it to the medal, and then refreshes either this row or the whole list.
 */
using UnityEngine;
using System.Collections;

public class UIMedalRow : MonoBehaviour
{
	public Medal medal;
	public UITexture iconTexture;
	public UITexture rankTexture;
	public UILabel nameLabel;
	public UILabel descLabel;
	public UISprite star1Sprite;
	public UISprite star2Sprite;
	public UISprite star3Sprite;
	public GameObject rewardButtonGO;
	public GameObject rewardObtainedHintGO;
	public GameObject progressBarGO;
	public UILabel rewardLabel;
	public UISprite progressBarSprite;
	public UILabel progressBarLabel;
	public bool isEnabled = true;
	
	void Start()
	{
		nameLabel.text = StringHelper.Localize(medal.name);
	}
	
	public void UpdateRow()
	{
		iconTexture.mainTexture = medal.texture;
		// Unobtained medals show as a black silhouette.
		iconTexture.color = medal.isObtained ? Color.white : Color.black;
		UIHelper.MakePixelPerfect(iconTexture, 92);
		
		nameLabel.color = medal.isObtained ? Color.black : new Color(0.2f, 0.2f, 0.2f);
		// Describes the next rank to reward: one above rewardedRank, held at 3 once Gold has been
		// rewarded.
		descLabel.text = medal.GetDescription((Medal.Rank)(medal.rewardedRank == Medal.Rank.Gold ? 3 : (int)medal.rewardedRank + 1));
		
		// Stars light by currRank: a rank of 2 lights the first two and leaves the third black.
		star1Sprite.color = (int)medal.currRank > 0 ? Color.white : Color.black;
		star2Sprite.color = (int)medal.currRank > 1 ? Color.white : Color.black;
		star3Sprite.color = (int)medal.currRank > 2 ? Color.white : Color.black;
		
		rewardButtonGO.SetActive(medal.hasReward);
		if (medal.hasReward)
		{
			rewardLabel.text = medal.rewardStr;
		}
		rewardObtainedHintGO.SetActive(medal.rewardedRank == Medal.Rank.Gold);
		
		// The bar shows only while ranks remain, no reward is waiting and the medal counts up,
		// reading for example "4 / 10".
		if (medal.rewardedRank != Medal.Rank.Gold && !medal.hasReward && medal.isIncrement)
		{
			progressBarGO.SetActive(true);
			progressBarSprite.fillAmount = medal.progressFill;
			progressBarLabel.text = string.Empty + medal.counter + " / " + medal.nextCriteria1;
		}
		else
		{
			progressBarGO.SetActive(false);
		}
	}
	
	public void DoReward()
	{
		// isEnabled is false while a claim runs, so repeated taps start only one.
		if (isEnabled == false)
		{
			return;
		}
		StartCoroutine(DoRewardCoroutine());
	}
	
	private IEnumerator DoRewardCoroutine()
	{
		isEnabled = false;
		if (ServerSettings.SERVER_MODE)
		{
			UILoadingDialogue.Show("UIMedalRow:DoRewardCoroutine");
			yield return StartCoroutine(ServerManager.instance.PostMedalReward(medal));
			UILoadingDialogue.Hide();
			// Waits until the loading dialog has fully gone before the row is refreshed.
			while (UILoadingDialogue.isLoading)
			{
				yield return null;
			}
		}
		else
		{
			// Without server mode the post is started without waiting, and the bonus is recorded
			// in analytics.
			ServerManager.StartPostMedalReward(medal);
			GameAnalytics.BonusMedal(medal);
		}
		medal.DoReward();
		
		// During a tutorial only this row is refreshed; otherwise the whole list is rebuilt.
		if (TutorialInstance.currentInstance != null)
		{
			UpdateRow();
		}
		else
		{
			UIMedals.Initialize();
		}
		isEnabled = true;
	}
}
