using UnityEngine;

/* This script is attached to a prefab (instance in a dungeon theme) and tells the prefabs 
 * renderers to fade out once the player has gone behind it to find a path blocked by the prefab */
 
public class CheckPlayerBehind : MonoBehaviour 
{
	public Component[] renderers; // renderers for the prefab
	public int i;
	/// <summary>
	/// Counts the player's colliders inside the trigger; the materials go back only when it drops
	/// below 1.
	/// </summary>
	public int itemsBehind; // Used to keep track of how many prefab statues (2) are attached to the same prefab
	/// <summary>
	/// Guards against swapping materials again for a second object entering while already
	/// transparent.
	/// </summary>
	public bool transparent = false; // If it is transparent, other prefab will already know to handle the rest
	/// <summary>
	/// Static, so every instance shares the last loaded material; Start reloads the same assets for
	/// each instance.
	/// </summary>
	public static Material transMaterial; // Tranparency material to use
	public static Material regMaterial; // regular material to use when returning to original color
	public static GameObject thePlayer;

	/* ----------------------------------GET ELEMENTS */
	
	/* Get renderers, all objects to hide, and the transparent material */
	public void Start () 
	{
		// Collects renderers on this object and all its children so the whole prefab fades
		// together.
		renderers = GetComponentsInChildren(typeof(Renderer)); // Both in the same atlas
		thePlayer = GameObject.FindWithTag("Player");
		transMaterial = (Material) Resources.Load("Artwork/dungeon/Materials/atlas_transparent", typeof(Material));
		regMaterial = (Material) Resources.Load("Artwork/dungeon/Materials/atlas", typeof(Material));
		itemsBehind = 0;
		transparent = false;
	}
	
	/* ----------------------------------COLLIDER TRIGGERS */
	
	/* OnTriggerEnter -  check the tag and sets the renderers to transparent */
	public void OnTriggerEnter (Collider other) 
	{
		// Set the prefab's renderers to transparent if a player enters the area 
		if (other.gameObject != thePlayer) return;
		itemsBehind += 1; // Keep track of items behind the prefabs we are targeting
	
		if (!transparent)  // Set transparent to true (can set an ordere so that the logic is controlled once and is not processed everytime)
		{
			transparent = true;
			i = 0;
			for ( ; i < renderers.Length; i++) // Set the wholde prefab's renderers in a for loop
				renderers[i].GetComponent<Renderer>().material = transMaterial;		// Set them to a transparent material
		}
	}


	// OnTriggerExit - Keeps track of player objects behind prefab - returns back to original state when needed 
	public void OnTriggerExit (Collider other) 
	{
		if (other.gameObject != thePlayer) return;
		itemsBehind -= 1; // Keep track of items behind

		if (transparent && itemsBehind < 1) // if true and nothing is left behind the prefab
		{
			i = 0; 
			for ( ; i < renderers.Length; i++) 
			renderers[i].GetComponent<Renderer>().material = regMaterial; // Reset all renderers to the original form

			// Resets the count to 0 so extra exits cannot push it negative and delay a later
			// restore.
			itemsBehind = 0;
			transparent = false; // Reset all controls	
		}
	}
}
