/*
 * Runs one countdown for an obtained card capsule. ObtainCardCapsule shows the widget and sets an
 * absolute finish time 60 seconds ahead for common or 180 for gold. FixedUpdate shows the time
 * left and, once it reaches zero, hides itself and grants a random card. Pause shifts the finish
 * time by the paused span, and Reset clears it.
 */
using UnityEngine;

public class CardCapsuleManager : MonoBehaviour {

  public static CardCapsuleManager instance;
  public Texture commonCardCapsuleTexture;
  public Texture goldCardCapsuleTexure;
  private const float OPEN_TIME_GOLD = 180f;
  private const float OPEN_TIME_COMMON = 60f;

  private UITexture cardCapsuleTexture;
  private UILabel cardCapsuleTimeLabel;
  private float timeOpen;
  private bool isGold;
  private float timePaused;


  void Awake() {
    instance = this;
    cardCapsuleTexture = transform.Find("Icon").GetComponent<UITexture>();
    cardCapsuleTimeLabel = transform.Find("Time").GetComponent<UILabel>();
    transform.localPosition = new Vector3(-400, -74, 0);
    Toggle(false);
  }

  void FixedUpdate() {
    float timeRemaining = timeOpen - Time.time;
    if(timeRemaining <= 0) {
      Toggle(false);
      CardGameItem item = CardGameItem.CreateRandom(isGold);
      CardLibrary.Equip(item);
      CardLibrary.UpdateCardsTotal();
      MainCharacter.ss.lootedCards.Add(item);
      UIGamePlay.FeedGamePlayText(StringHelper.Localize("{0} obtained!", new string[] { item.name }));
    }
    else {
      cardCapsuleTimeLabel.text = StringHelper.SecondsToMinutesStr(timeRemaining);
    }

  }

  private static void Toggle(bool isEnabled = true) {
    instance.gameObject.SetActive(isEnabled);
    instance.enabled = isEnabled;
  }

  public void ObtainCardCapsule(bool isGold = false) {
    Toggle();
    this.isGold = isGold;
    // A new capsule overwrites the finish time and kind, so a capsule still counting down is
    // replaced rather than queued.
    timeOpen = Time.time + (isGold ? OPEN_TIME_GOLD : OPEN_TIME_COMMON);
    cardCapsuleTexture.mainTexture = isGold ? goldCardCapsuleTexure : commonCardCapsuleTexture;
  }

  public void Pause(bool isPaused = true) {
    if(isPaused) {
      // Record the timePaused
      timePaused = Time.time;
      enabled = false;
    }
    else {
      // A timeOpen of 0 marks no capsule after Reset, so unpausing then stays disabled; e.g.
      // paused at 100 and resumed at 130 moves a finish of 160 to 190.
      if(timeOpen != 0) {
        timeOpen += Time.time - timePaused;
        timePaused = 0;
        enabled = true;
      }
    }
  }

  public static void Reset() {
    Toggle(false);
    instance.timeOpen = 0;
  }

}
