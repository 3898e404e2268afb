/*
 * Three speakers, numbered zero to two in declaration order.
 */
using UnityEngine;

public enum SpeechSpeaker {

	Dad,
	Girl,
	King
}
