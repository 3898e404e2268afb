using UnityEngine;

/// <summary>
/// The character's hp bar on the game screen; BoyController sets its size in pixels.
/// </summary>
public class UIhp : MonoBehaviour
{
	public static UIhp instance;

	public UISprite barSprite;

	private void Awake()
	{
		instance = this;
		if (barSprite == null)
		{
			barSprite = GetComponent<UISprite>();
		}
	}

	public void SetHpBar(int width, int height)
	{
		barSprite.SetDimensions(Mathf.Max(0, width), height);
	}
}
