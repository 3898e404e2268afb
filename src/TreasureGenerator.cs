using System.Collections;
using UnityEngine;

/// <summary>
/// A treasure dropped in a run (ObjectsGenerator.GenerateTreasure). It pops out, cannot be picked
/// up for a moment, then homes in on the character; touching it keeps it for the end of the run
/// (TreasureDatabase.obtainedTreasuresThisGame).
/// </summary>
public class TreasureGenerator : MonoBehaviour
{
	/// <summary>
	/// One sprite per TreasureType, in the enum's order.
	/// </summary>
	public Sprite[] treasureSprites = new Sprite[0];

	private SpriteRenderer _spriteRenderer;
	private homingScript _homing;
	private TreasureType _type;

	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_homing = GetComponent<homingScript>();
	}

	public void Initialize(TreasureType type)
	{
		_type = type;
		int index = (int)type;
		if (_spriteRenderer != null && index < treasureSprites.Length)
		{
			_spriteRenderer.sprite = treasureSprites[index];
		}
		StartCoroutine(EtheralDelay());
		if (rigidbody != null)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.AddForce(new Vector3(50 + Random.Range(0, 50), 50 + Random.Range(0, 50), 0f), ForceMode.Impulse);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != LayerCacher.playerLayer)
		{
			return;
		}
		TreasureDatabase.obtainedTreasuresThisGame.Add(_type);
		UIGamePlay.FeedGamePlayText(StringHelper.Localize("{0} found!", new string[] { TreasureDatabase.GetTreasureName(_type) }));
		FxAnimation.PutBlingFx(transform.position);
		ObjectsGenerator.Despawn(transform, "Loots");
	}

	/// <summary>
	/// 0.8 s on the "Etheral" layer with homing off, so the treasure is not taken the moment it
	/// drops.
	/// </summary>
	private IEnumerator EtheralDelay()
	{
		if (_homing != null)
		{
			_homing.enabled = false;
		}
		gameObject.layer = LayerMask.NameToLayer("Etheral");
		yield return new WaitForSeconds(0.8f);
		gameObject.layer = LayerMask.NameToLayer("Loots");
		if (_homing != null)
		{
			_homing.enabled = true;
		}
	}
}
