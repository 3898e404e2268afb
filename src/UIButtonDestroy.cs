/*
 * Destroys target on click, but only once delaySeconds have passed since Start; a delay of zero
 * makes the button active at once.
 */
using UnityEngine;
using System.Collections;

public class UIButtonDestroy : MonoBehaviour
{
    public GameObject target;
    public float delaySeconds = 0;
	
	private bool isActive;

	private void Start()
	{
		if (delaySeconds != 0) {
			StartCoroutine(ActivateCoroutine(delaySeconds));
		} else {
			isActive = true;
		}
	}
	
	private void OnClick() {
		if (target != null && isActive) {
			NGUITools.Destroy(target);
		}
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time, so a timeScale of 0 keeps the button inactive.
	/// </summary>
	private IEnumerator ActivateCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		isActive = true;
	}
}
