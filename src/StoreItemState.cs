using System;

// What changes of a store item and is saved (XML).
public class StoreItemState
{
	public string ID;
	public DateTime ActivationTime;
	public DateTime DeactivationTime;
	public int NumberOfPurchases;
	public int CollectsRemaining;
	public DateTime NextCollectTime;
}
