/*
 * Runs the revive panel. Start finds the tagged player's controller and shows its respawn cost;
 * the revive button spends that cost, then hides the panel and sends ResumeGame to the camera
 * object. The die button ends the game, and the buy button buys the first regular gem product.
 */
using UnityEngine;

[System.SerializableAttribute]
public class ReviveScreen: MonoBehaviour
{
	GameObject playerTarget;
	PlayerController playerCtrl;
	GameObject globalsTarget;
	
	public UILabel costLabel;
	public IAP iap;	
	
	// Use this for initialization
	public void Start ()
	{
		playerTarget = GameObject.FindWithTag("Player");
		playerCtrl = playerTarget.GetComponent(typeof(PlayerController)) as PlayerController;
		
		globalsTarget = GameObject.Find("_Main Camera");
		
		costLabel.text = playerCtrl.respawnCost.cost.ToString();
	}
	
	public void ReviveButton()
	{
		// When Revive returns false, the panel stays open and the game is not resumed.
		if(playerCtrl.Revive(playerCtrl.respawnCost))
		{
			gameObject.SetActive(false);
			globalsTarget.SendMessage("ResumeGame");
		}
	}
	public void DieButton()
	{
		Globals.LostGame();
		gameObject.SetActive(false);
	}
	
	
	public void BuyButton()
	{
		IAP.instance.BuyProduct(iap.productsGemRegular[0]);
	}
	
	
	public void Main () {
	}
}
