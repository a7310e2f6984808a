/*
 * Serializable ticket definition: ID, asset and text, flag arrays per rarity and per zone, role
 * and type flags, two required and two excluded tags, and an availability flag.
 */
using UnityEngine;

[System.Serializable]
public class Ticket{
	
	public string	TicketID;
	
	public string	TicketAsset;
	
	public string	TicketString;
	
	public bool[]	Rarity;
	
	public bool[]	Zone;
	
	public bool		Ranged;
	
	public bool		Melee;
	
	public bool		Support;
	
	public bool		Boost;
	
	public bool		Passive;
	
	public bool		Counter;
	
	public string	Tag_Required1;
	
	public string	Tag_Required2;
	
	public string	Tag_Exclude1;
	
	public string	Tag_Exclude2;
	
	public bool		available = false;
	
}
