using UnityEngine;

/// <summary>
/// The forge screen, opened on one of the store's items.
/// </summary>
[System.Serializable]
public class ItemForge : MonoBehaviour
{
	public GameObject item;
	public UILabel itemLabel;

	public void Init(GameObject storeItem)
	{
		item = storeItem;
		itemLabel.text = storeItem.name;
	}
}
