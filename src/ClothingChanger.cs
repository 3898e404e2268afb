/*
 * Shows worn clothing on a character by changing the sprites and enabled flags of SpriteRenderers
 * in its skeleton, across seven slots indexed by ClothingItem.Type. The current outfit and the
 * last saved outfit live in static arrays, so every instance shares them. Awake caches the
 * renderers and default sprites, then loads the saved outfit from PlayerPrefs if it has not been
 * loaded yet. Wear and Unwear change one slot, either drawing the item over the default sprite
 * (append) or in place of it (replace), then record it and, inside the clothing shop, update the
 * cart and its coin and gem totals. SaveWearedClothings persists ids, keeping saved choices in
 * place of random items; Reset and StripBoy walk all slots; the ParentTo methods move the
 * character between gameplay and UI holders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static methods read instance.debugMode, so at least one ClothingChanger must have run Awake
/// before any of them is called.
/// </summary>
public class ClothingChanger : MonoBehaviour {

    public GameObject milkGO;
    public GameObject sweatGO;

    /// <summary>
    /// When this is non-null, SaveWearedClothings indexes it by slot, so it must then hold at least
    /// seven entries. Items in it are never priced into the shop cart and are never written as the
    /// saved outfit.
    /// </summary>
    public static List<ClothingItem> randomClothingItems;

    /// <summary>
    /// The last persisted outfit, indexed by slot. ResetWear restores from it, and
    /// SaveWearedClothings writes it in place of a random item that is still worn.
    /// </summary>
    private static ClothingItem[] savedWearedClothingItems;
    /// <summary>
    /// The current outfit, indexed by (int)ClothingItem.Type; null marks an empty slot.
    /// </summary>
    private static ClothingItem[] wearedClothingItems;

    public Transform dustTrans;
    public Character character;
    [HideInInspector] public Animation myAnimation;
    [HideInInspector] public Transform myBodyTrans;
    [HideInInspector] public Transform hammerTrans;

    /// <summary>
    /// Empty slots are skipped and duplicates are kept, so two items from one set add that set name
    /// twice.
    /// </summary>
    public List<string> wearedClothingSetNames
    {
        get 
        {
            List<string> clothingSetNames = new List<string>();
            foreach(ClothingItem ci in wearedClothingItems) {
                if(ci != null) clothingSetNames.Add(ci.setName);
            }
            return clothingSetNames;
        }
    }
    /// <summary>
    /// Writes one pipe-terminated field per slot, empty when the slot is null. For example, id 5 in
    /// slot 0 and id 12 in slot 3 give "5|||12||||". StripBoy and Reset compare this string before
    /// and after their work to decide whether a save is needed.
    /// </summary>
    public string wearedClothingItemsString
    {
        get
        {
            string str = string.Empty;
            foreach(ClothingItem ci in wearedClothingItems) {
                str+=string.Empty+(ci == null ? string.Empty : string.Empty+ci.id)+"|";
            }
            return str;
        }
    }

    // Marc's Clothes Parts
    public SpriteRenderer marcClothesAppendFrontSR;
    public SpriteRenderer marcClothesAppendBackSR;

    // Male Clothes Parts
    public SpriteRenderer headwearSR;
    /// <summary>
    /// Base renderers for each body part. A non-append item swaps their sprite, and the default
    /// sprites cached in Awake bring the bare look back.
    /// </summary>
    public SpriteRenderer handLeftSR;
    public SpriteRenderer handRightSR;
    public SpriteRenderer eyeLeftSR;
    public SpriteRenderer eyeRightSR;
    public SpriteRenderer footLeftSR;
    public SpriteRenderer footRightSR;
    public SpriteRenderer mouthSR;
    public SpriteRenderer bodySR;
    public SpriteRenderer bagSR;
    /// <summary>
    /// Append renderers draw an item on top of the base sprite, which stays visible.
    /// </summary>
    public SpriteRenderer headwearAppendSR;
    public SpriteRenderer handLeftAppendSR;
    public SpriteRenderer handRightAppendSR;
    public SpriteRenderer eyeLeftAppendSR;
    public SpriteRenderer eyeRightAppendSR;
    public SpriteRenderer footLeftAppendSR;
    public SpriteRenderer footRightAppendSR;
    public SpriteRenderer mouthAppendSR;
    public SpriteRenderer bodyAppendSR;
    public SpriteRenderer bagAppendSR;
    /// <summary>
    /// Replace renderers take over from the base renderer when a non-append eyewear, mouthwear or
    /// clothes item is worn.
    /// </summary>
    public SpriteRenderer eyeLeftReplaceSR;
    public SpriteRenderer eyeRightReplaceSR;
    public SpriteRenderer mouthReplaceSR;
    public SpriteRenderer bodyReplaceSR;

    /// <summary>
    /// Default sprites read in Awake before any item is worn. Append mode and Unwear restore the
    /// base renderers from these.
    /// </summary>
    Sprite headwearSprite;
    Sprite handSprite;
    Sprite eyeSprite;
    Sprite eyeRightAppendSprite;
    Sprite footSprite;
    Sprite mouthAppendSprite;
    Sprite bodyAppendSprite;
    Sprite bagSprite;

    /// <summary>
    /// These renderers keep their state when non-append handwear turns off everything under the
    /// hand renderers.
    /// </summary>
    public SpriteRenderer[] handPropSRs;

    /// <summary>
    /// Only the first instance to wake becomes the singleton. Renderers are looked up by fixed
    /// hierarchy paths only when headwearSR was not assigned, so every path below must exist in
    /// that case, or GetComponent is called on a missing transform.
    /// </summary>
    void Awake() {
        // Set up Singleton
        if(instance == null) {
            instance = this;
        }

        // Cache game object and transform
        myGO = gameObject;
        myTF = transform;

        //cached animation
        myAnimation = animation;

        // Assumes the renderers are either all assigned in the inspector or all unassigned,
        // because this single check decides for the whole set.
        if (headwearSR == null) {
            // Character Animation Skeleton Hierarchy
            headwearSR = transform.Find("Head/Hat").GetComponent<SpriteRenderer>();
			handLeftSR = transform.Find("ArmBack/ArmUpFront").GetComponent<SpriteRenderer>();
			handRightSR = transform.Find("ArmFront/ArmUpFront").GetComponent<SpriteRenderer>();
            eyeLeftSR = transform.Find("Head/Eyes/EyeBack").GetComponent<SpriteRenderer>();
            eyeRightSR = transform.Find("Head/Eyes/EyeFront").GetComponent<SpriteRenderer>();
			footLeftSR = transform.Find("LegBack/LegUpFront/LegLowFront").GetComponent<SpriteRenderer>();
			footRightSR = transform.Find("LegFront/LegUpFront/LegLowFront").GetComponent<SpriteRenderer>();
            mouthSR = transform.Find("Head/Mouth").GetComponent<SpriteRenderer>();
            bodySR = transform.Find("Body").GetComponent<SpriteRenderer>();
            bagSR = transform.Find("Body/BackpackAll/Backpack").GetComponent<SpriteRenderer>();
			headwearAppendSR = transform.Find("Head/Hat/HeadwearAppend").GetComponent<SpriteRenderer>();
			handLeftAppendSR = transform.Find("ArmBack/ArmUpFront/HandwearAppend").GetComponent<SpriteRenderer>();
			handRightAppendSR = transform.Find("ArmFront/ArmUpFront/HandwearAppend").GetComponent<SpriteRenderer>();
			eyeLeftAppendSR = transform.Find("Head/Eyes/EyeBack/EyewearAppend").GetComponent<SpriteRenderer>();
			eyeRightAppendSR = transform.Find("Head/Eyes/EyeFront/EyewearAppend").GetComponent<SpriteRenderer>();
			footLeftAppendSR = transform.Find("LegBack/LegUpFront/LegLowFront/ShoeAppend").GetComponent<SpriteRenderer>();
			footRightAppendSR = transform.Find("LegFront/LegUpFront/LegLowFront/ShoeAppend").GetComponent<SpriteRenderer>();
            mouthAppendSR = transform.Find("Head/MouthAppend").GetComponent<SpriteRenderer>();
            bodyAppendSR = transform.Find("Body/ClothesAppend").GetComponent<SpriteRenderer>();
            bagAppendSR = transform.Find("Body/BackpackAll/Backpack/BagAppend").GetComponent<SpriteRenderer>();
            eyeLeftReplaceSR = transform.Find("Head/Eyes/EyeBackReplace").GetComponent<SpriteRenderer>();
            eyeRightReplaceSR = transform.Find("Head/Eyes/EyeFrontReplace").GetComponent<SpriteRenderer>();
            mouthReplaceSR = transform.Find("Head/MouthReplace").GetComponent<SpriteRenderer>();
            bodyReplaceSR = transform.Find("Body/BodyReplace").GetComponent<SpriteRenderer>();

            hammerTrans = transform.Find("OtherObjects/hammer");
        }

		// bodySR must be set by this point, since the body transform is read from it without a
		// check.
		myBodyTrans = bodySR.transform;

		// Headwear and bag renderers may be absent, so their default sprites are read only when
		// the renderer exists. The hand, eye, foot, mouth and body renderers are required.
		if(headwearSR != null) {
			headwearSprite = headwearSR.sprite;
		}
		
		handSprite = handLeftSR.sprite;
        eyeSprite = eyeLeftSR.sprite;
        eyeRightAppendSprite = eyeRightAppendSR.sprite;
		footSprite = footLeftSR.sprite;
		mouthAppendSprite = mouthAppendSR.sprite;
		bodyAppendSprite = bodyAppendSR.sprite;
		if(bagSR != null) {
			bagSprite = bagSR.sprite;
		}
			
        // Read Weared Clothing from PlayerPrefs if necessary
        if(savedWearedClothingItems == null) {
            ReadWearedClothings();
        }
    }

    /// <summary>
    /// Runs after Awake, so myAnimation is already cached when it is handed to MainCharacter.bc.
    /// </summary>
    public void Start() {
        MainCharacter.bc.SetAnimationLayer(myAnimation);
    }

    /// <summary>
    /// The order matters: the object is activated and re-layered before it is parented, scale and
    /// colliders are set from the active character, and only then is its Animation handed to
    /// MainCharacter.bc and reset to running.
    /// </summary>
    public void ParentToGamePlay() {
        // Make sure we're active
        myGO.SetActive(true);

        // Set the layer
        LayerCacher.SetLayerRecursively(myGO, LayerCacher.defaultLayer);

        // Set the parent
        myTF.parent = MainCharacter.bc.boyHolderGO.transform;

        ToggleDust();
        UpdateColliders();

		// Need Boy transformations here
		MainCharacter.bc.SetCapsuleCollider ();
        MainCharacter.bc.anim = myAnimation;
        MainCharacter.bc.ResetToRunningAnimation();
    }

    public void ParentToFriendBody() {

    }

    /// <summary>
    /// Does nothing when no dust transform is assigned.
    /// </summary>
    public void ToggleDust(bool isShown = true) {
        if(dustTrans != null) {
            dustTrans.particleSystem.enableEmission = isShown;
        }
    }

    public void PlayStudy() {
        animation.Stop();
        animation.Play("Studying");
    }

    /// <summary>
    /// Copies the active character's scale and collider sizes onto this transform and onto the
    /// CharacterController and CapsuleCollider of MainCharacter.bc. Both components must exist
    /// there.
    /// </summary>
    void UpdateColliders() {
        Character c = CharacterManager.activeCharacter;

        myTF.localScale = Vector3.one * c.scale;
        CharacterController cc = MainCharacter.bc.GetComponent<CharacterController>();
        cc.center = c.ccCenter;
        cc.radius = c.ccRadius;
        cc.height = c.ccHeight;
        CapsuleCollider cap = MainCharacter.bc.GetComponent<CapsuleCollider>();
        cap.center = c.cCenter;
        cap.radius = c.cRadius;
        cap.height = c.cHeight;
    }
    
    /// <summary>
    /// Scales the character up by 150 for UI space and positions the holder transform rather than
    /// this one, using character.uiPosition. The Animation is also handed to MainCharacter.bc,
    /// whose grounded flag is then cleared.
    /// </summary>
    public void ParentToUI(Transform tf) {
        // Make sure we're active
        myGO.SetActive(true);

        // See if we need to redirect
        Transform posTF = tf.Find("Position");
        // A child named "Position" in the target becomes the real parent and the transform that
        // gets moved.
        if(posTF != null) tf = posTF;

        // Set the layer
        if(gameObject.layer != LayerCacher.uiLayer) {
            LayerCacher.SetLayerRecursively(myGO, LayerCacher.uiLayer);
        }

        // Set the parent
        myTF.parent = tf;

        // Some other values
        myTF.localScale = Vector3.one * 150;
        tf.localPosition = character.uiPosition;

        MainCharacter.bc.anim = myAnimation;
        MainCharacter.bc.ResetToRunningAnimation();

        // turn dust off
        ToggleDust(false);
		MainCharacter.bc.isGrounded = false;
    }

    /// <summary>
    /// Differs from ParentToUI in using unit scale and uiRewardPosition, and in playing "Running"
    /// directly without handing the Animation to MainCharacter.bc.
    /// </summary>
    public void ParentToUIReward(Transform tf) {
        // Make sure we're active
        myGO.SetActive(true);

        // See if we need to redirect
        Transform posTF = tf.Find("Position");
        if(posTF != null) tf = posTF;
        
        // Set the layer
        if(gameObject.layer != LayerCacher.uiLayer) {
            LayerCacher.SetLayerRecursively(myGO, LayerCacher.uiLayer);
        }
        
        // Set the parent
        myTF.parent = tf;
        
        // Some other values
        myTF.localScale = Vector3.one;
        tf.localPosition = character.uiRewardPosition;
        animation.Play("Running");
        
        // turn dust off
        ToggleDust(false);
		MainCharacter.bc.isGrounded = false;
    }

    /// <summary>
    /// The holder position comes from CharacterDatabase by index, which defaults to 0, rather than
    /// from this instance's character field.
    /// </summary>
    public void ParentToDisplay(Transform tf,int characterID = 0) {
        // Make sure we're active
        myGO.SetActive(true);

        // See if we need to redirect
        Transform posTF = tf.Find("Position");
        if (posTF != null) tf = posTF;

        // Set the layer
        if (gameObject.layer != LayerCacher.uiLayer) {
            LayerCacher.SetLayerRecursively(myGO, LayerCacher.uiLayer);
        }

        // Set the parent
        myTF.parent = tf;

        // Some other values
        myTF.localScale = Vector3.one * 150;
        tf.localPosition = CharacterDatabase.GetItemByIndex(characterID).uiPosition;
        animation.Play("Running");

        // turn dust off
        ToggleDust(false);
        MainCharacter.bc.isGrounded = false;
    }

	// Used for returning Boy to append the wear to the root
    public void ParentToBoyHolderInRoot() {
		myTF.parent = CharacterManager.instance.transform;
		myTF.localPosition = Vector3.zero;
		myTF.localScale = Vector3.one;
    }

	#region Clothing Logic Code

    /// <summary>
    /// Reads seven ids, defaulting to -1, and fills both the current and the saved outfit with the
    /// same items. This rebuilds both arrays, discarding any unsaved changes.
    /// </summary>
    public static void ReadWearedClothings() {

        if(instance.debugMode)
            Debug.Log("ClothingChanger:ReadWearedClothings()");

        wearedClothingItems = new ClothingItem[7];
        savedWearedClothingItems = new ClothingItem[7];

        int[] ids = PlayerPrefsX.GetIntArray("WearedClothings", -1, 7);

        for (int i=0;i<7;i++) {
            // A negative id marks an empty slot; any other id is looked up in ClothingDatabase.
            ClothingItem ci = ids[i] < 0 ? null : ClothingDatabase.GetItem(ids[i]);
            wearedClothingItems[i] = ci;
            savedWearedClothingItems[i] = ci;
        }
    }

    /// <summary>
    /// An empty array deletes the key, so the next ReadWearedClothings gets the -1 defaults and
    /// every slot comes back empty.
    /// </summary>
    public static void WriteWearedClothings(int[] ids) {
        if(ids.Length <= 0) {
            PlayerPrefs.DeleteKey("WearedClothings");
        } else {
            PlayerPrefsX.SetIntArray("WearedClothings", ids);
        }
    }

    /// <summary>
    /// A null item does nothing. Otherwise the slot's renderers change first, then the item is
    /// recorded in its slot, and the shop bookkeeping runs only while the clothing shop is open.
    /// </summary>
    public void Wear(ClothingItem ci, bool savePlayerPrefs = true) {
        if(debugMode)
            Debug.Log("ClothingChanger:Wear("+(ci == null ? "null" : ci.name)+","+savePlayerPrefs+")");

        // Cancel all possible null cases
        if(ci == null) return;

        switch(ci.type) 
        {
            case ClothingItem.Type.Headwear:
                if (headwearSR != null)
                {
                    // An item whose icon is the default hat sprite counts as no hat: the hat
                    // subtree is shown with its default sprite and the append overlay is hidden.
                    if (ci.iconSprite == headwearSprite) // Render Default
                    {
                        ToggleAllChildrenSR(true, headwearSR);
                        headwearSR.sprite = headwearSprite;
                        headwearAppendSR.enabled = false;
                    }
                    else if (ci.isAppend)
                    {
                        ToggleAllChildrenSR(true, headwearSR);
                        headwearSR.sprite = headwearSprite;
                        headwearAppendSR.sprite = ci.iconSprite;
                    }
                    else
                    {
                        // Turns off the whole hat subtree, including the append renderer, and then
                        // turns back on only the hat renderer, which shows the item.
                        ToggleAllChildrenSR(false, headwearSR);
                        headwearSR.enabled = true;
                        headwearSR.sprite = ci.iconSprite;
                    }
                }
                break;
            case ClothingItem.Type.Handwear:
                // In append mode the hand subtree is switched on again, the base hand sprite is
                // restored, and the item is drawn on the append renderer. skipLeft hides the left
                // overlay.
                if (ci.isAppend)
                {
                    ToggleAllChildrenSR(true, handLeftSR);
                    handLeftSR.sprite = handSprite;
                    handLeftAppendSR.sprite = ci.iconSprite;
                    if (ci.skipLeft)
                    {
                        handLeftAppendSR.enabled = false;
                    } else
                    {
						handLeftAppendSR.sprite = ci.iconSprite;
                    }

                    ToggleAllChildrenSR(true, handRightSR);
                    handRightSR.sprite = handSprite;
                    handRightAppendSR.sprite = ci.iconSprite;
                }
                else
                {
                    // Both hands hide their children except the hand props, and the right hand
                    // also keeps any renderer whose name contains "Phone". The hand renderer
                    // itself is then switched back on to show the item.
                    ToggleAllChildrenSR(false, handLeftSR, handPropSRs);
                    handLeftSR.enabled = true;
                    handLeftSR.sprite = ci.iconSprite;
                    ToggleAllChildrenSR(false, handRightSR, handPropSRs, "Phone");
                    handRightSR.enabled = true;
                    handRightSR.sprite = ci.iconSprite;
                }
                break;
            case ClothingItem.Type.Eyewear:
                // In append mode the replace renderers are turned off so the base eyes show, with
                // the item drawn as an overlay. skipLeft leaves the left overlay hidden.
                if (ci.isAppend)
                {
                    ToggleAllChildrenSR(true, eyeLeftSR);
                    eyeLeftSR.sprite = eyeSprite;
                    if (ci.skipLeft)
                    {
						eyeLeftAppendSR.enabled = false;
                    } else
                    {
						eyeLeftAppendSR.sprite = ci.iconSprite;
                    }
					eyeLeftReplaceSR.enabled = false;

                    ToggleAllChildrenSR(true, eyeRightSR);
                    eyeRightSR.sprite = eyeSprite;
                    eyeRightAppendSR.sprite = ci.iconSprite;
					eyeRightReplaceSR.enabled = false;
                }
                else
                {
                    // In replace mode with skipLeft, the base left eye and its replace renderer
                    // are both off, so the left eye shows nothing.
                    if (!ci.skipLeft) {
                        ToggleAllChildrenSR(false, eyeLeftSR);
	                    eyeLeftReplaceSR.enabled = true;
                        eyeLeftReplaceSR.sprite = ci.iconSprite;
                    } else {
                        ToggleAllChildrenSR(false, eyeLeftSR);
	                    eyeLeftReplaceSR.enabled = false;
                    }

                    ToggleAllChildrenSR(false, eyeRightSR);
					eyeRightReplaceSR.enabled = true;
                    eyeRightReplaceSR.sprite = ci.iconSprite;
                }
                break;
            case ClothingItem.Type.Shoes:
                // Shoes never toggle child renderers; only the base sprite and the two append
                // renderers change.
                if(ci.isAppend)
                {
                    footLeftSR.sprite = footSprite;
                    footRightSR.sprite = footSprite;
                    footLeftAppendSR.enabled = true;
                    footLeftAppendSR.sprite = ci.iconSprite;
                    footRightAppendSR.enabled = true;
                    footRightAppendSR.sprite = ci.iconSprite;
                }
                else
                {
                    footLeftSR.sprite = ci.iconSprite;
                    footRightSR.sprite = ci.iconSprite;
                    footLeftAppendSR.enabled = false;
                    footRightAppendSR.enabled = false;
                }
                break;
            case ClothingItem.Type.Mouthwear:
                if (ci.isAppend)
                {
                    mouthSR.enabled = true;
                    mouthAppendSR.enabled = true;
                    mouthAppendSR.sprite = ci.iconSprite;
                    mouthReplaceSR.enabled = false;
                }
                else
                {
                    mouthSR.enabled = false;
                    mouthAppendSR.enabled = false;
                    mouthReplaceSR.enabled = true;
                    mouthReplaceSR.sprite = ci.iconSprite;
                }
                break;
            case ClothingItem.Type.Clothes:
                
                // Characters whose GameObject name starts with this prefix keep their base body
                // and show clothes through separate front and back renderers. One named item goes
                // in front, every other item goes in back, and the unused renderer is cleared.
                if(name.StartsWith("Marc"))
                {
                    bodySR.enabled = true;
                    bodyAppendSR.enabled = false;
                    bodyReplaceSR.enabled = false;
					if(ci.name != "Baby Bibs") {
						marcClothesAppendBackSR.sprite = ci.iconSprite;
						marcClothesAppendFrontSR.sprite = null;
					} else {
						marcClothesAppendFrontSR.sprite = ci.iconSprite;
						marcClothesAppendBackSR.sprite = null;
					}
                }
                else if (ci.isAppend)
                {
                    bodySR.enabled = true;
					bodyAppendSR.enabled = true;
					bodyAppendSR.sprite = ci.iconSprite;
                    bodyReplaceSR.enabled = false;
                }
                else
                {
                    bodySR.enabled = false;
                    bodyAppendSR.enabled = false;
                    bodyReplaceSR.enabled = true;
                    bodyReplaceSR.sprite = ci.iconSprite;
                }
                break;
            case ClothingItem.Type.Bag:
                if(bagSR != null)
                {
				    if (ci.isAppend) {
					    ToggleAllChildrenSR (true, bagSR);
					    bagSR.sprite = bagSprite;
					    bagAppendSR.sprite = ci.iconSprite;
				    } else {
					    ToggleAllChildrenSR (false, bagSR);
					    bagSR.enabled = true;
					    bagSR.sprite = ci.iconSprite;
				    }
                }
                break;
        }

        // We cache the previous one to undo it's state if we're in the shop
        ClothingItem prevItem = wearedClothingItems[(int)ci.type];

        // Set the internal
        wearedClothingItems[(int)ci.type] = ci;
        
        if(GameState.state == CurrentGameState.Shop && UIShop.curShop == UIShop.ShopType.Clothing) {

            // Returning here skips the cart update and UpdateBuyInfo, but the slot has already
            // been recorded.
            if(UIClothingShop.instance == null) return;

            UIClothingShop.UpdateDefenseLabel();
            if(prevItem != null) {
                // A previous item is refunded only if it is unowned, sitting in the cart, and not
                // a random item. Coins are refunded when it is unlocked and gems when it is
                // locked, and only while that total is above zero. For example, a 200-coin item
                // with a coin total of 350 leaves 150.
                if(!prevItem.owned && UIClothingShop.cartClothingItems.Contains(prevItem) && (randomClothingItems == null || !randomClothingItems.Contains(prevItem))) {
                    if(prevItem.isUnlocked && prevItem.costCoins > 0 && UIClothingShop.coinsTotal > 0) {
                        UIClothingShop.coinsTotal -= prevItem.costCoins;
                    } else if(!prevItem.isUnlocked && prevItem.costGems > 0 && UIClothingShop.gemsTotal > 0) {
                        UIClothingShop.gemsTotal -= prevItem.costGems;
                    }
                    UIClothingShop.cartClothingItems.Remove(prevItem);
                }
            }

            // An unowned item that is new to the cart and not random adds its coin or gem cost and
            // joins the cart. Wearing an owned item instead saves the outfit, skipping the owned
            // list but syncing online, when the object is active and saving was requested.
            if(!ci.owned) {
                if(!UIClothingShop.cartClothingItems.Contains(ci) && (randomClothingItems == null || !randomClothingItems.Contains(ci)))  {
                    if(ci.isUnlocked && ci.costCoins > 0) {
                        UIClothingShop.coinsTotal += ci.costCoins;
                    } else if(!ci.isUnlocked && ci.costGems > 0) {
                        UIClothingShop.gemsTotal += ci.costGems;
                    }
                    UIClothingShop.cartClothingItems.Add(ci);
                }
            } else {
                if(savePlayerPrefs && myGO.activeInHierarchy) {
                    ClothingChanger.SaveWearedClothings(false, true);
                }
            }

            UIClothingShop.UpdateBuyInfo();
        }
    }

    /// <summary>
    /// Takes a slot index that is cast to ClothingItem.Type and restores that slot's default look,
    /// clears the slot, and does the shop cart update while the clothing shop is open.
    /// </summary>
    public void Unwear(int i, bool savePlayerPrefs = true) {
        switch((ClothingItem.Type)i)
        {
            case ClothingItem.Type.Headwear:
                if (headwearSR != null)
                {
                    // Removing headwear hides the whole hat subtree. Characters whose name starts
                    // with the prefix below have the default hat renderer shown again.
                    ToggleAllChildrenSR(false, headwearSR);
                }

                if (name.StartsWith("Mad"))
                {
                    headwearSR.enabled = true;
                    headwearSR.sprite = headwearSprite;
                }
                break;
            case ClothingItem.Type.Handwear:
                ToggleAllChildrenSR(true, handLeftSR);
                handLeftSR.sprite = handSprite;
                handLeftAppendSR.enabled = false;

                ToggleAllChildrenSR(true, handRightSR);
                handRightSR.sprite = handSprite;
                handRightAppendSR.enabled = false;
                break;
            case ClothingItem.Type.Eyewear:
                ToggleAllChildrenSR(true, eyeLeftSR);
                eyeLeftSR.sprite = eyeSprite;
                eyeLeftAppendSR.enabled = false;
                eyeLeftReplaceSR.enabled = false;

                ToggleAllChildrenSR(true, eyeRightSR);
                eyeRightSR.sprite = eyeSprite;
                // The right eye's default overlay comes back only when Awake found one on this
                // character.
                if(eyeRightAppendSprite != null) {
                    eyeRightAppendSR.enabled = true;
                    eyeRightAppendSR.sprite = eyeRightAppendSprite;
                } else {
                    eyeRightAppendSR.enabled = false;
                }
                eyeRightReplaceSR.enabled = false;
                break;
            case ClothingItem.Type.Shoes:
                footLeftSR.sprite = footSprite;
                footRightSR.sprite = footSprite;
                footLeftAppendSR.enabled = false;
                footRightAppendSR.enabled = false;
                break;
            case ClothingItem.Type.Mouthwear:
                mouthSR.enabled = true;
                // Like the right eye, the mouth overlay is restored only when a default sprite was
                // captured in Awake.
                if(mouthAppendSprite != null) {
                    mouthAppendSR.enabled = true;
                    mouthAppendSR.sprite = mouthAppendSprite;
                } else {
                    mouthAppendSR.enabled = false;
                }
                mouthReplaceSR.enabled = false;
                break;
            case ClothingItem.Type.Clothes:
                bodySR.enabled = true;
                if(bodyAppendSprite != null) {
                    bodyAppendSR.enabled = true;
                    bodyAppendSR.sprite = bodyAppendSprite;
                } else {
                    bodyAppendSR.enabled = false;
                }
                bodyReplaceSR.enabled = false;
                break;
            case ClothingItem.Type.Bag:
                if(bagSR != null)
                {
                    // Passing true includes inactive children, so the bag renderer and every
                    // renderer under it are hidden.
                    SpriteRenderer[] sss = bagSR.GetComponentsInChildren<SpriteRenderer>(true);
                    foreach(SpriteRenderer ss in sss)
                    {
                        ss.enabled = false;
                    }
                }
                break;

        }

        // We cache the previous one to undo it's state if we're in the shop
        ClothingItem prevItem = wearedClothingItems[i];

        // Set the internal
        wearedClothingItems[i] = null;
        
        if(GameState.state == CurrentGameState.Shop && UIShop.curShop == UIShop.ShopType.Clothing) {
            if(UIClothingShop.instance != null) {
                UIClothingShop.UpdateDefenseLabel();
            }
            // This refunds only a non-random item in the cart, with the same unlocked check used in
            // Wear. Owned or empty slots trigger a save instead.
            if(prevItem != null && !prevItem.owned) {
                if(UIClothingShop.cartClothingItems.Contains(prevItem) && (randomClothingItems == null || !randomClothingItems.Contains(prevItem))) {
                    if(prevItem.isUnlocked && prevItem.costCoins > 0 && UIClothingShop.coinsTotal > 0) {
                        UIClothingShop.coinsTotal -= prevItem.costCoins;
                    } else if(!prevItem.isUnlocked && prevItem.costGems > 0 && UIClothingShop.gemsTotal > 0) {
                        UIClothingShop.gemsTotal -= prevItem.costGems;
                    }
                }
                // Removal is attempted for every unowned previous item, whether or not it was
                // refunded; List.Remove leaves the list unchanged when the item is absent.
                UIClothingShop.cartClothingItems.Remove(prevItem);
            } else if(myGO.activeInHierarchy && savePlayerPrefs) {
                ClothingChanger.SaveWearedClothings(false, true);
            }
            UIClothingShop.UpdateBuyInfo();
        }
    }

    /// <summary>
    /// Compares by reference within the item's own slot; ci must not be null.
    /// </summary>
    public bool IsWearing(ClothingItem ci) {
        return wearedClothingItems[(int)ci.type] == ci;
    }

    /// <summary>
    /// For each slot, a slot whose random item is still worn writes the saved item instead, and any
    /// other item becomes the new saved item. For example, with random item R and saved item S in
    /// slot 2, wearing R writes S's id and keeps S, while wearing T stores T and writes T's id. The
    /// ids then go to PlayerPrefs, optionally to the server, and the owned list is saved when
    /// requested.
    /// </summary>
    public static void SaveWearedClothings(bool saveOwned = true, bool syncOnline = true) {
        if(instance.debugMode)
            Debug.Log("ClothingChanger:SaveWearedClothings("+saveOwned+","+syncOnline+")");

        int[] ids = new int[7];
        for(int i=0; i<7; i++) {
            ClothingItem ci = wearedClothingItems[i];
            if(randomClothingItems != null) {
                if(randomClothingItems[i] != null) {
                    if(ci != randomClothingItems[i]) {
                        savedWearedClothingItems[i] = ci; // save the one that we're not store the current setup, which will all be random clothes
                    } else {
                        ci = savedWearedClothingItems[i]; // set back the one that we store, and not save the random clothes
                    }
                } else {
                    savedWearedClothingItems[i] = ci;
                }
            } else {
                savedWearedClothingItems[i] = ci;
            }
            // -1 encodes an empty slot, matching the default used by ReadWearedClothings.
            ids[i] = ci == null ? -1 : ci.id;
        }

        WriteWearedClothings(ids);

		if(syncOnline) {
	        ServerManager.StartPostWearedClothings(ids);
		}

        if (saveOwned) {
            ClothingDatabase.SaveOwnedClothes();
        }
    }

    /// <summary>
    /// Each slot is cleared before Unwear runs, so Unwear sees no previous item and does no cart
    /// refund; its own save is turned off. A single save follows, only if the outfit string
    /// actually changed.
    /// </summary>
    public void StripBoy(bool savePlayerPrefs = true) {
        string oldCS = wearedClothingItemsString;
        for (int i=0;i<7;i++) {
            wearedClothingItems[i] = null;
            Unwear(i, false);
        }
        if (savePlayerPrefs && oldCS!=wearedClothingItemsString) {
            SaveWearedClothings();
        }
    }

    /// <summary>
    /// Resets every slot's renderers without saving. Unwear still clears the shared static slots as
    /// well.
    /// </summary>
    public void StripThisInstance() {
        for (int i=0; i<7; i++) {
            Unwear (i, false);
        }
    }

    /// <summary>
    /// Adds up the defense of every non-empty slot; with nothing worn it returns 0.
    /// </summary>
    public static int GetDefense() {
        if(instance.debugMode)
            Debug.Log(instance.name + "ClothingChanger:GetDefense()");

        int def = 0;
        foreach(ClothingItem ci in wearedClothingItems) {
            if(ci != null) def += ci.defense;
        }
        return def;
    }

    /// <summary>
    /// GetComponentsInChildren with true returns the given renderer itself and inactive descendants
    /// as well. A renderer is skipped when it appears in excludeProps (by reference) or when its
    /// name contains any of the exclude strings, so "Phone" also skips a renderer named
    /// "PhoneHolder".
    /// </summary>
    void ToggleAllChildrenSR(bool isEnabled, SpriteRenderer spriteRenderer, SpriteRenderer[] excludeProps = null, params string[] excludes)
    {
        SpriteRenderer[] sr = spriteRenderer.transform.GetComponentsInChildren<SpriteRenderer>(true);
        foreach(SpriteRenderer s in sr)
        {
            if (excludeProps != null && excludeProps.Length > 0)
            {
                List<SpriteRenderer> temp = new List<SpriteRenderer>(excludeProps);
                if (temp.Contains(s)) continue;
            }
            if (excludes.Length > 0)
            {
                bool metForcedContinue = false;
                foreach (string str in excludes)
                {
                    if (s.name.Contains(str))
                    {
                        metForcedContinue = true;
                        break;
                    }
                }
                if (metForcedContinue) continue;
            }
            s.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Returns the static array itself, so callers that change its entries change the saved outfit.
    /// </summary>
    public static ClothingItem[] GetSavedWearedClothingItem() {
        return savedWearedClothingItems;
    }

    /// <summary>
    /// Acts only when random items are set: every slot is reset to its saved item and saved while
    /// the list still exists, which lets SaveWearedClothings substitute saved items, and only then
    /// is the list cleared.
    /// </summary>
    public static void ResetRandomClothings() {
        if (instance.debugMode)
            Debug.Log(instance.name + ":ClothingChanger:ResetRandomClothing()");

        if (randomClothingItems != null && randomClothingItems.Count > 0) {
            instance.Reset(ShopItemType.None, true, true);
            randomClothingItems = null;
        }
    }

    /// <summary>
    /// Puts the saved item back on when one exists and restoring was requested; otherwise it
    /// empties the slot.
    /// </summary>
    public void ResetWear(int i, bool resetToSavedClothing = true, bool savePlayerPrefs = true) {
        if(resetToSavedClothing && savedWearedClothingItems[i] != null) {
            Wear(savedWearedClothingItems[i], savePlayerPrefs);
        } else {
            Unwear(i, savePlayerPrefs);
        }
	}

	/// <summary>
	/// Only the upper bound is checked: an index past the last slot returns null, and i must not be
	/// negative.
	/// </summary>
	public static ClothingItem GetWearedClothingItems(int i){
		if (i >= wearedClothingItems.Length)
			return null;
		return wearedClothingItems [i];
	}

    /// <summary>
    /// With ShopItemType.None, every slot is reset to the saved outfit and saved once if the outfit
    /// string changed. With any other cost type, only unowned worn items of that type are reset,
    /// and nothing is saved. oldCS is captured before the array is replaced so the comparison uses
    /// the outfit as it was.
    /// </summary>
    public void Reset(ShopItemType clothesCost = ShopItemType.None, bool resetToSavedClothing = true, bool savePlayerPrefs = true) {
        string oldCS = wearedClothingItemsString;
        if(clothesCost == ShopItemType.None) {
            wearedClothingItems = new ClothingItem[7];
        }
        for(int i=0; i<7; i++) {
            if(clothesCost == ShopItemType.None || (wearedClothingItems[i] != null && !wearedClothingItems[i].owned && wearedClothingItems[i].cost == clothesCost)) {
                // Each ResetWear runs without saving, so at most one save happens after the loop.
                ResetWear(i, resetToSavedClothing, false);
            }
        }
        // Only the singleton saves, so resetting another instance changes the shared slots without
        // writing them.
        if(this == instance && savePlayerPrefs && clothesCost == ShopItemType.None && oldCS != wearedClothingItemsString) {
            SaveWearedClothings();
        }
    }

	#endregion

    /// <summary>
    /// Set in Awake; the ParentTo methods and the shop save check in Wear and Unwear depend on
    /// Awake having run.
    /// </summary>
    private Transform myTF;
    private GameObject myGO;

    public bool debugMode = false;

    /// <summary>
    /// Holds the first instance to run Awake; later instances never replace it.
    /// </summary>
    public static ClothingChanger instance = null;
}
