/*
 * Plays a popup for a received prize. GetPrizeAnimate copies the slot's sprite and amount, then
 * grows and shakes the popup at the slot for 1 second. MoveUp then flies it up for 0.5 seconds,
 * and Hide hands control back to UILottery.ReceivedLotteryItem.
 */
using UnityEngine;

public class UILotteryReceived : MonoBehaviour
{
    protected UISprite iconSprite;
    protected UILabel countLabel;

    protected Transform _myTrans;
    protected GameObject _myGO;

    public void GetPrizeAnimate(UILotteryPrize prize)
    {
        _myGO.SetActive(true);

        //Initialize
        iTween.Stop(_myGO);
        // Together with the tween stop above, resets rotation and scale, so a popup restarted
        // mid-animation starts fresh.
        _myTrans.rotation = Quaternion.identity ;
        _myTrans.localScale = Vector3.one;
        _myTrans.position = prize.transform.position;

        //Set the sprite informations
        iconSprite.spriteName = prize.iconSprite.spriteName;
        iconSprite.MakePixelPerfect();
        countLabel.text = prize.item.prizeAmount.ToString();

        //Animation
        iTween.ScaleBy(_myGO, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.25f, "easeType", "linear"));
        iTween.ShakeRotation(_myGO, iTween.Hash("z", 10, "time", 1, "easeType", "linear"));

        // Invoke finds MoveUp, and later Hide, by name, so those methods must keep these names.
        Invoke("MoveUp", 1.0f);
    }

    void MoveUp()
    {
        iTween.MoveTo(_myGO, iTween.Hash("y", 1000, "isLocal", true, "time", 0.5f, "easeType", "linear"));
        Invoke("Hide", 0.5f);
    }

    void Hide()
    {
        UILottery.instance.ReceivedLotteryItem();
        _myGO.SetActive(false);
    }

    void Awake()
    {
        _myGO = gameObject;
        _myTrans = transform;

        // Expects child objects named Obj and Amount.
        iconSprite = _myTrans.FindChild("Obj").GetComponent<UISprite>();
        countLabel = _myTrans.FindChild("Amount").GetComponent<UILabel>();
    }
}
