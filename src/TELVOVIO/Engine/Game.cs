/*
 * Serializable record for one game entry parsed from JSON, with names, artwork, store identifiers,
 * an enabled flag and a minimum version; FirstMediaUrl just returns the icon string.
 */
using UnityEngine;

using TELVOVIO;

namespace TELVOVIO.Engine
{
[System.Serializable]
public class Game: RemoteModel<Game>
{
    public int id;
	public string tiny = string.Empty;
	public string name = string.Empty;
	public string icon = string.Empty;
	public string publishImage = string.Empty;
	public string ban = string.Empty;
	public string bundle_id = string.Empty;
	public string itunes_store_id = string.Empty;
    public bool enabled = true;
    public string version_min = string.Empty;
	public float dorrolixCrystalsRate;

	public string FirstMediaUrl
	{ 
		get
		{
			return icon;
		}
	}
}

}
