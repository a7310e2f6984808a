using UnityEngine;													// Unity namespace.

public class TransactionManager : MonoBehaviour {					// A script file must contain a class which derives from MonoBehaviour in order to be used as an object in the scene.
	
	private static TransactionManager instance;						// Current instance of this script.
	
	[SerializeField]												// Attribute which tells Unity to serialize the field, even if it's private (otherwise we don't see it in Inspector).
	private TransactionPopup transactionPopup;						// Transaction popup instance.
	
	private ResourceType resourceType;								// Type fo resource required for the requested transaction.
	private int cost;												// Cost in resources of the requested transaction.
	private string title;											// Title of the transaction popup.
	private string body;											// Body of the transaction popup.
	private Sprite icon;											// Icon for the transaction popup.
	
	private MetaWorldScript meta;									// Reference to MetaWorldScript.
	private MetaWorldScript sMeta {									// Getter for the reference to MetaWorldScript.
		get {
			if (this.meta == null) {
				GameObject metaGO = GameObject.FindGameObjectWithTag("Meta");
				this.meta = metaGO.GetComponent<MetaWorldScript>();			// Get the reference to MetaWorldScript (used to access the resource amounts).
			}
			return this.meta;
		}
	}
	
	
	// BELOW METHODS ARE PUBLIC ACCESSORS FOR HANDLING CALLS COMING FROM OTHER SCRIPTS
	
	// Start a transaction.
	public static void TryTransaction(
		ResourceType resourceType, int cost, string title, string body, Sprite icon) {							// Define arguments required for calling this method.
		instance.resourceType = resourceType;																	// Set the incoming type of resource into a local variable to use it on other methods.
		instance.cost = cost;																					// Set the incoming cost of the transaction into a local variable to use it on other methods.
		instance.title = title;																					// Set the incoming title of the transaction into a local variable to use it on other methods.
		instance.body = body;																					// Set the incoming body of the transaction into a local variable to use it on other methods.
		instance.icon = icon;																					// Set the incoming icon of the transaction into a local variable to use it on other methods.
		
		int amount = GetCurrentResourceAmount(resourceType);													// Get the current amount of the resource set in the local variable.
		
		if (amount >= cost) {																					// If the current amount of the resource covers the cost of the transaction, then the transaction is trasparent.
				DoTransaction (resourceType, -cost);															// Perform the transaction by subtracting the result from the corresponding resource value.
				instance.transactionPopup.Hide();																// Hide the transaction popup.
		} else {																								// Else (player doesn't have enough resources)...	
			instance.transactionPopup.Show(resourceType, cost, title, body, icon, OnPopupResult);				// ...show the transaction popup and define a callback that will be called with the user's choice.
		}
		
		instance.sMeta.TopHUD_Update(true);																		// Update the values shown on the top HUD.
	}
	
	
	// BELOW METHODS ARE MY PRIVATE METHODS
	
	private void Awake() {								// This routine is called by Unity as soon as the object is instantiated.
		instance = this;								// Assign this instance to the static instance variable.
	}
	
	private static TransactionPopupResultDelegate dy;
	
	private static void OnPopupResult(bool proceed) {
		if (proceed) {
			TryTransaction(instance.resourceType, instance.cost, instance.title, instance.body, instance.icon);
		} else {
			instance.transactionPopup.Hide();
		}
	}
	
	
	// Get the current amount on a specific resource.
	internal static int GetCurrentResourceAmount(ResourceType resourceType) {
		PlayerInfoListScript sPlayerInfoGO = instance.sMeta.sPlayerInfoGO;
		
		switch(resourceType) {																			// Get a certain resource type from stack.
		case ResourceType.Energy:
			return sPlayerInfoGO.playerinfo[0].Energy;													// Return the amount of Energy in the player's inventory.
		case ResourceType.SoftCash:
			return sPlayerInfoGO.playerinfo[0].SoftCash;												// Return the amount of SoftCash in the player's inventory.
		case ResourceType.HardCash:
			return sPlayerInfoGO.playerinfo[0].HardCash;												// Return the amount of HardCash in the player's inventory.
		default:
			return sPlayerInfoGO.playerinfo[0].HardCash;												// Return the amount of HardCash in the player's inventory.
		}
		
	}
	
	
	// Add or subtract an amount of resources.
	internal static void DoTransaction(ResourceType resourceType, int amount) {
		PlayerInfoListScript sPlayerInfoGO = instance.sMeta.sPlayerInfoGO;
		
		switch(resourceType) {																			// Get a certain resource type from stack.
		case ResourceType.Energy:
			sPlayerInfoGO.playerinfo[0].Energy += amount;												// Add the amount to the Energy in the player's inventory.
			break;
		case ResourceType.SoftCash:
			sPlayerInfoGO.playerinfo[0].SoftCash += amount;												// Add the amount to the SoftCash in the player's inventory.
			break;
		case ResourceType.HardCash:
			sPlayerInfoGO.playerinfo[0].HardCash += amount;												// Add the amount to the HardCash in the player's inventory.
			break;
		case ResourceType.Ticket:
			for (int i = 0; i < amount; i++) {															// Repeat for the amount of tickets to add to the player...
				instance.sMeta.Pick_Ticket(2, 3, false);												// Add a ticket to the player's inventory.
			}
			break;
		}
		
	}
	
	
}
