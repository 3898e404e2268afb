/*
 * Shows the reward pop-up, a prize icon with its name and amount, played through an Animator. The
 * static Play overloads store the pending reward in static fields, and the instance Play picks the
 * sprite. DoReward, called by RewardAnimController at the end of the animation, grants the stored
 * reward and restores the prize display. Multi-item rewards are fed one item per run: PlayRewards
 * and PlayGiftPack each play the next unplayed item and are called again until the list is used
 * up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRewardAnimation : MonoBehaviour {
	public bool debugMode;
	/// <summary>
	/// Tells RewardAnimController which follow-up to run when the animation ends; every play path
	/// overwrites it.
	/// </summary>
	public static BonusClassify bonusFor;
	
	public static UIRewardAnimation instance = null;
	public static GiftPack giftPack;
	/// <summary>
	/// Gift pack items already shown; reset to null together with giftPack once all of them have
	/// played.
	/// </summary>
	private static List<GiftPackItem> obtainedGiftPackItems;
	public static RewardItem[] rewardItems;
	/// <summary>
	/// Same bookkeeping for rewardItems.
	/// </summary>
	private static List<RewardItem> obtainedRewardItems;
	
	
	public Sprite coinSprite;
	public Sprite gemSprite;
	public Sprite cardSprite;
	public Sprite energySprite;
	public Sprite milkBottleSprite;
	public Sprite mpBottleSprite;
	public Sprite generalSprite;
	public Animator animator;
	public tk2dTextMesh prizeTextMesh;
	public tk2dTextMesh prizeAmountTextMesh;
	public SpriteRenderer prizeSR;
	public GameObject boyHolderGO;
	public Transform petHolderTF;
	
	public SpriteRenderer leftBananaSR;
	public SpriteRenderer rightBananaSR;
	public GameObject leftHiggsGO;
	public GameObject righHiggsGO;
	
	[HideInInspector] public GameObject newPetGO;			
	/// <summary>
	/// Set by each play and cleared by the first PlayCollectAnim, so only one collect trigger fires
	/// per reward.
	/// </summary>
	private bool _allowCollect = false;
	private static ShopItemType rewardType;
	private static int rewardAmount;
	private static int rewardTargetId;
	private static string rewardTargetName;
	private void Awake(){
		instance = this;
	 	// Static fields outlive the component, so the gift pack queue is cleared when a new
	 	// instance takes over.
	 	giftPack = null;
		obtainedGiftPackItems = null;
	}
	
	
	public void PlayGetPet(string pName){
		UIActiveManager.ToggleInGame(true);
		prizeTextMesh.text = pName;
		prizeTextMesh.Commit();
		prizeAmountTextMesh.text = "x"+1;
		prizeAmountTextMesh.Commit();
		
		bonusFor = BonusClassify.PetPurchase;
		rewardType = ShopItemType.Pet;
		
		// Removes the previously shown pet so only the new one sits in the holder.
		foreach (Transform child in petHolderTF) {
			GameObject.Destroy(child.gameObject);
		}
		GameObject newpetObject = (GameObject)GameObject.Instantiate(AssetBundleManager.LoadPrefab("pets", pName, true));
		newpetObject.name = "NewPet";	
			
		newpetObject.AddComponent<PetPurchaseNotification>();
		newpetObject.transform.parent = petHolderTF;
		newpetObject.transform.localPosition = Vector3.zero;
		newpetObject.transform.localScale = Vector3.one * 0.15f;
		newPetGO = newpetObject;
		
		// The pet view swaps the banana sprites for the Higgs objects; ResetRewardAnim and the
		// other play paths switch them back.
		leftBananaSR.enabled = false;
		rightBananaSR.enabled = false;
		leftHiggsGO.SetActive(true);
		righHiggsGO.SetActive(true);
		
		prizeSR.sprite = null;
		animator.gameObject.SetActive(true);
		_allowCollect = true;
		animator.SetTrigger("initiate");
		
	}
	
	/// <summary>
	/// Restores the banana-and-hidden-Higgs look that PlayGetPet replaces.
	/// </summary>
	public static void ResetRewardAnim(){
		instance.leftBananaSR.enabled = true;
		instance.rightBananaSR.enabled = true;
		instance.leftHiggsGO.SetActive(false);
		instance.righHiggsGO.SetActive(false);
	}
	
	public void PlayBonusItem(string pName, int pAmount){
		prizeTextMesh.text = pName;
		prizeTextMesh.Commit();
		prizeAmountTextMesh.text = "x"+pAmount.ToString();
		prizeAmountTextMesh.Commit();
		
		leftBananaSR.enabled = true;
		rightBananaSR.enabled = true;
		leftHiggsGO.SetActive(false);
		righHiggsGO.SetActive(false);
		
		animator.gameObject.SetActive(true);
		_allowCollect = true;
		animator.SetTrigger("initiate");
		
	}
	
	public static void Play(RewardItem ri, BonusClassify thisBonusFor){
		if(GameState.state == CurrentGameState.Shop){
			Transform t = instance.transform;
			// In the shop, the pop-up is moved under the shop camera anchor; RewardAnimController
			// moves it back when the animation ends.
			t.parent = UIShop.instance.transform.Find("Camera/Anchor");
			t.localPosition = Vector3.zero;
		}
		// Because the target name is empty, a clothing reward without a positive target id gets a
		// random clothing of type None.
		Play(ri.prizeType, ri.prizeAmount, ri.prizeTargetId, string.Empty, thisBonusFor);
	}
	
	public static void Play(ShopItemType thisRewardType, int thisRewardAmount, int thisRewardTargetId, string thisRewardTargetName, BonusClassify thisBonusFor, float waitForSeconds){
		Play( thisRewardType,  thisRewardAmount,  thisRewardTargetId, thisRewardTargetName,  thisBonusFor);
		// The delayed collect runs as a coroutine on TTMonoBehaviour.instance, and does nothing if
		// a collect already ran.
		TTMonoBehaviour.instance.StartCoroutine(instance.WaitAndPlayCollectAnim(waitForSeconds));
	}	
	
	public static void Play(ShopItemType thisRewardType, int thisRewardAmount, int thisRewardTargetId = -1, string thisRewardTargetName = "", BonusClassify thisBonusFor = BonusClassify.StageComplete){
		if(instance.debugMode){ Debug.Log(string.Format("UIRewardAnimation:Play({0},{1},{2},{3},{4})", thisRewardType, thisRewardAmount, thisRewardTargetId, thisRewardTargetName, thisBonusFor)); }
		
		UIActiveManager.ToggleInGame(true);
		if(TutorialManager.hasTutorialActive){
			TutorialManager.SetEndTriggerEvent(TutorialEndTriggerEvent.Start_Lottery_Prize);
		}
		
		bonusFor = thisBonusFor;
		
		rewardType = thisRewardType;
		rewardAmount = thisRewardAmount;
		rewardTargetId = thisRewardTargetId;
		rewardTargetName = thisRewardTargetName;
		instance.Play();
	}


	
	/// <summary>
	/// Plays one item per call. With three items, the first call plays item 0, and each later call,
	/// made from EndOfAnimation while rewardItems is non-null, skips played items and plays the
	/// next. The third call reaches a count of 3 and clears both lists, and the handler then
	/// finishes normally. A null argument keeps the current list.
	/// </summary>
	public static void PlayRewards(RewardItem[] thisRewardItems = null, BonusClassify thisBonusFor = BonusClassify.RedeemCode){
		if(instance.debugMode){ Debug.Log(string.Format("UIRewardAnimation:PlayRewards({0},{1})",thisRewardItems, thisBonusFor)); }
		
		UIActiveManager.ToggleInGame(true);
		if(thisRewardItems != null){ rewardItems = thisRewardItems; }
		
		bonusFor = thisBonusFor;
		
		if(obtainedRewardItems == null){
			obtainedRewardItems = new List<RewardItem>();
		}
		foreach(RewardItem ri in rewardItems){
			if(obtainedRewardItems.Contains(ri)){ continue; }
			Play( ri, thisBonusFor);
			obtainedRewardItems.Add(ri);
			if(obtainedRewardItems.Count >= rewardItems.Length){
				rewardItems = null;
				obtainedRewardItems = null;
			}
			break;
		}
	}
	
	
	/// <summary>
	/// Works like PlayRewards over giftPack.giftPackItems, passing each item's type, amount, target
	/// id and name to Play.
	/// </summary>
	public static void PlayGiftPack(GiftPack thisGiftPack = null, BonusClassify thisBonusFor = BonusClassify.GiftPack){
		if(instance.debugMode){ Debug.Log(string.Format("UIRewardAnimation:PlayGiftPack({0},{1})", thisGiftPack, thisBonusFor)); }
		
		UIActiveManager.ToggleInGame(true);
		if(thisGiftPack != null){ giftPack = thisGiftPack; }
		
		bonusFor = thisBonusFor;
		
		if(obtainedGiftPackItems == null){
			obtainedGiftPackItems = new List<GiftPackItem>();
		}
		foreach(GiftPackItem gpi in giftPack.giftPackItems){
			if(obtainedGiftPackItems.Contains(gpi)){ continue; }
			Play(gpi.shopItemType, gpi.amount, gpi.targetId, gpi.targetName, thisBonusFor);
			obtainedGiftPackItems.Add(gpi);
			if(obtainedGiftPackItems.Count >= giftPack.giftPackItems.Count){
				giftPack = null;
				obtainedGiftPackItems = null;
			}
			break;
		}
	}
	
	
	
	
	
	
	private void Play(){
		if(debugMode){ Debug.Log("UIRewardAnimation:Play()"); }
		// Shows the reward type's enum name as the prize label.
		prizeTextMesh.text = string.Empty + rewardType;
		prizeTextMesh.Commit();
		
		leftBananaSR.enabled = true;
		rightBananaSR.enabled = true;
		leftHiggsGO.SetActive(false);
		righHiggsGO.SetActive(false);
		
		
		prizeAmountTextMesh.text = "x"+rewardAmount;
		prizeAmountTextMesh.Commit();
		
		switch(rewardType){
			case ShopItemType.Coin :
				prizeSR.sprite = coinSprite;	
				break;
			case ShopItemType.Gem : 
				prizeSR.sprite = gemSprite;
				break;
			case ShopItemType.Card :
				prizeSR.sprite = cardSprite;
				break;
			case ShopItemType.Clothing:
				// For a clothing reward, a positive id is used as is. The name "New" picks a
				// random item by unlocked level 5. Any other name must parse as a
				// ClothingItem.Type and picks a random item of that type, and an empty name picks
				// from Type.None. The name is then cleared so DoReward grants by id.
				if(rewardTargetId > 0){}
				else if(rewardTargetName == "New"){
					ClothingItem item = ClothingDatabase.GetRandomItemByUnlockedLevel(5);
					rewardTargetId = item.id;
					rewardTargetName = string.Empty;				
				}
				else if(!string.IsNullOrEmpty(rewardTargetName)){
					ClothingItem.Type type = (ClothingItem.Type)System.Enum.Parse(typeof(ClothingItem.Type),rewardTargetName);
					ClothingItem item = ClothingDatabase.GetRandomClothing(type);
					rewardTargetId = item.id;
					rewardTargetName = string.Empty;
				}				
				else{
					ClothingItem item = ClothingDatabase.GetRandomClothing(ClothingItem.Type.None);
					rewardTargetId = item.id;
					rewardTargetName = string.Empty;
				}
				prizeSR.sprite = ClothingDatabase.GetItem(rewardTargetId).iconSprite;
				prizeSR.transform.localScale = Vector3.one*4f;
				break;
			case ShopItemType.Energy :
				prizeSR.sprite = energySprite;
				break;
			case ShopItemType.Consumable :
				// Target ids 1 and 2 pick the two bottle sprites at scale 8; other ids get the
				// general sprite.
				if(rewardTargetId == 1){
					prizeSR.sprite = milkBottleSprite;
					prizeSR.transform.localScale = Vector3.one * 8;
				}
				else if(rewardTargetId == 2){
					prizeSR.sprite = mpBottleSprite;
					prizeSR.transform.localScale = Vector3.one * 8;
				}else{
					prizeSR.sprite = generalSprite;
				}
				break;
			case ShopItemType.Character :
				// The character model replaces the prize sprite; DoReward hides the holder and
				// shows the sprite again.
				prizeSR.gameObject.SetActive(false);
				boyHolderGO.SetActive(true);
				CharacterDatabase.GetItem(rewardTargetId).clothingChanger.ParentToUIReward(boyHolderGO.transform);
				break;
			case ShopItemType.GoldenFeather :
				prizeSR.sprite = AssetBundleManager.LoadSprite("quests","golden_feather", true);
				prizeSR.transform.localScale = Vector3.one*4f;
			break;
			case ShopItemType.ClothingSet:
				prizeSR.sprite = ClothingDatabase.GetClothingSetItem(rewardTargetName).iconSprite;
				prizeSR.transform.localScale = Vector3.one*4f;
			break;
			default : 
				prizeSR.sprite = generalSprite;
				break;
		}
				
		animator.gameObject.SetActive(true);
		_allowCollect = true;
		animator.SetTrigger("initiate");
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.CardGiftPop, false);
	}
	
	public IEnumerator WaitAndPlayCollectAnim(float wait){
		yield return new WaitForSeconds(wait);
		PlayCollectAnim();
		
	}
	
	public void PlayCollectAnim(){
		// A second call, for instance from the delayed coroutine after a direct call, changes
		// nothing.
		if(!_allowCollect){
			return;
		}
		_allowCollect = false;
		switch(rewardType){
			case ShopItemType.Gem:
				animator.SetTrigger("collectGem");
				break;
			case ShopItemType.Coin:
				animator.SetTrigger("collectCoin");
				break;
			default:
				animator.SetTrigger("collect");
				break;
		}
	}
	
	public static void DoReward(){
		// Grants whatever the last play stored; the remaining lines undo the scale and visibility
		// changes made by the Clothing, Consumable, Character and other cases.
		CoinsGemsManager.GainShopItem(rewardType, rewardAmount, rewardTargetId, rewardTargetName);
		instance.prizeSR.gameObject.SetActive(true);
		instance.prizeSR.transform.localScale = Vector3.one;
		instance.boyHolderGO.SetActive(false);
	}
	
	
	
}
