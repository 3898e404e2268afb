/*
 * Offers to extend the bag at 50 gems per space. AskExtendBag stores the amount and shows a
 * confirm, and ConfirmExtendBag checks the cost, e.g. 250 gems for the default 5, opening the gems
 * shop when short.
 */
using UnityEngine;

public class UIExtendBag : MonoBehaviour {

  public static UIExtendBag instance;
  public static int extendAmount = 1;

  void Awake() {
    instance = this;
  }

  void OnClick() {
    // A click always asks for the default of 5, overwriting any stored extendAmount.
    AskExtendBag();
  }

  #region Static methods

  public static void AskExtendBag(int num = 5) {
    extendAmount = num;
    UIConfirm.Show(ConfirmExtendBag, null, UIConfirm.Type.Normal, StringHelper.Localize("No Bag Space"), StringHelper.Localize("Extend {0} bag space using {1} Higgs Bosons?", new string[] { extendAmount + string.Empty, (50 * extendAmount).ToString() }));
  }

  public static void ConfirmExtendBag() {
    if(!CoinsGemsManager.CheckGems(50 * extendAmount)) {
      UIConfirm.ShowNoGems(ShowGemsShop);
    }
    else {
      CharacterBag.ExtendBag();
    }
  }

  public static void ShowGemsShop() {
    UIMenu.ShowMainMenu();
    UIStatusBar.SwitchMode(true);
    UIShop.ShowGemsShop(new EventDelegate.Callback(UIFrontpage.instance.ShowDeck));
  }


  #endregion

  public void ShowBriefDeck() {
    UIFrontpage.ShowBriefDeck();
    extendAmount = 1;
  }

}
