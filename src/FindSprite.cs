/*
 * Runs in the editor and, whenever the chosen sprite name or atlas changes between frames, rescans
 * every UISprite in the scene and lists the GameObjects that use it. Each rescan replaces the
 * list, so it holds the results for whichever field changed last; if both change in one frame, the
 * atlas search wins.
 */
using UnityEngine;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.Engine;

// Utiliser pour rechercher toutes les references d'un atlas ou d'un sprite
[ExecuteInEditMode]
public class FindSprite : MonoBehaviour {

	public string spriteName;	
	private string oldSpriteName;

	[UIAtlasSelector]
	public UIAtlas atlas;
	private UIAtlas oldAtlas;
	
	public List<GameObject> objects;

	
	// Update is called once per frame
	void Update () 
	{
		if(oldSpriteName != spriteName)
		{
			RechercheSprite();
		}
		// The value is stored after the check, so the search runs once per change rather than
		// every frame.
		oldSpriteName = spriteName;
		
		if(oldAtlas != atlas)
		{
			RechercheAtlas();
		}
		oldAtlas = atlas;
	}
	
	
	private void RechercheSprite()
	{
		objects = new List<GameObject>();
		
		object[] tmp = GameObject.FindObjectsOfType(typeof(UISprite));
		
		foreach(UISprite uisprite in tmp)
		{
			if(uisprite.spriteName == spriteName)
				objects.Add(uisprite.gameObject);
		}
	}
	
	private void RechercheAtlas()
	{
		objects = new List<GameObject>();
		
		object[] tmp = GameObject.FindObjectsOfType(typeof(UISprite));
		
		foreach(UISprite uisprite in tmp)
		{			
			if(uisprite.atlas == atlas)
				objects.Add(uisprite.gameObject);
		}
	}
}
