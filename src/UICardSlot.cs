/*
 * Base for the card slot views: subclasses supply observedItem and Replace, and this class renders
 * that card into whichever optional labels and sprites are assigned. Update compares item with
 * observedItem each frame and redraws on a change. It also turns a steady press longer than 0.6 s
 * into opening the detail view, eating the click that follows. detailItem and detailItemSlot are
 * static and shared by all slots and the detail panel; ToggleCardDetail sets them and
 * ResetDeatilSlot clears them.
 */
using UnityEngine;

public abstract class UICardSlot : MonoBehaviour {
	public const int BORDER_WIDTH = 123;

	private const float ON_HOLD_FIRE_TIME = 0.6f;
	private const int WIDTH_ATTR_ICON = 44;
	private const int HEIGHT_ATTR_ICON = 44;

	public static CardGameItem detailItem;
	public static UICardSlot detailItemSlot;
	
	/// <summary>
	/// Starts false, and OnClick rejects clicks until something sets it true, as UICardDetailSlot
	/// does in Awake.
	/// </summary>
	[HideInInspector]
	public bool isEnabled;

	// General
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel levelLabel;
	public UILabel particlesLabel;

	public UILabel useCountLabel;

	// Assets
	public UITexture iconTexture;
	public UISprite borderSprite, borderSmallSprite;
	public UISprite iconBackground;
	public UISprite iconBackgroundSmall;
	public UISprite rarenessIconSprite;
	public UISprite particlesBackgroundSprite;
	public UISprite levelFillSprite;

	public UISprite attr1Sprite;
	public UISprite attr2Sprite;

	public Transform starsTrans;

	// Overlays
	public UISprite tick;
	public UISprite lockSprite;
	public UISprite disableMask;

	// Sprites that should always show
	public UIWidget[] permanents;

	// Debug
	public bool debugMode;
	/// <summary>
	/// Last card drawn; Update redraws whenever it differs from observedItem.
	/// </summary>
	public CardGameItem item;

	[HideInInspector]
	public TutorialInstance ti = null;
	
	public abstract CardGameItem observedItem
	{
		get;
	}
	
	protected float lastClickTime = 0;
	protected float pressTime = 0;
	/// <summary>
	/// Set when a hold opened the detail view, so the release does not also count as a click.
	/// </summary>
	protected bool skipOnClickOnce = false;

	private Vector2 onPressPos;
	private bool initialized;

	public abstract CardGameItem Replace(CardGameItem item);

	protected virtual void Start() {
		ScaleSlot();
		UpdateSlot();
	}
	
	protected virtual void Update() {	
		// Reference comparison: swapping in a different object triggers a redraw, while changes
		// inside the same object do not.
		if (item != observedItem) {
			item = observedItem;
			UpdateSlot();
		}

		if (pressTime > 0) {
			// The hold counts only while the pointer stays within 5 pixels of where the press
			// began. Straying restarts the timer from now, though the anchor position stays the
			// same.
			if (Vector2.Distance(onPressPos, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) <= 5) {
				float duration = Time.time - pressTime;
				
				if (duration > ON_HOLD_FIRE_TIME) {
					ToggleCardDetail();
					skipOnClickOnce = true;
					
					// Cleared so the detail view opens once per hold.
					pressTime = 0;
					
					if (ti != null) {
						ti.EndTutorial();
					}
				}
			} else {
				pressTime = Time.time;
			}
		}
	}
	
	protected virtual bool OnClick() {
		// Rejects clicks while disabled, on empty slots, and once after a hold opened the detail
		// view.
		if (!isEnabled || item == null)
			return false;
		if (skipOnClickOnce) 
		{
			skipOnClickOnce = false;
			return false;
		}
		return true;
	}
	
	protected virtual void OnPress(bool isPressed) {
		// Empty slots never start the hold timer.
		if (item == null) {
			return;
		}
		
		if (isPressed) {
			pressTime = Time.time;
			onPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		} else {
			pressTime = 0;
		}
	}

	public virtual void UpdateSlot() {
		CardGameItem observedItem = this.observedItem;
		CardBaseItem baseItem = observedItem == null ? null : observedItem.baseItem;
		
		// An empty slot, or a card without base data, shows a card back with every optional widget
		// hidden.
		if (observedItem == null || baseItem == null) {
			if (nameLabel != null) {
				nameLabel.enabled = false;
			}

			if (levelLabel != null) {
				levelLabel.enabled = false;
			}
			
			if (particlesLabel != null) {
				particlesLabel.enabled = false;
			}

			if (useCountLabel != null) {
				useCountLabel.transform.parent.gameObject.SetActive(false);
			}

			if (descriptionLabel != null) {
				descriptionLabel.enabled = false;
			}

			if (borderSprite != null) {
				borderSprite.spriteName = "card_back";
				borderSprite.color = Color.white;
			}
			
			if (borderSmallSprite != null) {
				borderSmallSprite.spriteName = "card_back";
				borderSmallSprite.color = Color.white;
			}
			
			if (iconBackground != null) {
				iconBackground.enabled = false;
			}
			
			if (iconBackgroundSmall != null) {
				iconBackgroundSmall.enabled = false;
			}
			
			if (iconTexture != null) {
				iconTexture.enabled = false;
			}

			if(rarenessIconSprite != null){
				rarenessIconSprite.enabled = false;
			}
			
			if (particlesBackgroundSprite != null) {
				particlesBackgroundSprite.enabled = false;
			}
			
			if (levelFillSprite != null) {
				levelFillSprite.transform.parent.gameObject.SetActive(false);
			}
			
			if (starsTrans != null) {
				starsTrans.gameObject.SetActive(false);
			}

			if (attr1Sprite != null) {
				attr1Sprite.gameObject.SetActive(false);
			}

			if (attr2Sprite != null) {
				attr2Sprite.gameObject.SetActive(false);
			}

			foreach (UIWidget w in permanents) {
				if (w == null) {
					continue;
				}

				w.enabled = false;
			}
		}
		else {
			if (nameLabel != null) {
				nameLabel.enabled = true;
				nameLabel.text = StringHelper.Localize(observedItem.name);
			}

			if (levelLabel != null) {
				levelLabel.enabled = true;
				
				// Maxed cards read MAX, and levels of zero or below show 0; the color is reset
				// only on the non-max branch.
				if (!observedItem.canLevelUp) {
					levelLabel.text = "MAX";
				} 
				else {
					levelLabel.text = observedItem.level <= 0 ? "0" : observedItem.level.ToString();
					levelLabel.color = Color.white;
				}
			}
			
			if (particlesLabel != null) {
				particlesLabel.enabled = true;
				particlesLabel.color = Color.white;
				// Passive cards show a dash; others show the particle cost with a p suffix, e.g.
				// 3p.
				particlesLabel.text = baseItem.isPassive ? "-" : observedItem.particleNeeded + "p";
			}

			if (useCountLabel != null) {
				useCountLabel.transform.parent.gameObject.SetActive(true);
				useCountLabel.text = "" + observedItem.useCount;
			}

			if (descriptionLabel != null) {
				descriptionLabel.enabled = true;
				descriptionLabel.text = StringHelper.Localize(observedItem.baseItem.description);
			}

			if (borderSprite != null) {
				borderSprite.spriteName = "card_bg_common";
				borderSprite.color = observedItem.baseItem.borderColor;
			}

			if(borderSmallSprite != null){
				borderSmallSprite.spriteName = "card_bg_common_ci";
				borderSmallSprite.color = observedItem.baseItem.borderColor;
			}
			
			if (iconBackground != null) {			
				iconBackground.spriteName = baseItem.iconBackgroundSpriteName;
				iconBackground.enabled = true;
			}

			if(iconBackgroundSmall != null){
				iconBackgroundSmall.spriteName = baseItem.iconBackgroundSmallSpriteName;
				iconBackgroundSmall.enabled = true;
			}
			
			if (iconTexture != null) {
				iconTexture.enabled = true;
				iconTexture.mainTexture = baseItem.iconTexture;
				// The icon is 128x128 on slots with the large background and 94x94 with only the
				// small one; otherwise its size is left alone.
				if (iconBackground != null) {
					iconTexture.SetDimensions(128, 128);
				}
				else if (iconBackgroundSmall != null){
					iconTexture.SetDimensions(94,94);
				}
			}

			if (rarenessIconSprite != null) {
				rarenessIconSprite.enabled = observedItem.baseItem.isGold;
			}

			if (particlesBackgroundSprite != null) {
				particlesBackgroundSprite.color = Color.white;
				particlesBackgroundSprite.enabled = true;
			}
			
			if (levelFillSprite != null) {
				levelFillSprite.transform.parent.gameObject.SetActive(true);
				levelFillSprite.fillAmount = observedItem.levelRatio;
			}
			
			if (starsTrans != null) {
				starsTrans.gameObject.SetActive(true);
				
				// Expects children named Star1 to Star5; with numStars 3, stars 1 to 3 are lit and
				// 4 to 5 are off.
				for(int i =1; i < 6; i++){
					starsTrans.Find("Star"+i).GetComponent<UISprite>().spriteName = i <= baseItem.numStars ? "card_star" : "card_star_off";
				}
			}

			if (attr1Sprite != null) {
				attr1Sprite.gameObject.SetActive(true);
				// A null first attribute hides the icon while keeping its object active.
				if (observedItem.attributes[0] != null) {
					attr1Sprite.enabled = true;
					attr1Sprite.spriteName = observedItem.attributes[0].typeSprite;
					attr1Sprite.width = WIDTH_ATTR_ICON;
					attr1Sprite.height = HEIGHT_ATTR_ICON;
				}
				else {
					attr1Sprite.enabled = false;
				}
			}

			if (attr2Sprite != null) {
				// The second attribute icon appears only on gold cards, and only those read
				// attributes[1].
				attr2Sprite.gameObject.SetActive(observedItem.baseItem.isGold);

				if (observedItem.baseItem.isGold) {
					if (observedItem.attributes[1] != null) {
						attr2Sprite.enabled = true;
						attr2Sprite.spriteName = observedItem.attributes[1].typeSprite;
						attr2Sprite.width = WIDTH_ATTR_ICON;
						attr2Sprite.height = HEIGHT_ATTR_ICON;
					}
					else {
						attr2Sprite.enabled = false;
					}
				}
			}

			foreach (UIWidget w in permanents) {
				if (w == null) {
					continue;
				}

				w.enabled = true;
			}
		}
	}

	public virtual void ScaleSlot() {
		transform.localScale = Vector3.one;
	}

	protected virtual void ToggleCardDetail(bool isShown = true) {
		if (isShown) {
			// Records this slot as the detail source before showing, so the detail panel's upgrade
			// and equip logic can find it.
			detailItemSlot = this;
			UICardDetail.Show(item);
		} else {
			UICardDetail.Hide();
		}
	}
	
	public void ToggleLock(bool isShown = true) {
		if (lockSprite != null) {
			lockSprite.enabled = isShown;
		}
	}
	
	public void ToggleDisableMask(bool isShown = true) {
		if (disableMask != null) {
			disableMask.enabled = isShown;
		}
	}
	
	[SerializeField]
	public GameObject newCardGO;
	
	public void ToggleNewCardSign() {
		if (newCardGO != null) {
			// The new flag comes from observedItem rather than item, so it reflects the card even
			// before Update syncs them.
			bool isNew = observedItem == null? false: observedItem.isNew;
			newCardGO.SetActive(isNew);
		}
	}
	
	public static void ResetDeatilSlot() {
		detailItem = null;
		detailItemSlot = null;
	}
	
	public override string ToString() {
		return string.Format("[" + this.GetType() + ": name={0}, observedItem={1}]", name, observedItem);
	}
}
