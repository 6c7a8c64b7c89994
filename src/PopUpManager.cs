using UnityEngine;

/// <summary>
/// Shows a message with a title to the player; the last one shown stays in title and text.
/// </summary>
public class PopUpManager
{
	static PopUpManager instance;

	public string title;
	public string text;

	public static PopUpManager GetInstance()
	{
		if (instance == null)
			instance = new PopUpManager();
		return instance;
	}

	public void Show(string title, string text)
	{
		this.title = title;
		this.text = text;
		Debug.Log("PopUp: " + title + " | " + text);
	}
}
