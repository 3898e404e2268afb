/*
 * Adds countNumber to MainCharacter.ss.coins and shows a localized "+N Coins" text. This happens
 * each time an object on the Enemy or EnemyEtheral layer, with a MonsterLiteAI on itself or a
 * child, enters this trigger.
 */
using UnityEngine;

public class SleightOfHandHandler : MonoBehaviour
{
    public int countNumber;

    private int enemyLayer;
    private int enemyEtheralLayer;

    void Awake()
    {
        // Layer indices are looked up once by name. An unknown name gives -1, which matches no
        // object's layer.
        enemyLayer = LayerMask.NameToLayer("Enemy");
        enemyEtheralLayer = LayerMask.NameToLayer("EnemyEtheral");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == enemyLayer || other.gameObject.layer == enemyEtheralLayer)
        {
            MonsterLiteAI m = other.GetComponentInChildren<MonsterLiteAI>();
            if (m != null)
            {
                int c = countNumber;
                MainCharacter.ss.coins += c;
                MainCharacter.bc.DoText(string.Format("+{0} {1}", c, StringHelper.Localize("Coins")));
            }
        }
    }
}
