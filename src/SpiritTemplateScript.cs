/*
 * Keeps the spirit template and spirit instance arrays alive across scene loads.
 */
using UnityEngine;

public class SpiritTemplateScript : MonoBehaviour {
	
	public SpiritTemplate[] SpiritCardsList;
	public SpiritInstance[] SpiritCardsInstance;
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
