/*
 * Keeps a city road built ahead of the main character from start, middle and end pieces. Start
 * lays two stretches, and FixedUpdate adds another five-piece stretch each time the character
 * passes rightBounds. DoCreateRoad returns the right edge of the stretch it built. It also keeps
 * the shared queue at landsSize pieces by despawning the oldest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateRoad : MonoBehaviour {
	/// <summary>
	/// Each five-middle stretch adds seven pieces, so the oldest pieces are despawned from the
	/// third stretch on.
	/// </summary>
	public const int landsSize = 20;
	public GameObject start;
	public GameObject end;
	public GameObject body;
	public GameObject mainCharacter;
	public float rightBounds;
	/// <summary>
	/// Right edge of the stretch already built past rightBounds, so there is always one spare
	/// stretch ahead.
	/// </summary>
	private float nextRightBounds;
	public Queue<GameObject> landsList = new Queue<GameObject>();
	public int currentSize;

	void Start () {
		currentSize = 0;
		mainCharacter = MainCharacter.go;
		// The first stretch starts at x 30 with two middle pieces, and the second starts where the
		// first ends.
		rightBounds = DoCreateRoad (2, new Vector3(30, 0, 50), landsList);
		nextRightBounds = DoCreateRoad (5, new Vector3(rightBounds, 0, 50), landsList);
		print ("@@@ The right most position is " + rightBounds);
		print ("@@@ The nextRightBounds position is " + nextRightBounds);
	}
	
	void FixedUpdate () {
		float currentPosition = mainCharacter.transform.position.x;
		
		// At most one stretch is added per physics step.
		if (rightBounds < currentPosition) {
				rightBounds = nextRightBounds;
				float temp = DoCreateRoad(5, new Vector3(nextRightBounds,0,50), landsList);
				print("@@@ Temp is "+ rightBounds);
				nextRightBounds = temp;
				print ("@@@ The position of charactor is " + currentPosition);
				print ("@@@ create new land");
				print ("@@@ The right most position is " + rightBounds);
				print ("@@@ The nextRightBounds position is " + nextRightBounds);
		}
	}
	
	public float DoCreateRoad(int length, Vector3 startPosition, Queue<GameObject> list) {
		Vector3 currentPosition = startPosition;
		// The prefabs are loaded only to measure their child renderer bounds; the spawned copies
		// come from ObjectsGenerator.
		start = AssetBundleManager.LoadPrefab("city", "fl_city_start");
		body	= AssetBundleManager.LoadPrefab("city", "fl_city_mid");
		end		= AssetBundleManager.LoadPrefab("city", "fl_city_end");
		
		list.Enqueue(ObjectsGenerator.GenerateObject(currentPosition, "city", "fl_city_start", Vector3.zero, Vector3.zero, "Lands"));
		
		Transform firstChild = start.transform.Find ("polySurface2_RoadKillOut");
		Transform centerPiece = body.transform.Find ("polySurface1_RoadKillOut");
		Transform lastChild = end.transform.Find ("polySurface2_RoadKillOut");
		
		// Moves past the start piece's right edge plus the distance from the middle piece's left
		// edge to its centre, so the first middle piece abuts the start piece.
		currentPosition.x		+= firstChild.renderer.bounds.max.x + centerPiece.renderer.bounds.center.x - centerPiece.renderer.bounds.min.x;
		float pieceSize = centerPiece.renderer.bounds.max.x - centerPiece.renderer.bounds.min.x;
		
		// E.g. length 5 spawns five middle pieces, each one pieceSize further right.
		for (; length > 0; length--) {
			list.Enqueue(ObjectsGenerator.GenerateObject(currentPosition, "city", "fl_city_mid", Vector3.zero, Vector3.zero, "Lands"));
			currentPosition.x 	+= pieceSize;
		}
		// Steps back to the last middle piece actually placed, since the loop leaves the position
		// one piece ahead.
		currentPosition.x		-= pieceSize;
		
		// The next two lines add the middle piece's right half and the end piece's offset from its
		// pivot, so the end piece's left edge meets the last middle piece.
		currentPosition.x		= centerPiece.renderer.bounds.max.x - body.transform.position.x + currentPosition.x;
		currentPosition.x		= currentPosition.x + end.transform.position.x - lastChild.renderer.bounds.min.x;
		list.Enqueue(ObjectsGenerator.GenerateObject(currentPosition, "city/", "fl_city_end", Vector3.zero, Vector3.zero, "Lands"));
		
		// The end piece's right edge in world x is returned as the new bound.
		float maxDistance = lastChild.renderer.bounds.max.x - end.transform.position.x
							+ currentPosition.x;
		
		// E.g. after the first two stretches the queue holds 11 pieces; the third brings it to 18,
		// and the fourth to 25, which despawns the five oldest.
		if (list.Count > landsSize) {
			while (list.Count > landsSize) {
				ObjectsGenerator.Despawn(list.Dequeue().transform, "Lands");
			}
		}
		return maxDistance;
	}
}
