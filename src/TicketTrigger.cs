using UnityEngine;

/// <summary>
/// Holds the world whose ticket the player used in this run, until the run's end reports it to
/// the server (ScoreSystem.ProcessUseTicket) and clears it. Empty when no ticket was used.
/// </summary>
public class TicketTrigger : MonoBehaviour
{
	public static TicketTrigger instance;

	public string ticketUsed = string.Empty;

	void Awake()
	{
		instance = this;
	}
}
