/*
 * Resolves Unity layer indices by name and builds bitmasks from them on first read, caching each
 * in a static field that uses -1 for "not computed yet". Mask properties read the index
 * properties, so the first mask read also resolves its layers. SetLayerRecursively applies one
 * layer to a GameObject and its descendants.
 */
using UnityEngine;

public static class LayerCacher
{
	static int _autoGround = -1;
	public static int autoGround
	{
		get
		{
			if (_autoGround == -1)
			{
				// Example: layers 8, 9, 10 and 11 give 0x100 | 0x200 | 0x400 | 0x800 = 3840. A
				// missing layer name yields -1, and because C# masks shift counts, 1 << -1 sets
				// bit 31.
				_autoGround = 1 << blocksLayer | 1 << propsLayer | 1 << enemyLayer | 1 << enemyEtheralLayer;
			}

			return _autoGround;
		}
	}

	static int _floorLayers = -1;
	public static int floorLayers
	{
		get
		{
			if (_floorLayers == -1)
			{
				_floorLayers = 1 << blocksLayer | 1 << propsLayer;
			}

			return _floorLayers;
		}
	}

	static int _enemyLayers = -1;
	public static int enemyLayers
	{
		get
		{
			if (_enemyLayers == -1)
			{
				_enemyLayers = 1 << enemyLayer | 1 << enemyEtheralLayer;
			}

			return _enemyLayers;
		}
	}

	static int _lootsMask = -1;
	public static int lootsMask
	{
		get
		{
			// A single-bit mask, e.g. Loots on layer 12 gives 4096.
			if (_lootsMask == -1)
				_lootsMask = 1 << lootsLayer;

			return _lootsMask;
		}
	}

	static int _playerLayer = -1;
	public static int playerLayer
	{
		get
		{
			if (_playerLayer == -1)
			{
				// NameToLayer returns -1 for an undefined name, which is also the cache marker, so
				// a missing layer is looked up again on every read.
				_playerLayer = LayerMask.NameToLayer("Player");
			}

			return _playerLayer;
		}
	}

	static int _blocksLayer = -1;
	public static int blocksLayer
	{
		get
		{
			if (_blocksLayer == -1)
			{
				_blocksLayer = LayerMask.NameToLayer("Blocks");
			}

			return _blocksLayer;
		}
	}

	static int _propsLayer = -1;
	public static int propsLayer
	{
		get
		{
			if (_propsLayer == -1)
			{
				_propsLayer = LayerMask.NameToLayer("Props");
			}

			return _propsLayer;
		}
	}

	static int _enemyLayer = -1;
	public static int enemyLayer
	{
		get
		{
			if (_enemyLayer == -1)
			{
				_enemyLayer = LayerMask.NameToLayer("Enemy");
			}

			return _enemyLayer;
		}
	}

	static int _enemyEtheralLayer = -1;
	public static int enemyEtheralLayer
	{
		get
		{
			if (_enemyEtheralLayer == -1)
			{
				_enemyEtheralLayer = LayerMask.NameToLayer("EnemyEtheral");
			}

			return _enemyEtheralLayer;
		}
	}

	static int _etheralLayer = -1;
	public static int etheralLayer
	{
		get
		{
			if (_etheralLayer == -1)
			{
				_etheralLayer = LayerMask.NameToLayer("Etheral");
			}

			return _etheralLayer;
		}
	}

	static int _lootsLayer = -1;
	public static int lootsLayer
	{
		get
		{
			if (_lootsLayer == -1)
			{
				_lootsLayer = LayerMask.NameToLayer("Loots");
			}

			return _lootsLayer;
		}
	}

	static int _powerUpLayer = -1;
	public static int powerUpLayer
	{
		get
		{
			if (_powerUpLayer == -1)
			{
				_powerUpLayer = LayerMask.NameToLayer("PowerUp");
			}

			return _powerUpLayer;
		}
	}

	static int _shieldsLayer = -1;
	public static int shieldsLayer
	{
		get
		{
			if (_shieldsLayer == -1)
			{
				_shieldsLayer = LayerMask.NameToLayer("Shields");
			}

			return _shieldsLayer;
		}
	}

	static int _bulletsLayer = -1;
	public static int bulletsLayer
	{
		get
		{
			if (_bulletsLayer == -1)
			{
				_bulletsLayer = LayerMask.NameToLayer("Bullets");
			}

			return _bulletsLayer;
		}
	}

	static int _myBulletsLayer = -1;
	public static int myBulletsLayer
	{
		get
		{
			if (_myBulletsLayer == -1)
			{
				_myBulletsLayer = LayerMask.NameToLayer("MyBullets");
			}

			return _myBulletsLayer;
		}
	}

	static int _defaultLayer = -1;
	public static int defaultLayer
	{
		get
		{
			if (_defaultLayer == -1)
			{
				_defaultLayer = LayerMask.NameToLayer("Default");
			}

			return _defaultLayer;
		}
	}

	static int _uiLayer = -1;
	public static int uiLayer
	{
		get
		{
			if (_uiLayer == -1)
			{
				// The name includes a space and must match the project's layer name exactly.
				_uiLayer = LayerMask.NameToLayer("2D UI");
			}

			return _uiLayer;
		}
	}

	static int _boyJumpLayer = -1;
	public static int boyJumpLayer
	{
		get
		{
			if (_boyJumpLayer == -1)
			{
				// Unlike the other masks, this one calls NameToLayer directly, including "Floor",
				// which has no cached index property here.
				_boyJumpLayer = 1 << LayerMask.NameToLayer("Blocks") | 1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("Default");
			}

			return _boyJumpLayer;
		}
	}


	/// <summary>
	/// Depth-first: a null obj returns with no change, null children are skipped, and every
	/// descendant at any depth gets newLayer.
	/// </summary>
	public static void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj)
		{
			return;
		}

		obj.layer = newLayer;

		foreach (Transform child in obj.transform)
		{
			if (null == child)
			{
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
}
