using UnityEngine;

public class PetBridge : MonoBehaviour
{
	public Transform myTrans;
	private tk2dTiledSprite _mySprite;
	public GameObject myGameObject;
	public Vector3 startPos = Vector3.zero;
	public Vector3 endingPos = Vector3.zero;
	private Transform _playerTrans;
	private float _xPos;
	public bool isPersistant;

	public bool CheckCurrentCoordinates(Vector3 beginPos, Vector3 endPos){
		//If the beginning and end positions are both still the same, then
		//the bridge has not changed and does not need to be rebuilt.
		if (startPos == beginPos && endingPos == endPos){
			return true;
		}
		return false;		
	}
	
	public void ShowBridge(bool b){
		if (!b){
			//Reset all the endpoints so that it does not seem visible when changing lanes and will be rebuilt later
			startPos = Vector3.zero;
			endingPos = Vector3.zero;
		}
		myGameObject.SetActive(b);
	}
	
	public void BuildBridge(Vector3 beginPos, Vector3 endPos){
		// The sprite width is 5 times the world distance, so 20 units gives a width of 100.
		float distance = Vector3.Distance(beginPos, endPos) * 5f;
		Vector3 foreAndAftPos = (endPos - beginPos).normalized;
		// The z rotation points the bridge from the begin position toward the end position.
		float angle = Mathf.Atan2(foreAndAftPos.y, foreAndAftPos.x)*Mathf.Rad2Deg;
		myTrans.position = new Vector3(beginPos.x, beginPos.y, 0f);
		myTrans.eulerAngles = new Vector3(0f, 0f, angle);
		_mySprite.dimensions = new Vector2(distance, _mySprite.dimensions.y);
		startPos = beginPos;
		endingPos = endPos;
		ShowBridge(true);
	}

	void Awake(){
		myTrans = transform;
		Vector3 pos = myTrans.position;
		myTrans.position = new Vector3(pos.x, pos.y, 0f);
		_mySprite = GetComponent<tk2dTiledSprite>();
		myGameObject = gameObject;
		// The bridge starts hidden with zeroed endpoints, so the first BuildBridge always rebuilds
		// it.
		ShowBridge(false);
	}
}
