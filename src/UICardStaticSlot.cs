/*
 * A card slot that shows its own item rather than a deck entry and cannot be swapped, since
 * Replace returns null. A click the base class accepts opens the card detail, and a mystery slot
 * also tells the detail view to mark itself.
 */
using UnityEngine;

public class UICardStaticSlot : UICardSlot {
  [HideInInspector]
  public bool isMystery = false;

  public override CardGameItem observedItem { get { return item; } }

  protected override void Start() {
    ScaleSlot();
  }

  public override void ScaleSlot() {
    if(name.Contains("ShopTenCardSlot")) {
      transform.localScale = Vector3.one;
    }
  }

  public override CardGameItem Replace(CardGameItem item) {
    return null;
  }

  protected override bool OnClick() {
    if(base.OnClick()) {
      ToggleCardDetail(true);
      return true;
    }
    return false;
  }

  public void ToggleNew(bool isEnabled) {
    if(newCardGO != null) {
      newCardGO.SetActive(isEnabled);
    }
  }

  protected override void ToggleCardDetail(bool isShown = true) {
    base.ToggleCardDetail(isShown);
    if(isShown && isMystery) { UICardDetailSlot.MarkMystery(); }
  }

  public void DoubleParticles() {
    if(!item.baseItem.isPassive && particlesBackgroundSprite != null && particlesLabel != null) {
      particlesBackgroundSprite.color = new Color(0.917f, 0.58f, 0.725f);
      particlesLabel.color = Color.red;
      // The doubled particle count is capped at 100, so 30 shows "60p" and 70 shows "100p".
      particlesLabel.text = string.Empty + Mathf.Min(item.particleNeeded * 2, 100) + "p";
    }
  }

}
