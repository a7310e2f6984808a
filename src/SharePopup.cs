/*
 * Share popup that offers energy and hard cash as a reward. Show fills the title, body, icon and
 * reward caption. It then moves a round-robin index over a two-entry table and picks that entry's
 * production or test summoner id, depending on the Facebook configuration. Last, it toggles the
 * popup through the Meta world script. Both collect buttons grant the same two rewards through
 * TransactionManager and then hide the popup.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SharePopup : MonoBehaviour
{
	[SerializeField]
	private Text title;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Text body;

	[SerializeField]
	private Text collectAndShareCaption;

	const int FacebookShareReward_Energy = 300;
	const int FacebookShareReward_HardCash = 30;

	string summonerId;
	MetaWorldScript meta;

	public void Show(string summonerId)
	{
		title.text = "Share".ToUpper();
		body.text = "Share your accomplishement.";
		icon.sprite = Resources.Load<Sprite>("MissionIcons/Character_Corsair_Icon");
		// Each TextWithIcon placeholder sits just before its amount, 300 energy and 30 hard cash.
		collectAndShareCaption.text = string.Format ("Share {0}{1} and {2}{3}"
		                                             , UI.Sources.TextWithIcon.Placeholder, FacebookShareReward_Energy
		                                             , UI.Sources.TextWithIcon.Placeholder, FacebookShareReward_HardCash);

		// The index is raised before it wraps: starting from 0, the first call picks entry 1, the
		// next picks entry 0, and so on.
		TEST_summonerIndex = ( ++TEST_summonerIndex ) % TEST_summoners.Length;
		var summoner = TEST_summoners [TEST_summonerIndex];

		if (Blaze.AccountManager.IsFacebookInProductionConfiguration) {
			this.summonerId = summoner.prod;
		} else {
			this.summonerId = summoner.test;
		}

		sMeta.Toggle (this.gameObject, 0f);
	}

	public void OnCollect()
	{
		// Collect :)
		TransactionManager.DoTransaction (ResourceType.Energy, FacebookShareReward_Energy);
		TransactionManager.DoTransaction (ResourceType.HardCash, FacebookShareReward_HardCash);

		Hide();
	}

	public void OnCollectAndShare()
	{
		string id;

		if (Blaze.AccountManager.IsFacebookInProductionConfiguration) {
			id = "galvivia";
		} else {
			id = "galvivia-one";
		}

		OnCollect ();
	}

	/// <summary>
	/// Finds the Meta-tagged object on first use and caches its MetaWorldScript for later calls.
	/// </summary>
	MetaWorldScript sMeta {
		get {
			if (meta == null) {
				var metaGO = GameObject.FindGameObjectWithTag("Meta");
				meta = metaGO.GetComponent<MetaWorldScript>();
			}
			return meta;
		}
	}

	void Hide()
	{
		sMeta.ToggleInvisible (this.gameObject);
	}

	private struct TEST_Summoner
	{
		public string prod;
		public string test;

		public TEST_Summoner(string prod, string test) {
			this.prod = prod;
			this.test = test;
		}
	}

	TEST_Summoner[] TEST_summoners = {
		new TEST_Summoner("1000000000000001", "1000000000000002"),
		new TEST_Summoner("1000000000000003", "100000000000004"),
	};

	int TEST_summonerIndex = 0;
}
