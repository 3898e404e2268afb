/*
 * Runs a timed loot shower around the main character. Starting ToggleEvent as a coroutine raises
 * eventTrigger and ObjectsGenerator's raining flag for durationSec seconds. While the component is
 * enabled and the trigger is up, FixedUpdate spawns a coin and a random loot each interval, plus
 * up to lifeBottleLimit life bottles. Once the trigger drops, FixedUpdate disables the component
 * and OnDisable resets the counters for the next run.
 */
using UnityEngine;
using System.Collections;

public class MoneyRainEvent : MonoBehaviour
{
    #region DEFAULT CONFIG
    private Vector3 offset = Vector3.right + Vector3.up * 100f;
    private int[] lootIDs = new int[] { };
    private float durationSec = 7f;
    private float rate = 700f;
    private float lifeBottleLimit = 2f;

    private Vector3 fallTrace = new Vector3(-1f, -1f, 0);
    #endregion

    #region STATEFUL 
    private Vector3 spawnCenter;
    private Vector3 randomPoint;

    private bool eventTrigger = false;
    private float timer;
    private float lifeBottleLeft;
    private float lifeBottleTimer;
    #endregion

    void OnEnable()
    {
        // Starting at the full interval makes the first triggered FixedUpdate spawn at once.
        timer = 60 / rate;
        lifeBottleLeft = lifeBottleLimit;
    }

    void FixedUpdate()
    {
        // spawn at rate
        if (eventTrigger)
        {
            // The interval is 60/700 ≈ 0.086 s; timer grows only in non-spawning steps, so with a
            // 0.02 s fixed step it reaches 0.10 after five steps and a pair spawns every sixth
            // step, 0.12 s apart.
            if (timer >= 60 / rate)
            {
                GenerateMoneyRain();
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
            }

            GenerateLifeBottleRain();
        }
        else
        {
            // Enabled without an active trigger, the component switches itself off on its first
            // fixed step.
            this.enabled = false;
        }
    }

    public IEnumerator ToggleEvent()
    {
        eventTrigger = true;
        ObjectsGenerator.instance.isRainingLoot = true;

        yield return new WaitForSeconds(durationSec);

        ObjectsGenerator.instance.isRainingLoot = false;
        eventTrigger = false;
    }

    public void GenerateMoneyRain()
    {
        spawnCenter = MainCharacter.tf.position + offset;
        // The spawn area spans 10 units left to 240 right and 20 below to 40 above a point one
        // unit right of and 100 above the character.
        randomPoint = new Vector3(Random.Range(spawnCenter.x - 10f, spawnCenter.x + 240f), Random.Range(spawnCenter.y - 20f, spawnCenter.y + 40f), 0f);
        GameObject loot = ObjectsGenerator.GenerateRainingLoot(randomPoint, lootIDs, LootGenerator.LootType.Coin, true, false);
        loot.rigidbody.AddForce(fallTrace * 3000);
        GameObject loot2 = ObjectsGenerator.GenerateRainingLoot(randomPoint + Vector3.right * 20, lootIDs, LootGenerator.LootType._RANDOM, true, false);
        loot2.rigidbody.AddForce(fallTrace * 3000);
        // Each loot's "ColliderWithLand" child is kept from colliding with the character's
        // controller; Find returns null if that child is missing, and reading its collider then
        // throws.
        Physics.IgnoreCollision(MainCharacter.tf.GetComponent<CharacterController>().collider, loot.transform.Find("ColliderWithLand").collider);
		Physics.IgnoreCollision(MainCharacter.tf.GetComponent<CharacterController>().collider, loot2.transform.Find("ColliderWithLand").collider);
    }

    void GenerateLifeBottleRain()
    {
        if (lifeBottleLeft > 0 && lifeBottleTimer <= 0)
        {
            spawnCenter = MainCharacter.tf.position + offset;
            randomPoint = new Vector3(Random.Range(MainCharacter.tf.position.x + 100f, MainCharacter.tf.position.x + 200f), Random.Range(spawnCenter.y - 10f, spawnCenter.y + 10f), 0f);
            GameObject loot = ObjectsGenerator.GenerateObject(randomPoint, "collectables", "LifeBottleRain", new Vector3(0, 0, 45), default(Vector3), "Loots");
            lifeBottleLeft--;
            Physics.IgnoreCollision(MainCharacter.tf.GetComponent<CharacterController>().collider, loot.transform.Find("ColliderWithLand").collider);
            // With the defaults this waits 7/2 − 1 = 2.5 s, so the two bottles appear at the start
            // and about 2.5 s later.
            lifeBottleTimer = durationSec / lifeBottleLimit - 1f;
        }

        lifeBottleTimer -= Time.deltaTime;
    }

    void Reset()
    {
        timer = 60 / rate;
        eventTrigger = false;
        lifeBottleLeft = lifeBottleLimit;
        lifeBottleTimer = 0;
    }

    void OnDisable()
    {
        Reset();
    }
}
