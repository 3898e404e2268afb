/*
 * Builds a character model for a player or robot under this object and dresses it. Players use
 * their active character number minus one and their worn clothing; robots get a random character
 * and a random unowned clothing set. The body is placed at a fixed offset from the main character
 * and labelled with highscore and name. OnDisable destroys every child of the Position label
 * holder.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendBody : MonoBehaviour {

    private Transform positionTran = null;

    private FollowerAI myFolloerAI;

	void Awake () 
    {
        positionTran = transform.Find("Position");

        myFolloerAI = transform.GetComponent<FollowerAI>();
	}

   
    public void UpdateInfo(PlayerStats myStats)
    {
        // Example: activedCharacter 3 gives index 2, and 0 or below is clamped to 0.
        int activeCh = myStats.activedCharacter - 1;
        if(activeCh < 0)
        {
            activeCh = 0;
        }

        GameObject ch;
        int actCharacter = 0;
        if (myStats.type != PlayerStatsType.Robot)
            actCharacter = activeCh;
        else
            actCharacter = Random.Range(0, CharacterManager.instance.characterPrefabs.Length);

        ch = CharacterManager.InitializeCharacter(actCharacter);
        // Hands the new model's animation to the follower AI.
        myFolloerAI._animation = ch.transform.animation;
        ClothingChanger chC = ch.GetComponent<ClothingChanger>();
        // Parents the model first, then strips it, before any Wear call.
        chC.ParentToDisplay(transform, actCharacter);
        chC.StripThisInstance();

        if (myStats.type != PlayerStatsType.Robot)
        {
            if (myStats.wearedClothing != null && myStats.wearedClothing.Count > 0)
            {
                foreach (ClothingItem item in myStats.wearedClothing)
                {
                    chC.Wear(item, true);
                }
            }
        }
        else
        {

            List<ClothingItem> clist = ClothingDatabase.RandomClothesSetUnowned();

            foreach (ClothingItem item in clist)
            {
                chC.Wear(item, true);
            }

        }

        // Places the body 350 units right of and 120 units above the main character.
        Vector3 pos = MainCharacter.tf.position;
        pos.x += 350.0f;
        pos.y += 120.0f;
        transform.position = pos;
        gameObject.name = "FriendBody";

        // The label is created under positionTran, whose children OnDisable later destroys.
        UIGamePlay.instance.CreateInGameTxt(positionTran, "" + myStats.highscore, myStats.displayName);

        LayerCacher.SetLayerRecursively(gameObject, LayerCacher.defaultLayer);
    }

    void OnDisable()
    {
        foreach (Transform tr in positionTran)
        {
            Destroy(tr.gameObject);
        }
    }

}
