/*
 * Sets up one friend minion from its PlayerStats. It names the object with a zero-padded order
 * prefix, fills the hidden bubble with name, high score and profile picture, and hands the stats
 * to the child Loot manager before reloading it. The minion's collider is on only while no loot is
 * ready; clicking it pops up the bubble and turns the collider off.
 */
using UnityEngine;

public class MinionUpdater : MonoBehaviour {

    public PlayerStats friendStats;
    public int spriteOrder;
    public bool popUpBubbleAfterLoot;

    /// <summary>
    /// Guards the one-time depth offset so that repeated UpdateMinion calls do not stack it.
    /// </summary>
    bool initialized;

    MinionLootManager minionLootMgr;
    Transform bubbleTrans;

    void Awake()
    {
        minionLootMgr = transform.Find("Loot").GetComponent<MinionLootManager>();
        bubbleTrans = transform.Find("BubbleHolder");

        collider.enabled = false;
    }

    public void UpdateMinion()
    {
        if (!initialized)
        {
            if (spriteOrder >= 0)
            {
                // add correct sprite depth
                foreach (UIWidget widget in transform.GetComponentsInChildren<UIWidget>())
                {
                    // Example: spriteOrder 2 adds 120 to every child widget's depth, so higher
                    // orders draw over lower ones.
                    widget.depth += 100 + 10 * (spriteOrder);
                }
            }            
        }        

        string name = friendStats.name;
        // An empty name falls back to "Stranger" plus the friend id.
        if (name == string.Empty) name = "Stranger " + friendStats.id;
        // D3 pads the order, e.g. 7 becomes "007".
        transform.name = spriteOrder.ToString("D3") + " Minion (" + name + ")";
        
        // update bubble
        bubbleTrans.Find("Name").GetComponent<UILabel>().text = name;
        bubbleTrans.Find("Score").GetComponent<UILabel>().text = "" + friendStats.highscore;

        // update pic
        bubbleTrans.Find("ProfilePic").GetComponent<UITexture>().mainTexture = ServerHelper.GetPlayerProfilePic(friendStats.fbID);

        // make sure the bubble is hidden
        bubbleTrans.gameObject.SetActive(false);

        // if can loot, disable collider
        collider.enabled = !friendStats.minionLoot.canLoot;

        // update loot manager
        minionLootMgr.friendStats = friendStats;
        // Both references must be set before Reload, which reads the stats and calls back into
        // this updater.
        minionLootMgr.minionUpdater = this;
        minionLootMgr.Reload();

        initialized = true;
    }

    public void OnClick()
    {
        PopUpBubble(true);
    }

    public void PopUpBubble(bool forcePopUp = false)
    {
        // Acts only while the bubble is hidden. A non-forced call with popUpBubbleAfterLoot off
        // just makes the minion clickable again.
        if (!bubbleTrans.gameObject.activeSelf)
        {
            if (forcePopUp || popUpBubbleAfterLoot)
            {
                bubbleTrans.gameObject.SetActive(true);
                ActiveAnimation.Play(bubbleTrans.animation, AnimationOrTween.Direction.Reverse);
                DisableCollider();
            }
            else
            {
                EnableCollider();
            }
        }       
    }

    public void EnableCollider()
    {
        collider.enabled = true;
    }

    public void DisableCollider()
    {
        collider.enabled = false;
    }
    
}
