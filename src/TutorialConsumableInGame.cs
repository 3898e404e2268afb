/*
 * Each frame, checks the main character's HP. The first time it is 70 or below, it shows the
 * milk-bottle tutorial at the character's position, but only if the second consumable slot holds a
 * usable HP item. Then it removes itself. Because isTriggered is static, the check fires only once
 * across every instance. AttachToGamePlayUI adds at most one copy to TutorialManager's object.
 */
using UnityEngine;

public class TutorialConsumableInGame : MonoBehaviour
{
    private const int HP_TUTORIAL_TRIGGER = 70;
    private static bool isTriggered = false;
    private bool canGenerateTutorial
    {
        get
        {
            // Index 1 is the second consumable row; any other slot is never checked.
            if (UIGamePlay.consumableItemRowsInGame != null && UIGamePlay.consumableItemRowsInGame[1].item != null)
            {
                ConsumableUse cu = UIGamePlay.consumableItemRowsInGame[1].GetComponent<ConsumableUse>();
                return cu != null && cu.item.type == ConsumableItem.Type.HP && cu.canUseItem;
            }
            return false;
        }
    }

    void Update()
    {
        if (MainCharacter.bc.hp <= HP_TUTORIAL_TRIGGER && !isTriggered)
        {
            isTriggered = true;
            if (canGenerateTutorial)
            {
                GenerateTutorial();
            }

            // Removes only this component, whether or not the tutorial was shown.
            Destroy(this);
        }
    }

    void GenerateTutorial()
    {
        TutorialManager.ShowMilkBottleInGameTutorialAt(MainCharacter.tf.position);
    }

    public static void AttachToGamePlayUI()
    {
        if (TutorialManager.instance.gameObject.GetComponent<TutorialConsumableInGame>() == null)
        {
            TutorialManager.instance.gameObject.AddComponent<TutorialConsumableInGame>();
        }
    }
}
