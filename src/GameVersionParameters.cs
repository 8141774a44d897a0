/*
 * Settings asset with product, company, bundle and store identifiers, loaded from Resources on the
 * first Get and then kept in a static field.
 */
using UnityEngine;
using TELVOVIO.Engine;

[ExecuteInEditMode] 
public class GameVersionParameters : BaseScriptableObject
{

    private static GameVersionParameters  gameVersionParameters;
    public string   productName;
    public string   tinyProductName;
    public string   companyName;
    public string   bundleIdentifier;
    public string   bundleVersion;
    public string   itunesStoreID;
	public bool 	isTalteTro;

    private static string path = "DreamcatcherParameters/GameVersionParameters";
    
    public static GameVersionParameters Get()
    {
        // If loading yields null, the field stays null and the next call tries to load again.
        return gameVersionParameters ?? (gameVersionParameters = Resources.Load(path) as GameVersionParameters);
    }

}
