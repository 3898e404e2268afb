using UnityEngine;

public class InGameText : MonoBehaviour
{
	
	public Transform target;

	private UILabel nameLabel;
	private UILabel scoreLabel;
	
	private void Awake()
	{
		// Defaults to following itself until UpdateTarget sets another target.
		target = transform;

		nameLabel = transform.Find("Score/NameLabel").GetComponent<UILabel>();
		scoreLabel = transform.Find("Score/ScoreLabel").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	private void Update()
	{
		
		// Equals(null) also catches a destroyed Unity object. The label removes itself when its
		// target is gone or inactive.
		if ((target == null) || target.Equals(null) || !target.gameObject.activeSelf)
		{
			Destroy(gameObject);
		}
		else
		{
			//Convert relative world space position to view port space.
			Vector3 viewPortPosition = Camera.main.WorldToViewportPoint (target.position);
			//Convert the view port space to the text camera space.
			Vector3 textLocPos = UICurse.instance.transform.FindChild("Camera").camera.ViewportToWorldPoint(viewPortPosition);
			
			// z is set to zero so the label stays on the interface plane.
			transform.position = new Vector3(textLocPos.x, textLocPos.y, 0.0f);
		}
	}
	
	public void UpdateTextOne (string s) {
		scoreLabel.text = s;
	}
	
	public void UpdateTextTwo (string s) {
		nameLabel.text = s;
	}

	public void UpdateTarget (Transform tar) {
		target = tar;
	}

	/// <summary>
	/// s2 defaults to null, so the name label is cleared when it is not given.
	/// </summary>
	public void UpdateInfo (Transform tar, string s1, string s2 = null) {
		UpdateTarget (tar);
		UpdateTextOne (s1);
		UpdateTextTwo (s2);
	}
}
