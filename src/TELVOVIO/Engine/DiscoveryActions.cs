/*
 * Fills a scrollable list with one entry per known game except the running app, and launches or
 * offers to install the game picked from it. Start hooks LoadGames to the panel Tweener's shown
 * callback. LoadGames runs SetGames at once, or defers it to GameManager's games-loaded event
 * while no games model exists yet. SetGames clones the hidden template for each game and hides the
 * loading indicator, while OnDisable shows the indicator again and destroys the clones.
 */
using UnityEngine;
using System;

namespace TELVOVIO.Engine
{
	public class DiscoveryActions : BaseMonoBehaviour 
	{
		public GameObject prefabGame;

		public GameObject gameListView;
		public GameObject loading;

		[System.Serializable]
		public class LocalizationKeys
		{
			
			[LocalizationKey]			
			public string PopupExitToGame = "PopupExitToGame";
		}
		public LocalizationKeys localizationKeys = new LocalizationKeys();

		void Start()
		{
			prefabGame.SetActive(false);
			prefabGame.transform.parent = transform;
			loading.SetActive(true);
			EventDelegate.Add(GetComponent<Tweener>().callbackOnShown, LoadGames);
		}

		void LoadGames()
		{
			if (GameManager.Instance.gamesModel == null)
				GameManager.Instance.OnGamesLoaded.Add(new EventDelegate(SetGames));
			else
				SetGames();
		}
		
		void OnDisable()
		{
			loading.SetActive(true);
			for (int childs = 0; childs < gameListView.transform.childCount; childs++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays fixed and the
				// index loop reaches every child.
				Destroy(gameListView.transform.GetChild(childs).gameObject);
			}
		}

		void SetGames()
		{
			loading.SetActive(false);
			foreach (Game game in GameManager.Instance.gamesModel.games)
			{
				// The running app's own entry is skipped, matched by bundle identifier.
				if (game.bundle_id != AccountManager.Instance.gameVersionParameters.bundleIdentifier)
				{
					GameObject newGame = null;
					try
					{
						newGame = Instantiate(prefabGame) as GameObject;
						newGame.transform.parent = gameListView.transform;
						newGame.transform.localScale = Vector3.one;
						newGame.transform.localPosition = Vector3.zero;
						newGame.SetActive(true);
						ModelView modelView = newGame.GetComponent<ModelView>();
						modelView.SetModel(game);
						newGame.GetComponentInChildren<PictureLoader>().pictureUrl = game.FirstMediaUrl;
						newGame.GetComponentInChildren<UILabel>().text = game.name;

						GridDynamicSize gridDynamicSize = gameListView.GetComponent<GridDynamicSize>();
						if(gridDynamicSize != null)
							gridDynamicSize.m_item = newGame.GetComponent<UIWidget>();
					}
					catch (System.Exception e)
					{
						// A failure on one game is logged and its half-built clone removed, so the
						// remaining games are still listed.
						Debug.LogException(e);
						if (newGame != null)
							Destroy(newGame);
					}
				}
			}
			// The grid is enabled only after every clone is added, so it arranges the complete set
			// before the scroll view is reset.
			gameListView.GetComponent<UIGrid>().enabled = true;
			gameListView.GetComponent<UIScrollView>().ResetPosition();
		}

		public void DiscoverGame(GameObject modelViewHolder)
		{
			ModelView _modelView = modelViewHolder.GetComponent<ModelView>();
			Game _game = _modelView.model as Game;
			string storeUrl = string.Empty;
			if (_game == null)
				return;
			storeUrl = AppDetector.GetInstallURL(_game.bundle_id);
			// A disabled game stops here, after its store URL is computed but before anything is
			// launched.
			if (!_game.enabled)
				return;
			string bundle = _game.bundle_id;
			AppDetector.LaunchOrProposeInstall(bundle, storeUrl);
		}
	}
}
