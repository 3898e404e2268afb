/*
 * Fills one mission description card with an icon prefab loaded by name under iconHolderGO, plus
 * type, difficulty and hint labels. The icon is rebuilt only when its name changes, and
 * UpdateProcess reuses the difficulty label for progress text.
 */
using UnityEngine;

public class UIMissionDescCard : MonoBehaviour
{
	private const string UNKNOW_ICON = "UnknowMissionIcon";

	public GameObject iconHolderGO;
	public tk2dTextMesh missionTypeLable;
	public UILabel difficultyLable, hintLable;
	
	private GameObject currentIconGO;
	private string currentIconName;

	/// <summary>
	/// If the named icon can't be loaded, the unknown-icon prefab is used. currentIconName still
	/// records targetName, so the same missing name won't trigger another load.
	/// </summary>
	public void RenewData( string missionType, string targetName, int difficulty, string hint = "")
	{
		if( targetName != currentIconName && iconHolderGO != null)
		{
			TransformHelper.DestroyChildren( iconHolderGO.transform );
			
			GameObject iconPrefab = AssetBundleManager.LoadMissionIcon( targetName );
			if( iconPrefab == null )
			{
				Debug.Log("UIMissionDescCard::RenewData >> Can't find mission icon: " + targetName);
				iconPrefab = AssetBundleManager.LoadMissionIcon( UNKNOW_ICON );
			}
			
			if( iconPrefab != null )
				currentIconGO = NGUITools.AddChild( iconHolderGO, iconPrefab );
			
			currentIconName = targetName;
		}
		
		if( missionTypeLable != null )
			missionTypeLable.text = missionType;
		
		if( difficultyLable != null )
			difficultyLable.text = difficulty.ToString();

		if(hintLable != null)
			hintLable.text = StringHelper.Localize("Hint:") + hint;
	}	
	
	/// <summary>
	/// A null targetSprite leaves the icon untouched. Otherwise the prefab's "Sprite" child gets
	/// targetSprite on every call, even when the prefab is reused.
	/// </summary>
	public void RenewData( string missionType, string iconName, Sprite targetSprite, int difficulty, string hint = "")
	{
		if( targetSprite != null && iconHolderGO != null)
		{
			if (currentIconName != iconName)
			{
				TransformHelper.DestroyChildren(iconHolderGO.transform);
				
				GameObject iconPrefab = AssetBundleManager.LoadMissionIcon( iconName );
				if( iconPrefab == null )
				{
					Debug.Log("UIMissionDescCard::RenewData >> Can't find mission icon: " + iconName);
					iconPrefab = AssetBundleManager.LoadMissionIcon( UNKNOW_ICON );
				}
				
				if( iconPrefab != null )
				{
					currentIconGO = NGUITools.AddChild( iconHolderGO, iconPrefab );
				}
				
				currentIconName = iconName;
			}
			if(currentIconGO != null)	
			{
				currentIconGO.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = targetSprite;
			}
		}
		
		if( missionTypeLable != null )
			missionTypeLable.text = missionType;
		
		if( difficultyLable != null )
			difficultyLable.text = difficulty.ToString();

		if(hintLable != null)
			hintLable.text = StringHelper.Localize("Hint:") + hint;
	}

	public void UpdateProcess(string completedPercent)
	{

		if( difficultyLable )
			difficultyLable.text = completedPercent;

	}

	public void Toggle(bool isActiaved)
	{
		if(gameObject.activeSelf != isActiaved)
			gameObject.SetActive(isActiaved);
	}
}
