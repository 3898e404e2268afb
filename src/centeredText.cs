/*
 * Drives an on-screen banner, made of two text meshes and a three-star panel, through the
 * GameObject's legacy Animation. Start stores the singleton and finds the child parts by path, so
 * the other methods rely on Start having run and on those children existing.
 */
using UnityEngine;

public class CenteredText : MonoBehaviour
{
	public static CenteredText instance;
	tk2dTextMesh text1;
	tk2dTextMesh text2;
	UILabel starText;

	UISprite star1, star2, star3;

	void Start()
	{
		instance = this;
		text1 = transform.Find("Part_1").GetComponent<tk2dTextMesh>();
		text2 = transform.Find("Part_2").GetComponent<tk2dTextMesh>();

		starText = transform.Find("Stars/BG/Board/Text").GetComponent<UILabel>();
		star1 = transform.Find("Stars/Star_1").GetComponent<UISprite>();
		star2 = transform.Find("Stars/Star_2").GetComponent<UISprite>();
		star3 = transform.Find("Stars/Star_3").GetComponent<UISprite>();
	}

	public void DoCenterTextAnim()
	{
		animation.Play();
	}

	public void DoCenterTextAnim(string part1, string part2, string anim = "CenteredText", int gradient = 1)
	{
		text1.text = StringHelper.Localize(part1);
		text2.text = StringHelper.Localize(part2);

		// Gradient 1 runs white to orange, 2 runs red to pink, and any other value runs dark red
		// to light blue. The same colors go to both text parts.
		if (gradient == 1) {
			SetGradientColor(Color.white, new Color(1, 0.7f, 0));
		} else if (gradient == 2) {
			SetGradientColor(Color.red, new Color(1, 0.7f, 0.7f));
		} else {
			SetGradientColor(new Color(0.5f, 0.1f, 0.1f), new Color(0.5f, 0.7f, 1f));
		}
		animation.Play(anim);
	}

	public void DoStarAnim(string txt)
	{
		animation.Play("endStar");
		starText.text = txt;
	}

	public void SetStars(int n)
	{
		// 1 to 3 shows that many stars. Any other value, including 0, hides all three.
		switch(n)
		{
		case 1:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			break;
		case 2:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(false);
			break;
		case 3:
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);
			break;
		default:
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			break;
		}
	}

	void SetGradientColor(Color c1, Color c2)
	{
		text2.color = c1;
		text2.color2 = c2;
		
		text1.color = c1;
		text1.color2 = c2;
	}
}
