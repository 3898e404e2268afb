/*
 * Tracks a shield's hit points. Each collision or trigger contact with an enemy-tagged or
 * bullets-layer object deals one damage. Above zero the parent's controller plays a hit; at zero
 * or below it plays the break and marks the shield broken, ignoring further damage until Reset
 * restores maxHP.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ShieldHp : MonoBehaviour
{
    public GameObject shieldParent;
    public int maxHP = 5;

    private CoffinShieldAnimController animatorController;
    private int currHP;
    private bool isBroken = false;

    void Awake()
    {
        // shieldParent must be assigned and carry a CoffinShieldAnimController. Reset runs here so
        // currHP starts at maxHP.
        animatorController = shieldParent.GetComponent<CoffinShieldAnimController>();
        Reset();
    }

    public void DealDamage(int dmg)
    {
        // A disabled component takes no damage.
        if (this.enabled && !isBroken)
        {
            // Zero or negative damage is ignored. With maxHP 5, single hits give four hit
            // animations and then the break on the fifth.
            if (dmg > 0 && currHP > 0)
            {
                currHP -= dmg;
                if (currHP > 0)
                {
                    animatorController.DoHited();
                }
                else
                {
                    animatorController.Broken();
                    isBroken = true;
                }
            }
        }
    }

    public void Reset()
    {
        currHP = maxHP;
        isBroken = false;
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Enemy")
            || other.collider.gameObject.layer == LayerCacher.bulletsLayer
            )
        {
            DealDamage(1);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;
        if (other.gameObject.CompareTag("Enemy")
            || layer == LayerCacher.bulletsLayer
            )
        {
            DealDamage(1);
        }
    }
}
