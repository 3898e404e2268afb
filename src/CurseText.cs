using UnityEngine;

/// <summary>
/// The curse indicator of the game screen: the curse's name and the seconds it has left, cleared
/// when it runs out.
/// </summary>
public class CurseText : MonoBehaviour
{
	public UILabel label;

	private string _curseName = string.Empty;
	private float _endTime;
	private bool _showing;

	private void Awake()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
	}

	public void DisplayCurse(CurseType curseType, float duration)
	{
		_curseName = StringHelper.Localize(curseType.ToString());
		_endTime = Time.time + duration;
		_showing = true;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		Refresh();
	}

	private void Update()
	{
		if (_showing)
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		float left = _endTime - Time.time;
		if (left <= 0f)
		{
			_showing = false;
			label.text = string.Empty;
			return;
		}
		label.text = _curseName + " " + Mathf.CeilToInt(left) + "s";
	}
}
