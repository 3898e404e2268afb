/*
 * Builds and animates the three-slot deck bar. Start adds three children named EquipmentSlot0 to
 * EquipmentSlot2 from the prefab, lays them out with the grid and caches their transforms; each
 * slot puts itself into slots from its own Start. The animation methods act only when the holder,
 * all three transforms and the Animation component exist, and RandomDeck fills each slot through
 * CardDeck.
 */
using UnityEngine;
using System;

public class UIDeck : MonoBehaviour {

  public static UIDeck instance;

  public GameObject equipmentSlotPrefab;
  public GameObject equipmentsHolderGO;// For Animation
  public GameObject backgroundMaskGO;

  private UIDeckSlot[] _slots;
  public UIDeckSlot[] slots { get { return _slots; } }

  private Animation equipmentHolderAnimation;
  private Transform slotOneTF;
  private Transform slotTwoTF;
  private Transform slotThreeTF;
  private Vector3 slotOneOriPos;
  private Vector3 slotOneAnimatPos;
  private Vector3 slotTwoOriPos;
  private Vector3 slotTwoAnimatPos;
  private Vector3 slotThreeOriPos;
  private Vector3 slotThreeAnimatPos;
  private Vector3 oriScale;
  private Vector3 animateScale;
  private bool isFxAnimate = false;
  private float cardSlotShakeMagnitude = 5f;
  private float cardSlotShakeTime = 2f;

  public bool hasCardInSlotOne {
    get {
      if(slotOneTF == null) {
        slotOneTF = equipmentsHolderGO.transform.Find("EquipmentSlot0");
      }
      // Finds slot one on first use if Start has not cached it yet; true only when that slot has a
      // UICardSlot observing an item.
      return slotOneTF != null && slotOneTF.GetComponent<UICardSlot>() != null && slotOneTF.GetComponent<UICardSlot>().observedItem != null;
    }
  }

  public bool hasSlotOneCardUpgraded {
    get {
      // Unlike hasCardInSlotOne, this does no lookup or null checks, so Start must have run and
      // slot one must hold an item.
      UICardSlot cardSlot = slotOneTF.GetComponent<UICardSlot>();
      return cardSlot.observedItem.level > 0;
    }
  }

  void Awake() {
    instance = this;
    // One entry per deck slot, filled later by each UIDeckSlot from its Start using its slotIndex.
    _slots = new UIDeckSlot[3];
    if(equipmentsHolderGO != null) {
      equipmentHolderAnimation = equipmentsHolderGO.GetComponent<Animation>();
    }
    else {
      Debug.LogError(GetType() + "==> Object equipmentsHolderGO is null.");
    }
  }

  public void Start() {
    for(int i = 0; i < 3; i++) {
      GameObject go = NGUITools.AddChild(equipmentsHolderGO, equipmentSlotPrefab);
      go.name = "EquipmentSlot" + i;
      UIDeckSlot cardSlot = go.GetComponent<UIDeckSlot>();
      // slotIndex ties this slot both to its CardDeck position and to its entry in slots.
      cardSlot.slotIndex = i;
    }
    equipmentsHolderGO.GetComponent<UIGrid>().Reposition();
    slotOneTF = equipmentsHolderGO.transform.Find("EquipmentSlot0");
    slotTwoTF = equipmentsHolderGO.transform.Find("EquipmentSlot1");
    slotThreeTF = equipmentsHolderGO.transform.Find("EquipmentSlot2");
    animateScale = Vector3.one * 1.5f;
    oriScale = slotOneTF.lossyScale;
  }

  public static void ToggleBackgroundMask(bool isEnabled = true) {
    instance.backgroundMaskGO.SetActive(isEnabled);
  }

  public void PlayAnimation() {
    if(equipmentsHolderGO != null && slotOneTF != null && slotTwoTF != null && slotThreeTF != null && equipmentHolderAnimation != null) {
      equipmentHolderAnimation.PlayQueued("CardSlotPopUp", QueueMode.PlayNow);
    }
  }

  public void StopAnimation() {
    if(equipmentsHolderGO != null && slotOneTF != null && slotTwoTF != null && slotThreeTF != null && equipmentHolderAnimation != null && equipmentHolderAnimation.isPlaying) {
      equipmentHolderAnimation.Stop();
      equipmentHolderAnimation.Play("CardSlotReset");
    }
  }

  public void ShakeCardSlot(GameObject go) {
    iTween.ScaleFrom(go, Vector3.one * 1.5f, 1.5f);
  }

  public void RandomDeck() {
    for(int index = 0; index < 3; index++) {
      // Integer Random.Range(0, 10) yields 0 to 9, which is passed to CreateRandom for each of the
      // three slots.
      CardDeck.Replace(index, CardGameItem.CreateRandom((UnityEngine.Random.Range(0, 10))));
    }
  }

}
