/*
 * A dropped card capsule is launched with a random upward push and stays uncollectable for 0.8
 * seconds before homing resumes. When the player's collider touches it, it hands the capsule to
 * CardCapsuleManager, posts a localized message, despawns itself and plays a bling effect at its
 * position.
 */
using UnityEngine;
using System.Collections;

public class CardCapsuleGenerator : MonoBehaviour {

  public Sprite commonCardCapsuleSprite;
  public Sprite goldCardCapsuleSprite;

  private SpriteRenderer mySpriteRender;
  private homingScript homing;
  private bool isGold;

  void Awake() {
    mySpriteRender = GetComponent<SpriteRenderer>();
    homing = GetComponent<homingScript>();
  }

  void OnTriggerEnter(Collider other) {
    if(other.gameObject.layer == LayerCacher.playerLayer) {
      CardCapsuleManager.instance.ObtainCardCapsule(isGold);
      UIGamePlay.FeedGamePlayText(StringHelper.Localize("{0} card capsule!", new string[] { StringHelper.Localize(isGold ? "Gold" : "Common") }));
      ObjectsGenerator.Despawn(transform);
      FxAnimation.PutBlingFx(transform.position);
    }
  }

  public void Initialize(bool isGold) {
    this.isGold = isGold;
    StartCoroutine(EtheralDelay());
    mySpriteRender.sprite = isGold ? goldCardCapsuleSprite : commonCardCapsuleSprite;
    rigidbody.velocity = Vector3.zero;
    // Integer Random.Range excludes its upper bound, so x and y each get 50 to 99 units of impulse
    // and the capsule always flies up and to the right.
    rigidbody.AddForce(new Vector3((50 + Random.Range(0, 50)), (50 + Random.Range(0, 50)), 0f), ForceMode.Impulse);
  }

  // to prevent player get items instantly
  IEnumerator EtheralDelay() {
    homing.enabled = false;
    gameObject.layer = LayerMask.NameToLayer("Etheral");
    yield return new WaitForSeconds(0.8f);
    gameObject.layer = LayerMask.NameToLayer("Loots");
    homing.enabled = true;
  }

}
