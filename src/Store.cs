using UnityEngine;

/// <summary>
/// The store, on the always active object "Store"; its panel is Globals.store. It opens on the
/// items page, or on the gold packs page when snapped to gold.
/// </summary>
[System.Serializable]
public class Store : MonoBehaviour
{
	public GameObject panel;
	public GameObject itemsPage;
	public GameObject goldPage;
	public bool openedFromGame;

	public void ShowItemStore(bool fromGame)
	{
		openedFromGame = fromGame;
		ShowPage(itemsPage);
	}

	public void ShowItemStoreAndSnapToGold()
	{
		ShowPage(goldPage);
	}

	void ShowPage(GameObject page)
	{
		panel.SetActive(true);
		itemsPage.SetActive(page == itemsPage);
		goldPage.SetActive(page == goldPage);
	}
}
