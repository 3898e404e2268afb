/*
 * Sets the assigned UILabel's text to the given string.
 */
using UnityEngine;

public class ChangeText : MonoBehaviour {
	public UILabel uil;
	public void ChangeTxt(string txt)
	{
		uil.text = txt;
	}
}
