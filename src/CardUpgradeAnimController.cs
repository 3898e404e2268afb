/*
 * Handles the ends of the card-upgrade animations by refreshing the detail slot, or by showing a
 * broken-card notice and closing the detail view.
 */
using UnityEngine;

public class CardUpgradeAnimController : MonoBehaviour {
	public void	UpgradeSuccessAnimOnFinish()
	{
		UICardDetailSlot.instance.UpdateSlot();
	}
	
	public void	UpgradeFailAnimOnFinish()
	{
		
	}
	
	public void	UpgradeBrokenAnimOnFinish()
	{
		UIConfirm.Show( null, null, UIConfirm.Type.Normal, StringHelper.Localize("Uh-Oh"), StringHelper.Localize("Card is broken..."), 0);
		UICardDetail.Hide();
	}
}
