/*
 * Removes a meteor when a trigger collider touches it. Hits from the player's bullets, lasers or
 * shields count as a kill for missions before the meteor is despawned, while touching a block only
 * despawns it.
 */
using UnityEngine;

public class MeteorEvent : MonoBehaviour
{
    public string pool;

    void OnTriggerEnter(Collider other)
    {      
        if (other.gameObject.CompareTag("MyBullet") ||
            other.gameObject.CompareTag("Laser") ||
            other.gameObject.layer == LayerCacher.myBulletsLayer ||
            other.gameObject.layer == LayerCacher.shieldsLayer)
        {
            // kill target mission trigger here        
            MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, transform.name);

            ObjectsGenerator.Despawn(transform, pool, false);
        }
        else if (other.gameObject.layer == LayerCacher.blocksLayer)
        {
            // Blocks remove the meteor without counting a kill.
            ObjectsGenerator.Despawn(transform, pool, false);
        }        
    }
}
