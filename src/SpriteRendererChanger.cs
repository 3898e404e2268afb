/*
 * Editor context-menu tools for a character rig built from SpriteRenderers. CopySprites copies
 * each child's local transform and sprite onto the renderer with the same name under target.
 * RendererToToolkitSprite replaces the SpriteRenderers of listed parts with tk2dSprites from
 * collection, picking sprite names through GetSomethingSprite.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpriteRendererChanger: MonoBehaviour
{
	public tk2dSpriteCollectionData collection;

	public Transform target;

	/// <summary>
	/// Exact, case-sensitive transform names that RendererToToolkitSprite converts.
	/// </summary>
	public List<string> partsToChange= new List<string>(){
		"body",
		"EyeL",
		"EyeR",
		"FlapperSideL",
		"FlapperSideR",
		"PeakFrontDown",
		"PeakFrontUp",
		"FootLSide",
		"FootRSide",
		"Pupil",
	};
	
	[ContextMenu("CopySprites")]
	public void CopySprites() {
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();

		foreach(SpriteRenderer sr in srs){
			
			// Searches all of target's renderers again for every source renderer; names must match
			// exactly, the first match wins, and no match skips the renderer.
			var other=FindSimilarity(sr.name);
			
			if (other!=null){
				var t=sr.transform;
				var ot=other.transform;
				
				ot.localPosition= t.localPosition;
				ot.localScale=t.localScale;
				ot.localRotation=t.localRotation;
				
				other.sprite=sr.sprite;
			}
		}
	}
	
	public SpriteRenderer FindSimilarity(string n){
		SpriteRenderer[] srs=target.GetComponentsInChildren<SpriteRenderer>();
		
		foreach(SpriteRenderer sr in srs){
			if (sr.name==n)
				return sr;
		}
		return null;
	}
	
	[ContextMenu("SpriteRendererToToolKit")]
	public void RendererToToolkitSprite(){
		var trss=GetComponentsInChildren<Transform>();
		foreach(Transform trs in trss){
			if (CompareToPartsToChange(trs.name)){
				var oldSr=trs.GetComponent<SpriteRenderer>();
				if (oldSr!=null){
						// Layer and order are read before the renderer is destroyed so the new
						// sprite can keep them.
						var srln=oldSr.sortingLayerName;
					var sro=oldSr.sortingOrder;
					Debug.Log("Layer Name "+srln+" Order "+sro);
					// DestroyImmediate removes the renderer at once, rather than at frame end,
					// before the new component is added.
					DestroyImmediate(oldSr);
					
					
					var sprite=trs.gameObject.AddComponent<tk2dSprite>();
					sprite.SetSprite(collection,GetSomethingSprite(trs.name));
					sprite.renderer.sortingLayerName=srln;
					sprite.renderer.sortingOrder=sro;
					sprite.scale=new Vector3(12.5f,12.5f,1);
				}
			}
		}
	}

	public string GetSomethingSprite (string part) {
		switch (part) {
		case "EyeL":
		case "EyeR":
			return "_0001_eyeBall";
		case "body":
			return "_0002_body";
		case "Pupil":
			return "_0005_pupil";
		case "FlapperSideL":
		case "FlapperSideR":
			return "_0012_sideWing";
		case "PeakFrontDown":
			return "_0006_beakBot";
		case "PeakFrontUp":
			return "_0007_beakTop";
		case "FootLSide":
		case "FootRSide":
			return "_0010_SideTalon";
		}
		// Any other name falls back to the eye sprite.
		return "_0001_eyeBall";
	}
	
	public bool CompareToPartsToChange(string n){
		foreach(var ptc in partsToChange){
			if (n==ptc)
				return true;
		}
		return false;
	}
}
