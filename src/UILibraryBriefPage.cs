/*
 * Initialize takes a page index and a slot index and ignores both.
 */
using UnityEngine;

public class UILibraryBriefPage : MonoBehaviour {

  public void Initialize(int pageIndex, int slotIndex) {
  }

}
