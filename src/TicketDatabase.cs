using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// World tickets: how many of each the player owns (PlayerPrefs "Ticket" + world) and their shop
/// prices. There is a ticket for each of the first worlds of LandsGenerator.worlds, one for each
/// price; a ticket's index is its world's place in that list, which gives its price here, its
/// distance in the shop ((index + 1) * 1000m) and its id for the server. A ticket priced in coins
/// has 0 gems, and the other way round.
/// </summary>
public static class TicketDatabase
{
	private const string KEY_TICKET = "Ticket";

	public static readonly int[] TICKETS_COINS = { 500, 1000, 2000, 0, 0 };
	public static readonly int[] TICKETS_GEMS = { 0, 0, 0, 20, 30 };

	private static Dictionary<string, int> _numTickets;
	/// <summary>
	/// Worlds whose ticket was obtained this session; the items screen marks them "New".
	/// </summary>
	private static readonly List<string> newTickets = new List<string>();

	/// <summary>
	/// Tickets owned, by world, in shop order (every world is there, with 0 when none is owned).
	/// </summary>
	public static Dictionary<string, int> numTickets
	{
		get
		{
			if (_numTickets == null)
			{
				_numTickets = new Dictionary<string, int>();
				for (int i = 0; i < TICKETS_COINS.Length && i < LandsGenerator.worlds.Count; i++)
				{
					string world = LandsGenerator.worlds[i];
					_numTickets.Add(world, PlayerPrefs.GetInt(KEY_TICKET + world, 0));
				}
			}
			return _numTickets;
		}
	}

	public static void AddTicket(string world)
	{
		if (!numTickets.ContainsKey(world))
		{
			Debug.LogWarning("TicketDatabase:AddTicket - No ticket for world " + world + ".");
			return;
		}
		Set(world, numTickets[world] + 1);
		if (!newTickets.Contains(world)) newTickets.Add(world);
	}

	/// <summary>
	/// Takes one ticket of the world (used or sold); false when the player has none.
	/// </summary>
	public static bool UseTicket(string world)
	{
		int num;
		if (!numTickets.TryGetValue(world, out num) || num <= 0)
		{
			Debug.LogWarning("TicketDatabase:UseTicket - No " + world + " ticket owned.");
			return false;
		}
		Set(world, num - 1);
		if (num - 1 <= 0) newTickets.Remove(world);
		return true;
	}

	/// <summary>
	/// The number the server holds for a world.
	/// </summary>
	public static void UpdateTickets(string world, int quantity)
	{
		if (!numTickets.ContainsKey(world))
		{
			Debug.LogWarning("TicketDatabase:UpdateTickets - No ticket for world " + world + ".");
			return;
		}
		Set(world, Mathf.Max(0, quantity));
	}

	public static bool IsNewTicket(string world)
	{
		return newTickets.Contains(world) && numTickets.ContainsKey(world) && numTickets[world] > 0;
	}

	/// <summary>
	/// The ticket's price in gems (0 for a ticket sold for coins, or no such ticket).
	/// </summary>
	public static int GetTicketGems(string world)
	{
		int index = LandsGenerator.GetWorldID(world);
		return index >= 0 && index < TICKETS_GEMS.Length ? TICKETS_GEMS[index] : 0;
	}

	public static void StaticReset()
	{
		_numTickets = null;
	}

	static void Set(string world, int num)
	{
		numTickets[world] = num;
		PlayerPrefs.SetInt(KEY_TICKET + world, num);
	}
}
