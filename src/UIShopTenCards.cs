/*
 * A pop-up that lists the ten cards from the last ten-card purchase. Awake registers the static
 * instance, turns on the child Camera and hides the object. Show builds ten slots whenever the
 * grid is empty, then fills them from UIShopSlot.shopTenItems on every call. A click hides the
 * pop-up, and CleanUp destroys the slots.
 */
using UnityEngine;

public class UIShopTenCards : MonoBehaviour {

	public static UIShopTenCards instance;

	public GameObject slotPrefab;
	public UIScrollView uiScrollView;
	public Transform cardsGridTrans;
	UICardStaticSlot[] slots = new UICardStaticSlot[10];

	void Awake()
	{
		instance = this;
		Transform cameraTrans = transform.Find("Camera");
		cameraTrans.camera.enabled = true;
		gameObject.SetActive(false);
	}

	public void Toggle(bool isEnabled = true)
	{
		gameObject.SetActive(isEnabled);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		
		// After CleanUp empties the grid, the next Show builds the slots again.
		if(cardsGridTrans.childCount <= 0)
		{
			for(int i = 0; i < 10; ++i)
			{
				GameObject newSlot = NGUITools.AddChild(cardsGridTrans.gameObject, slotPrefab);
				newSlot.name = "ShopTenCardSlot" + i.ToString("D1");
				foreach(UIWidget w in newSlot.GetComponentsInChildren<UIWidget>())
				{
					w.depth += 100;
				}
				UICardStaticSlot slot = newSlot.GetComponent<UICardStaticSlot>();
				slot.ScaleSlot();
				slot.isEnabled = true;
				slots[i] = slot;
			}

			cardsGridTrans.GetComponent<UIGrid>().Reposition();
			uiScrollView.ResetPosition();
		}

		for(int i = 0; i < 10; ++i)
		{
			slots[i].item = UIShopSlot.shopTenItems[i];
			slots[i].UpdateSlot();
		}
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		Hide();
	}

	public static void CleanUp()
	{
		TransformHelper.DestroyChildren(instance.cardsGridTrans);
	}
}
