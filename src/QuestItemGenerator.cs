using UnityEngine;

/// <summary>
/// The quest item lying in a run (the root of prefab collectables/QuestItem): it shows its item
/// and, when the player touches it, counts it into the quest and goes back to the pool.
/// </summary>
public class QuestItemGenerator : MonoBehaviour
{
	private QuestItem item;
	private SpriteRenderer mySpriteRender;

	void Awake()
	{
		mySpriteRender = GetComponent<SpriteRenderer>();
	}

	public void Initialize(QuestItem item)
	{
		this.item = item;
		if (mySpriteRender != null)
			mySpriteRender.sprite = item.sprite;
	}

	void OnTriggerEnter(Collider other)
	{
		if (item == null || other.gameObject.layer != LayerCacher.playerLayer)
			return;
		QuestManager.CollectQuestItem(item);
		item = null;
		FxAnimation.PutBlingFx(transform.position);
		ObjectsGenerator.Despawn(transform, "Loots");
	}
}
