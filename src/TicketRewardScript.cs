/*
 * Animates a recaptured zone's ticket into the center crystal and then awards it. The zone index
 * is stored, and the ticket pops in, moves and pops out. The pop-out callback then awards the
 * ticket and saves player info through the Meta world script.
 */
using UnityEngine;
using Blaze;

public class TicketRewardScript : MonoBehaviour {
	
	public GameObject CenterCrystal;

	public GameObject[] TerritoryTicket;

	public float MoveTicketToCenterCrystalDuration;

	GameObject MetaGO;
	MetaWorldScript sMeta;

	private int	zoneID_temp;


	void Awake()
	{
		Init ();
	}


	public void Init()
	{
		for(int i = 0; i < TerritoryTicket.Length; i++)
		{
			TerritoryTicket[i].SetActive(false);
			
		}
	}
	
	public void MoveTicketToCenterCrystal(int index)
	{
		// Only one zone index is kept. If a second call comes before the first pop-out finishes,
		// both callbacks award the later zone.
		zoneID_temp = index;
		TerritoryTicket[index].SetActive(true);

		TerritoryTicket[index].GetComponent<Animatable>().PopIn ().Delay(1);
		TerritoryTicket[index].GetComponent<Animatable>().Move ( CenterCrystal.transform.position ).Delay(2);
		TerritoryTicket[index].GetComponent<Animatable>().PopOut(OnFinishMovingTicket).Delay(3);

	}
	
	void OnFinishMovingTicket(){

		if(sMeta==null){

			MetaGO = GameObject.FindGameObjectWithTag("Meta");
			sMeta = MetaGO.GetComponent<MetaWorldScript>();

		}

		sMeta.Award_Ticket_FromRecaptured(zoneID_temp);
		sMeta.SavePlayerInfo("TicketRewardScript OnFinishMovingTicket", false);
	}
}
