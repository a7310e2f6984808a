/*
 * Holds the Ticket array in a component that persists across scene loads.
 */
using UnityEngine;

public class TicketScript : MonoBehaviour {

	public Ticket[] Tickets;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
