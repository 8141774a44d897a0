/*
 * Loads the games list from a cloud key-value read once the account is logged in, and stores it as
 * a fresh Games model. Success fires OnGamesLoaded. An empty value or an error opens a localized
 * dialog whose retry choice calls LoadGames again, and which is also handed OnFailLoadGames and a
 * No label. Nothing is loaded while offline.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_GameObjects;

using TELVOVIO;

namespace TELVOVIO.Engine
{
[Manager]
public class GameManager : Singleton<GameManager>, Model
{
	public Games gamesModel;

	#region LocalizationKeys

	[Serializable]
	public class LocalizationKeys
	{
		[LocalizationKeyAttribute] public string GamesFail = "GamesFail";
	}
	public LocalizationKeys localizationKeys = new LocalizationKeys();

	#endregion

	[HideInInspector]
	public List<EventDelegate> OnGamesLoaded = new List<EventDelegate>();
	
	[HideInInspector]
	public List<EventDelegate> OnFailLoadGames = new List<EventDelegate>();
	
	
	public void Start()
	{        
		// If login happens later, LoadGames is registered on the login-complete event instead and
		// removes itself when it runs.
		if (Singleton<AccountManager>.Instance.IsLoggedIn)
			LoadGames();
		else
			EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete, LoadGames);
	}
	
	protected void LoadGames()
	{
		// In offline mode nothing loads and no event fires, and the login listener stays
		// registered.
		if(OfflineModeManager.IsOffline())
			return;

		EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete, LoadGames);
		
		CloudBuilder_Game.KeyValueRead("YOUR_GAME_COLLECTION_ID",
		                               Singleton<CloudBuilderManager>.Instance.keyValuesKeys.games,
		                               (KeyValueReadResult _keyValueReadResult) => 
		                               {
		    // A missing value is treated like an error and leads to the retry dialog.
		    if(_keyValueReadResult.value != null)
		    {
		        ComputeGames((string)_keyValueReadResult.value);
		        EventDelegate.Execute(OnGamesLoaded);
		    }
		    else
		    {
		        LoadGamesFailedRetry();
		    }
		               
		},(string _errorMessage) 
		               =>
		               {
		    LoadGamesFailedRetry(_errorMessage);
		               
		} );
	}
	
	protected void ComputeGames(string a_gamesDataString)
	{
		gamesModel = new Games();
		// Each call builds a new Games object, so an earlier list is replaced rather than merged.
		gamesModel.games = JsonMapper.ToObject<List<Game>>(a_gamesDataString);
	}
	
	public void LoadGamesFailedRetry(string a_errorMessage = "")
	{
		List<EventDelegate> _buttonsComponents = new List<EventDelegate>();
		_buttonsComponents.Add( new EventDelegate(
			delegate() {
				LoadGames();
			})
		);
		
		// The error text fills any {0} placeholder in the localized failure message; the empty
		// default leaves it blank.
		ErrorHandler.DisplayMessageWithChoices(LocalizationManager.Get(Singleton<CloudBuilderManager>.Instance.localizationKeys.CotcErrorTitle), 
		                                       string.Format(LocalizationManager.Get(localizationKeys.GamesFail), a_errorMessage),
		                                       _buttonsComponents, 
		                                       LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.Retry), 
		                                       OnFailLoadGames, 
		                                       LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.No)
		                                       );                                      
	}
}

}
