/*
 * On start, creates one item prefab under the container for each store item and calls Setup on its
 * StoreItemUI.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Sources;

public class TicketsStore_Center : MonoBehaviour {

	[SerializeField] RectTransform itemContainer;
	[SerializeField] GameObject itemPrefab;
	
	public void Start()
	{
		foreach (var item in StoreManager.StoreItems)
		{
			var go = Instantiate(itemPrefab);
			go.transform.SetParent(itemContainer, false);
			
			var ui = go.GetComponent<StoreItemUI>();
			ui.Setup(item);
		}
	}
}
