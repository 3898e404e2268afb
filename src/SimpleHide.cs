/*
 * Shows a child named "Message" and hides it again after delayBeforeHide seconds. Init puts the
 * object back at its spawn position, detaches the message so it stops moving with this object, and
 * starts the timer. Disabling this object cancels a hide that is still waiting.
 */
using UnityEngine;
using System.Collections;

public class SimpleHide : MonoBehaviour
{
	public float delayBeforeHide = 5f;

    private GameObject _messageGO;
	private Vector3 _spawnPos = Vector3.zero;

	private void Awake()
	{
		_messageGO = transform.Find("Message").gameObject;
		_spawnPos = transform.localPosition;
	}

    public void Init()
    {
        transform.localPosition = _spawnPos;
        _messageGO.SetActive(true);
        _messageGO.transform.parent = null;
        StartCoroutine("HideCoroutine");
    }

	private void OnEnable()
    {
        _messageGO.SetActive(true);
	}

	private IEnumerator HideCoroutine()
	{
		yield return new WaitForSeconds(delayBeforeHide);
		_messageGO.SetActive(false);
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
}
