/*
 * Holds the parsed list of games. UpdateModel replaces the list from a JSON array when the text is
 * non-empty, then calls onGamesLoaded if it is set, even when nothing was parsed.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using TELVOVIO;

namespace TELVOVIO.Engine
{
[System.Serializable]
public class Games : RemoteModel<Games>
{
    #region RemoteModel implementation
    
	public SuccessDelegate onGamesLoaded;

	public List<Game> games = new List<Game>();
	
    protected override void UpdateModel(string a_dataJson)
    {
        if (!string.IsNullOrEmpty(a_dataJson))
            games = JsonMapper.ToObject<List<Game>>(a_dataJson);
		
		if (onGamesLoaded != null)
			onGamesLoaded();
    }
    
    #endregion
}

}
