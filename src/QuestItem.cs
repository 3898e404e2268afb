using UnityEngine;
using System.Collections;

/// <summary>
/// The item a quest asks for and how many of it the player holds. Read from the server's quest
/// (quest_items_*) or from the stored quest: [id, name, textureFileName, amount].
/// </summary>
public class QuestItem
{
	public int id;
	public string name;
	public string textureFileName;
	public int amount;

	private Sprite _sprite;

	public Sprite sprite
	{
		get
		{
			if (_sprite == null)
				_sprite = AssetBundleManager.LoadQuestSprite(textureFileName);
			return _sprite;
		}
	}

	public QuestItem(Hashtable ht)
	{
		id = CSVHelper.GetInt("" + ht["quest_items_id"], 0);
		name = "" + ht["quest_items_name"];
		textureFileName = "" + ht["quest_items_texture"];
		amount = CSVHelper.GetInt("" + ht["owned_quest_items_amount"], 0);
	}

	public QuestItem(string[] data)
	{
		id = CSVHelper.GetInt("" + data[0], 0);
		name = data[1];
		textureFileName = data[2];
		amount = CSVHelper.GetInt("" + data[3], 0);
	}

	public override string ToString()
	{
		return string.Format("[QuestItem: id={0}, name={1}, textureFileName={2}, amount={3}]", id, name, textureFileName, amount);
	}
}
