/*
 * Gives Globals this scene's AudioSource on start and applies the saved music setting to it.
 */
using UnityEngine;

[System.SerializableAttribute]
public class MenuEnd: MonoBehaviour
{	
	public GUISkin mySkin;
	
	// Use this for initialization
	public void Start ()
	{
		Globals.SetAudioSource(GetComponent<AudioSource>());
		Globals.SetMusic(Globals.musicOn);
	}
	
	public void Awake()
	{
	}
	
	
	public void Main()
	{
	}
}
