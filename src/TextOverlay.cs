/*
 * Shows a label for a given time, then plays its tween; StopText hides the label and sets
 * wasInterrupted, so a pending ShowText skips the tween.
 */
using UnityEngine;

[System.SerializableAttribute]
public class TextOverlay: MonoBehaviour {

    public GameObject mainText;
	public UILabel mainLabel;
	public UITweener mainTweener;

	public Color colorEnabled = new Color(1, 1, 1, 1);
	public Color colorDisabled = new Color(1, 1, 1, 0);
	
	/// <summary>
	/// ShowText clears this when it starts and checks it after its wait, so only a StopText call
	/// during that wait stops the tween.
	/// </summary>
	public bool wasInterrupted = false;
	
	public void Awake ()
    {
        mainLabel  = mainText.GetComponent(typeof(UILabel)) as UILabel;
        mainTweener = mainText.GetComponent(typeof(UITweener)) as UITweener;
        mainLabel.color = colorDisabled;
    }

	public System.Collections.IEnumerator ShowText(string text, float duration)
	{
		mainLabel.text = text;
		
        mainLabel.color = colorEnabled;
		// Rewinds the tween so that each call to ShowText plays it from the start.
		mainTweener.ResetToBeginning();
		
		wasInterrupted = false;
		
		yield return new WaitForSeconds(duration);
		if(!wasInterrupted)
			mainTweener.Play(true);
	}
	
	public void StopText()
	{
        mainLabel.color = colorDisabled;
		
		wasInterrupted = true;
	}
	
	
	public void Main () {
	}
}
