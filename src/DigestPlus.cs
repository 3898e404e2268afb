/*
 * Passive skill declaring nothing beyond what its EmptyPassive base gives.
 */
using UnityEngine;

public class DigestPlus : EmptyPassive {
}
