/*
 * Drives the menu scene. Awake links the profile and login form and starts a self-repeating label
 * refresh. Start applies MenuParameters, shows the login panel or the menu, and begins loading the
 * game scene without activating it. Pressing play goes through LaunchGameOrShowShop, then either
 * the shop or LaunchGame. The launch then runs as a chain of server callbacks: version check,
 * account fetch, balance check, start-time write, spending and counter increment. After that comes
 * the departure animation, and finally LaunchPreloadedGame hands the held load to a transition
 * object. Every failure in that chain calls ShowLaunchGameButton, which closes the loading box and
 * unblocks clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using TELVOVIO.ClanOfTheCloud;
namespace TELVOVIO.Engine
{
	public class MenuActions : BaseMonoBehaviour
	{
		public UILabel okLabel = null;
		public UILabel playLabel = null;
		public Tweener	shopPanel = null;
		public Tweener	playButton = null;
		public Tweener	topArea = null;
		public Tweener	bottomArea = null;
		
		public GameObject loaderPanel = null;
		private Tweener loaderTween = null;
		
		public GameObject shopOverlay = null;
		
		public Tweener discoveryPanel = null;
		public Tweener loginPanel = null;
		public Tweener menuPanel = null;

		public ProfileAvatar avatarButton = null;
		
		
		public UISprite iconPing = null;
		public UILabel labelPing = null;
		
		public UITexture background = null;
		
		public Profile profil = null;
		public LoginFormManager loginFormManager = null;
		public bool isDjinnHouse = false;
		
		[Serializable]
		public class LocalizationKeys
		{
			[LocalizationKey] public string PopupExitToDjinnHouse = "PopupExitToDjinnHouse";
		}
		
		public LocalizationKeys localizationKeys = new LocalizationKeys();
		
		private bool shopShown = false;
		private int originalBottomAnchorSideMenuBG;

		public GameObject menuSideButtons;
		public UISprite languetteMenuSideButtons;
		public GameObject buttonDiscovery;
		public GameObject buttonSettings;
		public GameObject buttonLeaderboard;
		public GameObject buttonDjinnHouse;
		
		public Movie movie;

		[HideInInspector]
		public List<EventDelegate> OnClickLogout = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> OnSuccessLogout = new List<EventDelegate>();
		[HideInInspector]
		public List<EventDelegate> OnFailLogout = new List<EventDelegate>();
		public List<EventDelegate> onCloseShop = new List<EventDelegate>();
		
		public GameObject prefabPopupInstallDjinnhouse;
		public GameObject prefabPopupChooseDream;
		public GameObject prefabPopupFinConcours;

		private AsyncOperation m_async = null;
		public GameObject m_transitionPrefab = null;
		
		public ShopActions shopActions;
		public GameObject EnerdjinnsGoOut;
		public GameObject TokensGoOut;
		public ParticleSystem ParticuleGoOut;
		public SoundElement ParticuleGoOutSound;
		public SoundElement BoosterGoOutSound;
		public SoundElement BoosterGoOutEndSound;
		private float BoosterGoOutTime;
		
		public Transform EnerdjinnsIcon;
		public Transform BoosterTokensIcon;
		public Transform GoOutMenuTargetTransform;
		public Transform GoOutShopTargetTransform;
		private Transform GoOutTargetTransform;


		public GameObject clickBlocker;
		private PopUpToolsManager.CreateBoxCall m_popupCall;
		
		public static MenuActions instance;

		void Awake()
		{
			// The starting offset is captured before anything moves the tab, so
			// UpdateSideMenuButtons switches between this value and this value plus 80 without
			// drift.
			originalBottomAnchorSideMenuBG = languetteMenuSideButtons.bottomAnchor.absolute;
			
			if (profil != null)
				profil.menu = this;
			if (loginFormManager != null)
				loginFormManager.menu = this;
			
			if(OfflineModeManager.Instance != null)
			{
				OfflineModeManager.Instance.ping_sprite = iconPing;
				OfflineModeManager.Instance.ping_label = labelPing;
			}

			UpdateLabels();
			
			// Each Awake overwrites this static reference, so it points at the most recently
			// awakened menu.
			instance = this;
		}

		// Use this for initialization
		void Start()
		{
			MenuParameters menuParameters = MenuParameters.Get();
			
			background.mainTexture = menuParameters.skinParams.menuBackground;
			
			if (menuParameters.MapPrefab != null)
			{
				// The map is parented under the first registered UIRoot, so a UIRoot must exist by
				// the time Start runs.
				NGUITools.AddChild(UIRoot.list[0].gameObject, menuParameters.MapPrefab);
			}
			
			if(menuParameters.ifThereIsTutorialScene.tutorialCheckerPrefab != null)
				Instantiate(menuParameters.ifThereIsTutorialScene.tutorialCheckerPrefab);
			
			// The Contains check stops the file from being added again when the menu loads a
			// second time, and UpdateCSVFiles runs only when the list changes.
			if (menuParameters.localizationFile != null && !LocalizationManager.Instance.m_localizationFiles.Contains(menuParameters.localizationFile))
			{
				LocalizationManager.Instance.m_localizationFiles.Add(menuParameters.localizationFile);
				LocalizationManager.Instance.UpdateCSVFiles();
			}
			
			// CheckLogin is registered here and removes itself when it runs, so it fires once.
			AccountManager.Instance.AddCallbackOnSetupComplete = new SuccessDelegate(CheckLogin);
			
			// The inspector lists are appended to the profile's own lists, so handlers set up here
			// fire on the profile's logout events.
			profil.OnClickLogout.AddRange(OnClickLogout);
			profil.OnSuccessLogout.AddRange(OnSuccessLogout);
			profil.OnFailLogout.AddRange(OnFailLogout);
			
			loginPanel.Show(true);
			shopPanel.Hide(true);

			EventDelegate.Add(AccountManager.Instance.OnLoginComplete, UpdateUserInfos);

			UpdateSideMenuButtons();
			
			// A user who is neither logged in nor anonymous gets the login form. Otherwise the
			// menu opens now only if the account is ready, and CheckLogin may open it later.
			if (!AccountManager.Instance.IsLoggedIn && !OfflineModeManager.IsAnonymous())
			{
				LoginFormManager.Instance.ActivateLogin();
			}
			else if (AccountManager.Instance.IsReadyToLogin())
			{
				ShowMenu();
			}
			
			if (EnerdjinnsGoOut != null)
				EnerdjinnsGoOut.SetActive(false);
			if (TokensGoOut != null)
				TokensGoOut.SetActive(false);
			
			clickBlocker.SetActive(false);

			// Loading starts right away, so pressing play only has to activate the scene.
			StartCoroutine(PreloadGame());
		}
		public void UpdateLabels()
		{
			// The Invoke comes before the checks, so the method reschedules itself every 0.9
			// seconds even when it returns early because the object is inactive or the multiplier
			// data is absent.
			Invoke("UpdateLabels", 0.9f);
			if (!gameObject.activeInHierarchy)
				return;
			if(AccountManager.Instance.userAccount.playerCrystalMultiplier == null)
			{
				return;
			}
			string labelText = LocalizationManager.Get("Play");
			okLabel.text = labelText;
			playLabel.text = labelText;
	
			System.DateTime endTime = CloudBuilderManager.IsoStringToDateTime(AccountManager.Instance.userAccount.playerCrystalMultiplier.endBonusMultiplierTime);
			// Current time is the device UTC clock shifted by the stored server offset, so the
			// countdown follows server time.
			System.DateTime currentDate = DateTime.UtcNow.Add(AccountManager.Instance.userAccount.deltaTimeWithServer);
			TimeSpan difMinute = endTime - currentDate;
			TimeSpan dif = endTime - currentDate;
			// Only a positive remaining span appends the bold, colored ToCountdown text. For
			// example, an end 90 seconds ahead adds the countdown, while an end already past
			// leaves the plain localized label.
			if(difMinute > new TimeSpan(0))
			{
				string timeLeft = dif.ToCountdown();
				okLabel.text = labelText + " [b][c][" + "fad500" + "]" + timeLeft + "[-][/c][/b]";
				playLabel.text = labelText + " [b][c][" + "fad500" + "]" + timeLeft + "[-][/c][/b]";
			}
			else
			{
				okLabel.text = labelText;
				playLabel.text = labelText;
			}
		}

		/// <summary>
		/// Copies the four absolute anchor offsets from one UISprite to another. It does nothing if
		/// either object lacks a UISprite.
		/// </summary>
		void SetObjectAnchors(GameObject _anchorsToSet, GameObject _fromAnchors)
		{
			UISprite uiAnchorsToSet = _anchorsToSet.GetComponent<UISprite>();
			UISprite uiFromAnchors = _fromAnchors.GetComponent<UISprite>();
			
			if(uiAnchorsToSet != null && uiFromAnchors != null)
			{
				uiAnchorsToSet.bottomAnchor.absolute = uiFromAnchors.bottomAnchor.absolute;
				uiAnchorsToSet.topAnchor.absolute = uiFromAnchors.topAnchor.absolute;
				uiAnchorsToSet.leftAnchor.absolute = uiFromAnchors.leftAnchor.absolute;
				uiAnchorsToSet.rightAnchor.absolute = uiFromAnchors.rightAnchor.absolute;
			}
		}
		
		/// <summary>
		/// With allowSceneActivation false, the load stops short of activating, and m_async is kept
		/// for LaunchPreloadedGame. An empty gameSceneName skips loading and leaves m_async null.
		/// </summary>
		IEnumerator PreloadGame()
		{
			MenuParameters menuParameters = MenuParameters.Get();
			if (!menuParameters.gameSceneName.IsNullOrEmpty())
			{
				m_async = SceneLoader.LoadSceneAsync(menuParameters.gameSceneName);
				m_async.allowSceneActivation = false;
				
				yield return m_async;
			}
		}
		
		void OnEnable()
		{
			// Each handler is registered and then called once, so the buttons match the current
			// mode immediately instead of waiting for the next change.
			OfflineModeManager.AddOfflineDelegate(new SuccessDelegate(OnSetOffline), false);
			OnSetOffline();
			
			OfflineModeManager.AddTrainingDelegate(new SuccessDelegate(OnSetTraining), false);
			OnSetTraining();

			if (EnerdjinnsGoOut != null)
				EnerdjinnsGoOut.SetActive(false);
			if (TokensGoOut != null)
				TokensGoOut.SetActive(false);
		}
		
		void OnDisable()
		{
			OfflineModeManager.AddOfflineDelegate(new SuccessDelegate(OnSetOffline), false);
			OfflineModeManager.AddOfflineDelegate(new SuccessDelegate(OnSetTraining), false);
		}
		
		/// <summary>
		/// Reports the shop click count and time, then gives the held preload operation to a new
		/// SceneTransition instance.
		/// </summary>
		public void LaunchPreloadedGame()
		{
			if (AnalyticsManager.Instance != null)
				AnalyticsManager.Instance.GameStart(shopActions.m_nbClicks, shopActions.m_timeCount);
			
			GameObject transitionObj = Instantiate(m_transitionPrefab) as GameObject;
			SceneTransition transition = transitionObj.GetComponent<SceneTransition>();
			transition.Operation = m_async;
		}

		void OnSetOffline()
		{
			UpdateLeaderboardButton();

			if (menuSideButtons)
			{
				// Relies on a child named DiscoveryButton under menuSideButtons; the button is
				// disabled while offline.
				menuSideButtons.transform.Find("DiscoveryButton").GetComponent<UIButton>().isEnabled = !OfflineModeManager.IsOffline();
			}
		}
		
		void OnSetTraining()
		{
			UpdateLeaderboardButton();
		}
		
		void UpdateLeaderboardButton()
		{
			if (menuSideButtons)
			{
				// The leaderboard needs both a logged-in clan user and an online connection.
				menuSideButtons.transform.Find("LeaderboardButton").GetComponent<UIButton>().isEnabled = CloudBuilderUnity.CClan.isUserLogged() && !OfflineModeManager.IsOffline();
			}
		}
		
		void CheckLogin()
		{
			// When logged in, the account is fetched and the menu opens whether the fetch succeeds
			// or fails. The failure case also shows an error. When not logged in, nothing happens.
			AccountManager.Instance.RemoveCallbackOnSetupComplete = new SuccessDelegate(CheckLogin);
			if (AccountManager.Instance.IsLoggedIn)
			{
				AccountManager.Instance.GetUserAccount(
					onSuccess: delegate ()
					{
						ShowMenu();
					},
					onError:   delegate (string _errorMessage)
					{
						ShowMenu();
						ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.GetProfileFail), _errorMessage);
					}				
				);
			}
		}
		
		/// <summary>
		/// Switches from the login panel to the menu, then opens the crystal info popup at most
		/// once per flag. A logged-in user outside training sees it if the choose-dream flag is
		/// unset, or else if the use-token flag is unset and the current dream has tickets.
		/// Anonymous users see it once unless the account is in review mode.
		/// </summary>
		public void ShowMenu()
		{
			loginPanel.Hide(true);
			menuPanel.Show(false);
			movie.PlayMovie();
			if (!AccountManager.Instance.isAnonymous)
			{
				if (!OfflineModeManager.IsTraining())
				{
					// An already chosen dream counts as having seen the choose-dream popup, so
					// that popup is skipped.
					if (AccountManager.Instance.userAccount.chosenDream > (int)AccountManager.eChosenDream.NONE)
						AccountManager.Instance.bAlreadySeeChooseDream = true;
					if (!AccountManager.Instance.bAlreadySeeChooseDream)
					{
						PlayerResources.Instance.OpenCrystalInfos();
						AccountManager.Instance.bAlreadySeeChooseDream = true;
					}
					else if (!AccountManager.Instance.bAlreadySeeUseToken)
					{
						if (	(DreamManager.Instance.dream != null)
						   && 	(DreamManager.Instance.dream.IntDreamTickets > 0))
						{
							PlayerResources.Instance.OpenCrystalInfos();
							AccountManager.Instance.bAlreadySeeUseToken = true;
						}
					}
				}
			}
			else
			{
				if (!AccountManager.Instance.bAlreadySeeAnonymousChooseDream)
				{
					if (!AccountManager.Instance.IsInReviewMode)
					{
						AccountManager.Instance.bAlreadySeeAnonymousChooseDream = true;
						PlayerResources.Instance.OpenCrystalInfos();
					}
				}
			}
			_ShowMenu();
		}
		void _ShowMenu()
		{
			// Pushes logout confirmation onto the back-key stack; HideMenu removes it again.
			AndroidKeysManager.PushMethod(new SuccessDelegate(profil.ShowConfirmLogout), true);
			
			playButton.Show(true);
			topArea.Show(false);
			bottomArea.Show(false);
			
			// The badge is found by path under menuSideButtons and hidden every time the menu
			// opens.
			menuSideButtons.transform.Find("DjinnhouseButton/Pastille").gameObject.SetActive(false);
			
			// When settings ask to start with the shop and the player has reached the booster
			// threshold, the menu goes straight into the play path.
			if (GlobalGameSettingsManager.Instance != null && GlobalGameSettingsManager.Instance.m_startMenuWithShop && AccountManager.Instance.userAccount.gamesPlayedToShowBoosters >= AccountManager.Instance.neededGamesPlayedToShowBoosters)
			{
				LaunchGameOrShowShop();
			}
			
			// The rate popup shows when the count modulo 21 equals 20, for example at 20, 41 and
			// 62. It also requires m_hasPlayed to be set.
			if (GlobalGameSettingsManager.Instance && GlobalGameSettingsManager.Instance.m_hasPlayed && AccountManager.Instance && AccountManager.Instance.userAccount.gamesPlayedToShowBoosters % 21 == 20)
				PopupRateApp.Show(false);
		}
		
		public void GoChooseDreamOnWebsite()
		{
			AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteChooseDream);
		}
		public void InstallerDjinnHouse()
		{
			AppDetector.LaunchOrProposeInstallDjinnHouse();
		}
		
		public void HideMenu()
		{
			AndroidKeysManager.RemoveMethod(new SuccessDelegate(profil.ShowConfirmLogout));
			
			topArea.Hide(false);
			menuPanel.Hide(false);
		}
		
		/// <summary>
		/// Reverses ShowShop: restores the play button, clears shopShown, runs the onCloseShop
		/// listeners and pops the back-key handler.
		/// </summary>
		public void CloseShop()
		{
			shopPanel.Hide(false);
			playButton.Show(false);

			shopShown = false;
			EventDelegate.Execute(onCloseShop);

			AndroidKeysManager.RemoveMethod(new SuccessDelegate(CloseShop));
		}
		
		public void HideShopOverlay()
		{
			shopOverlay.SetActive(false);
		}
		
		public void ShowShopIfAlreadyShown()
		{
			// Reopens the shop only if shopShown is still set from a ShowShop with no CloseShop
			// after it.
			if (shopShown)
				ShowShop();
		}

		public void ShowShop()
		{
			if (AnalyticsManager.Instance != null)
				AnalyticsManager.Instance.OpenPageEvents("Shop (MenuScene)");
			
			AndroidKeysManager.PushMethod(new SuccessDelegate(CloseShop), true);
			// While the shop is open, the departure animation flies toward the shop target.
			GoOutTargetTransform = GoOutShopTargetTransform;
			playButton.Hide(false);
			shopPanel.Show(false);
			shopOverlay.SetActive(true);

			shopShown = true;
		}

		/// <summary>
		/// Offline shows a network error. With boosters enabled (threshold reached, or training)
		/// the shop opens first. Otherwise the game launches at once with the animation aimed at
		/// the menu target. The boosters flag is stored on AccountManager before branching.
		/// </summary>
		public void LaunchGameOrShowShop()
		{
			AccountManager.Instance.gameStartedWithBoostersEnabled = (AccountManager.Instance.userAccount.gamesPlayedToShowBoosters >= AccountManager.Instance.neededGamesPlayedToShowBoosters || OfflineModeManager.IsTraining());
			
			if (OfflineModeManager.IsOffline())
			{
				ErrorHandler.DisplayMessage(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcOperationFailed),
				                            LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcCheckErrorNetworkError));
			}
			else if (AccountManager.Instance.gameStartedWithBoostersEnabled)
			{
				ShowShop();
			}
			else
			{
				GoOutTargetTransform = GoOutMenuTargetTransform;
				
				// Outside training, a player with no enerdjinns and no bonus is offered the bonus,
				// but the launch still proceeds, and CheckUserAccount later checks the combined
				// balance.
				if (!OfflineModeManager.IsTraining() && AccountManager.Instance.userAccount.enerdjinns <= 0 && AccountManager.Instance.userAccount.enerdjinnsBonus <= 0)
				{
					InAppPurchases.Instance.AskForEnerdjinnsBonus(false);
				}
				
				LaunchGame();
			}
		}
		
		/// <summary>
		/// Blocks clicks and shows a loading box. In training it launches directly; otherwise it
		/// enters the chain CheckGameVersion, CheckGameVersionSucess, CheckUserAccount,
		/// CheckTransaction.
		/// </summary>
		public void LaunchGame()
		{
			if (OfflineModeManager.IsOffline())
			{
				ErrorHandler.DisplayMessage(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcOperationFailed),
				                            LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcCheckErrorNetworkError));
			}
			else
			{
				clickBlocker.SetActive(true);
				
				if (GlobalGameSettingsManager.Instance != null && GlobalGameSettingsManager.Instance.m_startMenuWithShop)
				{
					// The start-with-shop flag is cleared so that returning to the menu does not
					// run the play path again from _ShowMenu.
					GlobalGameSettingsManager.Instance.m_startMenuWithShop = false;
				}
				
				PopupBoosterFailure.RemoveFailureBooster();

				// The box handle is kept in m_popupCall so that every later callback can close it.
				m_popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.LoginLoaderDefault), 0);
				
				if (OfflineModeManager.IsTraining())
				{
					PopUpToolsManager.Instance.CancelOrClosePopUp(m_popupCall);
					LaunchPreloadedGame();
				}
				else
				{							
					CheckGameVersion();
				}
			}
		}
		
		/// <summary>
		/// Runs after spending succeeds. It closes the loading box and increments the games-played
		/// counter on the server. On success it waits one second before starting the departure
		/// animation.
		/// </summary>
		void CheckTransaction()
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(m_popupCall);
			AccountManager.Instance.SetGamesPlayedToShowBoosters(AccountManager.Instance.userAccount.gamesPlayedToShowBoosters + 1,
			    onSuccess:   delegate()
			    {
					Invoke("WaitAndLaunchGameAnimation", 1f);
				},
			    onError:   delegate (string _errorMessage)
			    {
					ShowLaunchGameButton(m_popupCall);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGameTitle),_errorMessage);
				}			
				);
		}
		
		void CheckUserAccount()
		{
			int totalBoostersPrice = shopActions.TotalTokens;
			// A negative token total is treated as zero tokens to spend.
			totalBoostersPrice = Mathf.Max(0, totalBoostersPrice);

			
			// Enerdjinns and bonus are summed, so 0 regular and 1 bonus still passes. Tokens are
			// checked only after this.
			if (AccountManager.Instance.userAccount.enerdjinns + AccountManager.Instance.userAccount.enerdjinnsBonus <= 0)
			{
				ShowLaunchGameButton(m_popupCall);
				InAppPurchases.Instance.AskForEnerdjinnsBonus(true);
			}
			else if (AccountManager.Instance.userAccount.boosterTokens < totalBoostersPrice)
			{
				ShowLaunchGameButton(m_popupCall);
				InAppPurchases.Instance.AskForBoosterTokens(true);
			}
			else
			{
				// The start time is written first, and spending happens only if that write
				// succeeds. Either failure restores the play button and shows the cannot-start
				// message.
				AccountManager.Instance.WriteStartGameDateTime(
				onSuccess:   delegate()
				{
					AccountManager.Instance.UserSpendsEnerdjinnAndBoosterTokens(totalBoostersPrice,
						onSuccess:   new SuccessDelegate(CheckTransaction),
						onError:   delegate (string _errorMessage)
						{
							ShowLaunchGameButton(m_popupCall);
							ErrorHandler.AddErrorData("errmsg",_errorMessage);
							ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGameTitle),LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGame));
						}			
						);
					},
				onError:   delegate (string error)
					{
						ShowLaunchGameButton(m_popupCall);
						ErrorHandler.AddErrorData("errmsg",error);
						ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGameTitle),LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGame));
					}			
				);
			}
		}

		void CheckGameVersion()
		{
			// Success continues the launch, CheckGameVersionNew only restores the play button, and
			// failure offers a retry dialog.
			AccountManager.Instance.CheckVersionMin(new SuccessDelegate(CheckGameVersionSucess), new SuccessDelegate(CheckGameVersionNew), new ErrorDelegate(CheckGameVersionFail));
		}

		void CheckGameVersionSucess()
		{
			AccountManager.Instance.GetUserAccount(
				onSuccess:   new SuccessDelegate(CheckUserAccount),
				onError:   delegate (string _errorMessage)
				{
					ShowLaunchGameButton(m_popupCall);
					ErrorHandler.AddErrorData("errmsg",_errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantStartGameTitle),LocalizationManager.Get(AccountManager.Instance.localizationKeys.GetProfileFail));
				}			
			);
		}

		void CheckGameVersionNew()
		{
			ShowLaunchGameButton(m_popupCall);
		}

		void CheckGameVersionFail(string _errorMessage)
		{
			string title = LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcErrorTitle);
			string message = string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcCheckErrorNetworkError), _errorMessage);
			// The confirm delegate reruns CheckGameVersion while the loading box and click blocker
			// stay in place; the cancel delegate restores the play button.
			List<EventDelegate> delegates = new List<EventDelegate>() {new EventDelegate(CheckGameVersion)};
			string cancelText = LocalizationManager.Get(AccountManager.Instance.localizationKeys.Retry);
			List<EventDelegate> cancelDelegates = new List<EventDelegate>() {new EventDelegate(() =>
				{
					ShowLaunchGameButton(m_popupCall);
				}
			)};

			ErrorHandler.DisplayMessageWithChoices(title, message, delegates, cancelText, cancelDelegates, LocalizationManager.Get(AccountManager.Instance.localizationKeys.No));
		}

		/// <summary>
		/// Skips straight to onSuccess when either animated object is missing or in training.
		/// Otherwise the energy icon flies to GoOutTargetTransform over one second and the
		/// particles burst. Then one token coroutine starts per spent token; with no tokens,
		/// onSuccess runs right after the burst.
		/// </summary>
		protected void LaunchGameAnimation(SuccessDelegate onSuccess)
		{
			clickBlocker.SetActive(true);

			if (EnerdjinnsGoOut == null || TokensGoOut == null || OfflineModeManager.IsTraining())
			{
				onSuccess();
				return;
			}

			EnerdjinnsGoOut.transform.position = EnerdjinnsIcon.position;
			// GoOutTargetTransform must already be set by ShowShop or LaunchGameOrShowShop.
			ParticuleGoOut.transform.position = GoOutTargetTransform.position;
			EnerdjinnsGoOut.SetActive(true);

			TweenPosition tween = TweenPosition.Begin(EnerdjinnsGoOut, 1f, GoOutTargetTransform.position);
			tween.method = UITweener.Method.EaseOut;
			tween.PlayForward();
			tween.SetOnFinished(delegate
			{
				EnerdjinnsGoOut.SetActive(false);
				ParticuleGoOut.Emit(100);
				if (ParticuleGoOutSound)
					ParticuleGoOutSound.Play();
				if (shopActions.TotalTokens > 0)
				{
					// Token i starts after i/TotalTokens seconds, so all tokens leave within one
					// second. With 4 tokens the delays are 0.25, 0.5, 0.75 and 1.0, and only the
					// fourth is marked last.
					for (int i=1 ; i <= shopActions.TotalTokens ; i++)
					{
						StartCoroutine(LaunchBoosterTokenAnimation((float)i / shopActions.TotalTokens, onSuccess, (i == shopActions.TotalTokens)));
					}
				}
				else
				{
					onSuccess();
				}
			});
		}

		protected IEnumerator LaunchBoosterTokenAnimation(float delay, SuccessDelegate onSuccess, bool isLast = false)
		{
			yield return new WaitForSeconds(delay);

			// Clones the inactive TokensGoOut template under the same parent, places it at the
			// token icon and flies it to the target in 0.8 seconds.
			GameObject prefab = Instantiate(TokensGoOut) as GameObject;
			NGUITools.AddChildNoPrefab(TokensGoOut.transform.parent.gameObject, prefab);
			prefab.transform.position = BoosterTokensIcon.transform.position;
			prefab.SetActive(true);
			
			TweenPosition tween = TweenPosition.Begin(prefab, 0.8f, GoOutTargetTransform.position);
			tween.method = UITweener.Method.EaseOut;
			tween.SetOnFinished(delegate
			{
				Destroy(prefab);
				// Every token has the same flight time and the last has the longest delay, so it
				// lands last and onSuccess fires once.
				if (isLast)
				{
					ParticuleGoOut.Stop();
					ParticuleGoOut.Emit(100);
					if (BoosterGoOutEndSound)
						BoosterGoOutEndSound.Play();
					onSuccess();
				}
				else if (Time.time - BoosterGoOutTime > 0.15f)
				{
					if (BoosterGoOutSound)
						BoosterGoOutSound.Play();
					BoosterGoOutTime = Time.time;
				}
			});
		}
		
		protected void WaitAndLaunchGameAnimation()
		{
			LaunchGameAnimation(delegate()
			{
				// One more second passes after the animation before the preloaded scene is handed
				// over.
				Invoke("LaunchPreloadedGame", 1f);
			});
		}

		/// <summary>
		/// Restores interaction after a stopped launch by closing the given loading box and
		/// removing the click blocker.
		/// </summary>
		void ShowLaunchGameButton(PopUpToolsManager.CreateBoxCall _popupCall = null)
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(_popupCall);
			clickBlocker.SetActive(false);
		}
		
		public void ShowLoader(string loaderMessage = "")
		{
		}

		/// <summary>
		/// Runs on each login completion. It resets the install and choose-dream seen flags so
		/// those popups can show for the new account, then refreshes the account-dependent buttons.
		/// </summary>
		public void UpdateUserInfos()
		{
			AccountManager.Instance.bAlreadySeeInstallDjinnHouse = false;
			AccountManager.Instance.bAlreadySeeChooseDream = false;
			UpdateAvatarButton();
			UpdateLeaderboardButton();
			UpdateSideMenuButtons();
			AccountManager.Instance.UpdateCarteFidelite(profil.DisplayCarteFidelite);
		}

		public void UpdateSideMenuButtons()
		{
			if (AccountManager.Instance.isAnonymous)
			{
				// Anonymous users get no Djinnhouse button, and the tab's bottom edge moves 80
				// from its original offset.
				languetteMenuSideButtons.bottomAnchor.absolute = originalBottomAnchorSideMenuBG + 80;
				buttonDjinnHouse.SetActive(false);
			}
			else
			{
				languetteMenuSideButtons.bottomAnchor.absolute = originalBottomAnchorSideMenuBG;
				buttonDjinnHouse.SetActive(true);
			}
		}

		public void UpdateAvatarButton()
		{
			avatarButton.SetAvatar(AccountManager.Instance.userAccount.avatar);
		}

		public void ToggleDiscovery()
		{
			// An open is logged only when the panel goes from hidden to shown. Toggle's result
			// decides whether the back key is set to close the panel or its handler is removed.
			if (discoveryPanel.InHiddenState)
			{
				if (LogRequestManager.Instance != null)
				{
					LogRequestManager.Instance.SendLogPanelOpen("Discovery (MenuScene)");
				}
				if (AnalyticsManager.Instance != null)
				{
					AnalyticsManager.Instance.OpenPageEvents("Discovery (MenuScene)");
				}
			}
			if (discoveryPanel.Toggle(false))
			{
				AndroidKeysManager.PushMethod(new SuccessDelegate(ToggleDiscovery), true);
			}
			else
			{
				AndroidKeysManager.RemoveMethod(new SuccessDelegate(ToggleDiscovery));
			}
		}

		public void ToggleLeaderboard()
		{
			// Logging happens only when the leaderboard is currently hidden.
			if (GameLeaderboard.IsHidden)
			{
				if (LogRequestManager.Instance != null)
				{
					LogRequestManager.Instance.SendLogPanelOpen("Leaderboard (MenuScene)");
				}
				if (AnalyticsManager.Instance != null)
				{
					AnalyticsManager.Instance.OpenPageEvents("Leaderboard (MenuScene)");
				}
			}
			GameLeaderboard.OpenLeaderboard();
		}

		public void ToggleSettings()
		{
			GlobalGameSettingsManager.Toggle();
		}

		public void OpenRalverexWebsite()
		{
			AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteDreamProgress);
		}

		public void OpenDjinnhouse()
		{
			string message = LocalizationManager.Get(localizationKeys.PopupExitToDjinnHouse);
			List<EventDelegate> delegates = new List<EventDelegate> {new EventDelegate(() =>
				{
					if (LogRequestManager.Instance != null)
					{
						LogRequestManager.Instance.SendLog("Launch djinnhouse from MenuScene");
					}
					if (AnalyticsManager.Instance != null)
					{
						AnalyticsManager.Instance.GameLaunched("Djinnhouse");
					}
					AppDetector.LaunchOrProposeInstallDjinnHouse();
				}
			)};
			// Logging and launching happen only if the user confirms the yes/no box.
			PopUpTools.CreateYesNoBox(message, delegates);
		}

		public void HideLoader()
		{
			if (loaderTween != null)
				loaderTween.Hide(false);
		}
		
		public void LaunchGameFromShop()
		{
			CloseShop();
			ShowLoader();
		}
		
		public void ShowLogin()
		{
			// HideMenu also removes the logout back-key handler before the login panel appears.
			HideMenu();
			loginPanel.Show(false);
		}
		
		void OnDestroy()
		{
			// Unsubscribes so that a later login completion does not call into a destroyed menu.
			EventDelegate.Remove(AccountManager.Instance.OnLoginComplete, UpdateUserInfos);
		}
	}
}
