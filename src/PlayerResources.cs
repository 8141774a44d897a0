/*
 * Keeps the menu bar showing the account's crystals, enerdjinns and booster tokens, and animates
 * the resources a purchase adds. Start subscribes to AccountManager login and logout events, so
 * the labels and the booster bar refresh on login and the refresh loop stops on logout.
 * UpdateLabels reschedules itself every 0.9 seconds and reads AccountManager, DreamManager and
 * InAppPurchases. The enerdjinn countdown waits until a server-to-local clock offset has been
 * fetched. After a purchase, OnGetUserAccount prepares the reward overlay,
 * OnClosedPacksAfterPurchase plays it, and UpdateBuyingResources spawns flying icons until the
 * pack's count is reached, while UpdateLabels stands aside as long as
 * InAppPurchases.updateBuyingResources is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_Models;
using TELVOVIO.Engine;
using UnityEngine;


public class PlayerResources : Singleton<PlayerResources>
{
	/// <summary>
	/// Serializable holder of localization keys, in which each field defaults to a string equal to
	/// its own name.
	/// </summary>
	[Serializable]
	public class LocalizationKeys
	{
		[LocalizationKey]
		public string BuyBoosterTokensTitle = "BuyBoosterTokensTitle";

		[LocalizationKey]
		public string BuyBoosterTokensDescription = "BuyBoosterTokensDescription";

		[LocalizationKey]
		public string BuyEnerdjinnsBonusTitle = "BuyEnerdjinnsBonusTitle";

		[LocalizationKey]
		public string BuyEnerdjinnsBonusDescription = "BuyEnerdjinnsBonusDescription";

		[LocalizationKey]
		public string CantGetAchatsTitle = "CantGetAchatsTitle";

		[LocalizationKey]
		public string Retry = "Retry";

		[LocalizationKey]
		public string Cancel = "Cancel";

		[LocalizationKey]
		public string PlayerResourcesInfosOneDreamTicket = "PlayerResourcesInfosOneDreamTicket";

		[LocalizationKey]
		public string PlayerResourcesInfosDreamTicketCount = "PlayerResourcesInfosDreamTicketCount";

		[LocalizationKey]
		public string PlayerResourcesInfosCrystalBeforeNextTicket = "PlayerResourcesInfosCrystalBeforeNextTicket";

		[LocalizationKey]
		public string PlayerResourcesInfosCrystalsBeforeNextTicket = "PlayerResourcesInfosCrystalsBeforeNextTicket";

		[LocalizationKey]
		public string PlayerResourcesInfosNoDreamSet = "PlayerResourcesInfosNoDreamSet";

		[LocalizationKey]
		public string PlayerResourcesInfosCrystalsCount = "PlayerResourcesInfosCrystalsCount";
	}

	public PlayerResources.LocalizationKeys localizationKeys = new PlayerResources.LocalizationKeys();

	public GameObject crystalsObject;

	public GameObject enerdjinnObject;

	public GameObject boosterObject;

	public UISprite crystalsIcon;

	public UISprite enerdjinnIcon;

	public UISprite boosterIcon;

	public UILabel AccountCrystalsLabel;

	public UILabel AccountEnerdjinnsLabel;

	public UILabel AccountEnerdjinnsTimerLabel;

	public UILabel AccountBoostersLabel;

	public UILabel AccountDreamTokensLabel;

	public GameObject containerDreamTokens;

	public GameObject loaderNativePurchase;

	public GameObject panelPopupPacks;

	public GameObject AccountCrystalsBar;

	public GameObject AccountCrystalsJauge;

	public GameObject buyingPackOverlay;

	public ParticleSystem AccountCrystalsParticles;

	public GameObject prefabTicketPopup;

	public GameObject backgroundPacks;

	/// <summary>
	/// Guards the one-time server grant of the first booster balance; it is cleared on login and
	/// when that request fails, so the grant can be asked for again.
	/// </summary>
	private bool alreadyGaveBaseBalanceBoosters;

	/// <summary>
	/// Server time minus local UTC, added to DateTime.UtcNow to estimate the server's current time;
	/// a server at 12:00:05 and a local clock at 12:00:00 give +5 seconds.
	/// </summary>
	private TimeSpan deltaTimeWithServer;

	/// <summary>
	/// Set once the offset has been received; until then UpdateLabels shows no enerdjinn timer and
	/// keeps requesting the offset.
	/// </summary>
	private bool deltaTimeWithServerSet;

	/// <summary>
	/// True while a server time request is in flight, so repeated ticks do not start overlapping
	/// requests.
	/// </summary>
	private bool waitForDeltaTimeWithServer;

	public GameObject crystalInfosPopupPrefab;

	public UIAtlas resourceAtlas;

	/// <summary>
	/// Running total of resources animated so far for the current pack; it returns to 0 when it
	/// reaches the pack's count.
	/// </summary>
	public int animationNbBuyingResources;

	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		StartPlayerResources();
	}

	/// <summary>
	/// Refreshes the labels and booster bar now, then registers the same refreshes for each later
	/// login. transform.parent must carry a Tweener, because its shown callback re-animates the
	/// crystal bar. The crystal gauge starts at zero width only when a particle system is assigned,
	/// so the first DisplayCrystalsBar fills it from empty.
	/// </summary>
	public void StartPlayerResources()
	{
		if (Singleton<AccountManager>.Instance.IsLoggedIn)
		{
			ResetAlreadyGaveBaseBalanceBoosters();
		}
		StartUpdateLabels();
		DisplayBoosterBar();
		EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(ResetAlreadyGaveBaseBalanceBoosters));
		EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(StartUpdateLabels));
		EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(DisplayBoosterBar));
		EventDelegate.Add(Singleton<AccountManager>.Instance.OnLogoutComplete, new EventDelegate.Callback(StopUpdateLabels));
		EventDelegate.Add(transform.parent.GetComponent<Tweener>().callbackOnShown, new EventDelegate.Callback(OnCrystalsChanged));
		if (AccountCrystalsParticles != null)
		{
			AccountCrystalsParticles.gameObject.SetActive(false);
			AccountCrystalsJauge.transform.localScale = new Vector3(0f, 1f, 1f);
		}
		if (OfflineModeManager.IsDjinnHouse())
		{
			enerdjinnObject.SetActive(false);
			boosterObject.SetActive(false);
		}
	}

	/// <summary>
	/// Copies another sprite's anchors, shifting the top and bottom by a vertical offset; a source
	/// with bottom 10 and top 40, shifted by -60, gives bottom -50 and top -20.
	/// </summary>
	private void SetSpriteAnchors(UISprite _anchorsToSet, UISprite _fromAnchors, int _verticalAnchorOffset)
	{
		_anchorsToSet.bottomAnchor.absolute = _fromAnchors.bottomAnchor.absolute + _verticalAnchorOffset;
		_anchorsToSet.topAnchor.absolute = _fromAnchors.topAnchor.absolute + _verticalAnchorOffset;
		_anchorsToSet.leftAnchor.absolute = _fromAnchors.leftAnchor.absolute;
		_anchorsToSet.rightAnchor.absolute = _fromAnchors.rightAnchor.absolute;
	}

	private void ResetAlreadyGaveBaseBalanceBoosters()
	{
		alreadyGaveBaseBalanceBoosters = false;
	}

	/// <summary>
	/// Shows the booster bar in one of three cases. It stays hidden below the games-played
	/// threshold. Exactly at the threshold, with zero tokens and no grant yet, it asks the server
	/// for the base balance and shows the bar only in the success callback. In any other case it is
	/// shown at once. Anonymous users lose the crystal and dream-token rows, and the enerdjinn icon
	/// moves up into the crystal slot.
	/// </summary>
	private void DisplayBoosterBar()
	{
		if (OfflineModeManager.IsDjinnHouse())
		{
			return;
		}
		if (Singleton<AccountManager>.Instance.userAccount.gamesPlayedToShowBoosters < Singleton<AccountManager>.Instance.neededGamesPlayedToShowBoosters)
		{
			boosterObject.SetActive(value: false);
		}
		else if (!alreadyGaveBaseBalanceBoosters && Singleton<AccountManager>.Instance.userAccount.gamesPlayedToShowBoosters == Singleton<AccountManager>.Instance.neededGamesPlayedToShowBoosters && Singleton<AccountManager>.Instance.userAccount.boosterTokens == 0)
		{
			boosterObject.SetActive(value: false);
			alreadyGaveBaseBalanceBoosters = true;
			Singleton<AccountManager>.Instance.SetBaseBalanceFirstBoosterShopEnabled(delegate(int _boosterTokensWon)
			{
				// The help box appears only when tokens were actually won, but the bar is shown
				// either way once the server answers.
				if (_boosterTokensWon > 0)
					PopUpTools.CreateHelpBox(LocalizationManager.Get("TryBoostersTitle"), string.Format(LocalizationManager.Get("TryBoostersMessage"), _boosterTokensWon), Singleton<PlayerResources>.Instance.resourceAtlas, "ICO_JETON", true, Resources.Load("ShortPopUpPanel") as GameObject);
				boosterObject.SetActive(value: true);
			}, delegate(string _errorMessage)
			{
				// Clearing the flag lets the next DisplayBoosterBar call try the grant again.
				ResetAlreadyGaveBaseBalanceBoosters();
			});
		}
		else
		{
			boosterObject.SetActive(value: true);
		}
		if (Singleton<AccountManager>.Instance.isAnonymous)
		{
			crystalsObject.SetActive(value: false);
			SetSpriteAnchors(enerdjinnIcon, crystalsIcon, -5);
			SetSpriteAnchors(boosterIcon, enerdjinnIcon, -60);
			containerDreamTokens.SetActive(value: false);
		}
		else
		{
			crystalsObject.SetActive(value: true);
			SetSpriteAnchors(enerdjinnIcon, crystalsIcon, -60);
			SetSpriteAnchors(boosterIcon, enerdjinnIcon, -60);
		}
	}

	/// <summary>
	/// The flag is false here and true in OnDisable, so the subscription made while enabled is
	/// matched by a removal. The current state is applied at once, without waiting for a change.
	/// </summary>
	private void OnEnable()
	{
		OfflineModeManager.AddOfflineDelegate(OnSetOffline, false);
		OfflineModeManager.AddAnonymousDelegate(OnSetOffline, false);
		OnSetOffline();
	}

	private void OnDisable()
	{
		OfflineModeManager.AddOfflineDelegate(OnSetOffline, true);
		OfflineModeManager.AddAnonymousDelegate(OnSetOffline, true);
	}

	/// <summary>
	/// When offline or anonymous, the panel dims to 0.3 alpha and all three resource buttons are
	/// disabled; Djinn House mode leaves them untouched. The three child paths must exist, because
	/// a missing one makes Find return null.
	/// </summary>
	private void OnSetOffline()
	{
		if (OfflineModeManager.IsDjinnHouse())
		{
			return;
		}
		bool isRestricted = OfflineModeManager.IsOffline() || OfflineModeManager.IsAnonymous();
		GetComponent<UIPanel>().alpha = ((!isRestricted) ? 1f : 0.3f);
		transform.Find("Booster/BoosterCollider").GetComponent<UIButton>().isEnabled = !isRestricted;
		transform.Find("Energy/EnergyCollider").GetComponent<UIButton>().isEnabled = !isRestricted;
		transform.Find("Crystal/CrystalCollider").GetComponent<UIButton>().isEnabled = !isRestricted;
	}

	/// <summary>
	/// CancelInvoke runs first because every UpdateLabels call schedules the next one, and calling
	/// it without cancelling would start a second loop.
	/// </summary>
	public void StartUpdateLabels()
	{
		if (AccountCrystalsParticles != null)
		{
			AccountCrystalsParticles.gameObject.SetActive(false);
		}
		CancelInvoke("UpdateLabels");
		UpdateLabels();
	}

	public void StopUpdateLabels()
	{
		CancelInvoke("UpdateLabels");
	}

	/// <summary>
	/// StartCoroutine cannot run on an inactive GameObject, so the bar animation is skipped while
	/// the object is hidden.
	/// </summary>
	public void OnCrystalsChanged()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		StartCoroutine(DisplayCrystalsBar());
	}

	/// <summary>
	/// Allows only one request at a time. On success it stores the offset. On error it clears only
	/// the wait flag, so the next UpdateLabels tick asks again.
	/// </summary>
	public void GetDeltaTimeBetweenLocalAndServerTime()
	{
		if (!waitForDeltaTimeWithServer)
		{
			waitForDeltaTimeWithServer = true;
			Singleton<AccountManager>.Instance.ServerTime(delegate(DateTime _serverTime)
			{
				waitForDeltaTimeWithServer = false;
				deltaTimeWithServer = _serverTime - DateTime.UtcNow;
				deltaTimeWithServerSet = true;
			}, delegate(string _errorMessage)
			{
				waitForDeltaTimeWithServer = false;
			});
		}
	}

	public void UpdateLabels()
	{
		// The next tick is scheduled before the early-return checks, so the loop keeps running
		// even while updates are skipped.
		Invoke("UpdateLabels", 0.9f);
		// Skips the update during a purchase animation, while inactive, or when InAppPurchases or
		// AccountManager is missing.
		if (Singleton<InAppPurchases>.Instance == null || (Singleton<InAppPurchases>.Instance != null && Singleton<InAppPurchases>.Instance.updateBuyingResources) || !base.gameObject.activeInHierarchy || !(Singleton<AccountManager>.Instance != null))
		{
			return;
		}
		if (Singleton<DreamManager>.Instance.dream == null)
		{
			Singleton<DreamManager>.Instance.dream = Singleton<DreamManager>.Instance.GetDreamByID((int)Singleton<AccountManager>.Instance.userAccount.chosenDream);
		}
		if (AccountCrystalsLabel != null && containerDreamTokens != null)
		{
			// Crystal progress comes from the raw crystal count, and the dream-token counter is
			// shown only when the progress has a positive price.
			DorrolixCrystalProgressByDream crystalProgress = AccountManager.DorrolixCrystalsBarProgress((int)Singleton<AccountManager>.Instance.userAccount.dorrolixCrystals);
			AccountCrystalsLabel.text = crystalProgress.crystalProgressText;
			if (crystalProgress.price > 0)
			{
				containerDreamTokens.SetActive(value: true);
				AccountDreamTokensLabel.text = crystalProgress.dreamTokens.ToString();
			}
			else
			{
				containerDreamTokens.SetActive(value: false);
			}
		}
		AccountEnerdjinnsTimerLabel.text = string.Empty;
		if (AccountEnerdjinnsLabel != null)
		{
			AccountEnerdjinnsLabel.text = Singleton<AccountManager>.Instance.UserEnerdjinnsString();
			if (deltaTimeWithServerSet)
			{
				// A countdown is needed only when a last-update time exists and enerdjinns are not
				// at the maximum.
				if (!string.IsNullOrEmpty(Singleton<AccountManager>.Instance.userAccount.lastEnerdjinnsUpdate) && Singleton<AccountManager>.Instance.userAccount.enerdjinns != Singleton<AccountManager>.Instance.enerdjinnsMaxNumber)
				{
					DateTime lastUpdate = CloudBuilderManager.IsoStringToDateTime(Singleton<AccountManager>.Instance.userAccount.lastEnerdjinnsUpdate);
					// With a 10-minute regen wait, a last update at 12:00:00 and a server time of
					// 12:03:30, elapsed is 3:30 and remaining is 6:30, so the label reads "06:30".
					DateTime serverNow = DateTime.UtcNow.Add(deltaTimeWithServer);
					TimeSpan elapsed = serverNow - lastUpdate;
					TimeSpan regenDelay = new TimeSpan(0, (int)Singleton<AccountManager>.Instance.enerdjinnsRegenWaitMinutes, 0);
					TimeSpan remaining = lastUpdate + regenDelay - serverNow;
					if (elapsed < regenDelay && Singleton<AccountManager>.Instance.userAccount.enerdjinns < Singleton<AccountManager>.Instance.enerdjinnsMaxNumber)
					{
						AccountEnerdjinnsTimerLabel.text = remaining.Minutes.ToString().FillWithZeros(2) + ":" + remaining.Seconds.ToString().FillWithZeros(2);
					}
					else
					{
						AccountEnerdjinnsTimerLabel.text = string.Empty;
					}
					// Asks the server to apply regeneration once the countdown has run out below
					// the maximum, or whenever the count is above the maximum. This check runs
					// again on every tick.
					if ((Singleton<AccountManager>.Instance.userAccount.enerdjinns < Singleton<AccountManager>.Instance.enerdjinnsMaxNumber && remaining <= new TimeSpan(0, 0, 0)) || Singleton<AccountManager>.Instance.userAccount.enerdjinns > Singleton<AccountManager>.Instance.enerdjinnsMaxNumber)
					{
						Singleton<AccountManager>.Instance.CheckEnerdjinnsRegen(null, OnErrorEnerdjinnsUpdated);
					}
				}
			}
			else
			{
				AccountEnerdjinnsTimerLabel.text = string.Empty;
				GetDeltaTimeBetweenLocalAndServerTime();
			}
		}
		if (AccountBoostersLabel != null)
		{
			AccountBoostersLabel.text = Singleton<AccountManager>.Instance.UserBoosterTokensString();
		}
	}

	/// <summary>
	/// Animates only the gauge's x scale toward the current dream's next-ticket fraction. A missing
	/// dream yields a zero vector, so the gauge empties. Because t grows by deltaTime*2, the lerp
	/// takes about half a second, after which the scale is set exactly to the target.
	/// </summary>
	private IEnumerator DisplayCrystalsBar()
	{
		if (OfflineModeManager.IsAnonymous())
		{
			yield break;
		}
		// A missing DreamManager or dream gives Vector3.zero.
		Vector3 percent = (!(Singleton<DreamManager>.Instance != null) || !(Singleton<DreamManager>.Instance.dream != null)) ? Vector3.zero : Singleton<DreamManager>.Instance.dream.PourcentNextTicket;
		if (percent == Vector3.zero)
		{
			percent.y = 1f;
			percent.z = 1f;
		}
		if (Mathf.Abs(percent.x - AccountCrystalsJauge.transform.localScale.x) > float.Epsilon)
		{
			if (AccountCrystalsParticles != null)
			{
				AccountCrystalsParticles.gameObject.SetActive(true);
				AccountCrystalsParticles.Play();
			}
			Transform jauge = AccountCrystalsJauge.transform;
			Vector3 currentScale = jauge.localScale;
			float t = 0f;
			float startScaleX = currentScale.x;
			float destScaleX = percent.x;
			while (t < 1f)
			{
				currentScale.x = Mathf.Lerp(startScaleX, destScaleX, t);
				jauge.localScale = currentScale;
				t += Time.deltaTime * 2f;
				yield return null;
			}
			currentScale.x = percent.x;
			jauge.localScale = currentScale;
			// One extra frame passes before the particles stop.
			yield return null;
			if (AccountCrystalsParticles != null)
			{
				AccountCrystalsParticles.Stop();
			}
		}
	}

	/// <summary>
	/// Errors are ignored; the next UpdateLabels tick evaluates the regen condition again.
	/// </summary>
	private void OnErrorEnerdjinnsUpdated(string _errorMessage)
	{
	}

	/// <summary>
	/// Removes the callbacks Start added and clears the stored singleton instance. The parent
	/// Tweener is looked up defensively, because the parent may already be gone during destruction.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(ResetAlreadyGaveBaseBalanceBoosters));
		EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(StartUpdateLabels));
		EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(DisplayBoosterBar));
		EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLogoutComplete, new EventDelegate.Callback(StopUpdateLabels));
		Tweener parentTweener = (transform.parent != null) ? transform.parent.GetComponent<Tweener>() : null;
		if (parentTweener != null)
		{
			EventDelegate.Remove(parentTweener.callbackOnShown, new EventDelegate.Callback(OnCrystalsChanged));
		}
		m_instance = null;
	}

	/// <summary>
	/// Spawns one flying icon per call from a hidden template. Each call advances the count by a
	/// step of 1 when the pack has at most 15 items, otherwise by nb/15, and reschedules itself.
	/// With nb 100, the step is 6 and the interval is 1/15 s, so 17 calls reach 102; with nb 10,
	/// there are 10 calls 0.1 s apart.
	/// </summary>
	protected void UpdateBuyingResources()
	{
		GameObject resourceAnimation = NGUITools.AddChildNoPrefab(buyingPackOverlay, UnityEngine.Object.Instantiate(buyingPackOverlay.transform.Find("ContainerReward/PrefabResourceAnimation").gameObject) as GameObject);
		Transform target = null;
		if (Singleton<InAppPurchases>.Instance.buyingPack.type == Pack.Type.booster)
		{
			resourceAnimation.GetComponent<UISprite>().spriteName = "ICO_JETON";
			target = buyingPackOverlay.transform.Find("ContainerReward/TargetBoosterTokens");
		}
		else
		{
			resourceAnimation.GetComponent<UISprite>().spriteName = "8_IconEnergy";
			target = buyingPackOverlay.transform.Find("ContainerReward/TargetEnerdjinns");
		}
		int step = ((Singleton<InAppPurchases>.Instance.buyingPack.nb <= 15) ? 1 : (Singleton<InAppPurchases>.Instance.buyingPack.nb / 15));
		animationNbBuyingResources += step;
		UILabel counterLabel = buyingPackOverlay.transform.Find("ContainerReward/Label").GetComponent<UILabel>();
		// Spaces are stripped so that a label formatted with thousand separators still parses. The
		// overlay counter counts down by the step and never drops below 0.
		counterLabel.text = Mathf.Max(int.Parse(counterLabel.text.Replace(" ", string.Empty)) - step, 0).ToString();
		resourceAnimation.GetComponent<TweenPosition>().from = buyingPackOverlay.transform.Find("ContainerReward/Resource").localPosition;
		resourceAnimation.GetComponent<TweenPosition>().to = target.localPosition;
		resourceAnimation.SetActive(value: true);
		BindCallbackOnResourceArrive(resourceAnimation, animationNbBuyingResources, Singleton<InAppPurchases>.Instance.buyingPack);
		// Once all resources have been sent, it hides the overlay, resets the counter, and clears
		// updateBuyingResources so UpdateLabels resumes. It then drops the pack and asks
		// InAppPurchases to close the reward after 2 seconds.
		if (animationNbBuyingResources >= Singleton<InAppPurchases>.Instance.buyingPack.nb)
		{
			Singleton<InAppPurchases>.Instance.purchaseOverlay.SetActive(value: false);
			animationNbBuyingResources = 0;
			Singleton<InAppPurchases>.Instance.updateBuyingResources = false;
			Singleton<InAppPurchases>.Instance.buyingPack.launchPurchaseResult = null;
			Singleton<InAppPurchases>.Instance.buyingPack = null;
			Singleton<InAppPurchases>.Instance.Invoke("ClosePurchaseReward", 2f);
		}
		else
		{
			Invoke("UpdateBuyingResources", 1f / ((Singleton<InAppPurchases>.Instance.buyingPack.nb <= 15) ? Singleton<InAppPurchases>.Instance.buyingPack.nb : 15));
		}
	}

	/// <summary>
	/// Unsubscribes itself so it runs once per purchase. It then restarts the reward's scale tween
	/// and, when that tween finishes, starts the icon loop. onFinished is replaced rather than
	/// added to, so handlers from earlier purchases do not pile up.
	/// </summary>
	protected void OnClosedPacksAfterPurchase()
	{
		Singleton<InAppPurchases>.Instance.containerPack.callbackOnHidden.Remove(new EventDelegate(OnClosedPacksAfterPurchase));
		buyingPackOverlay.SetActive(value: true);
		buyingPackOverlay.GetComponent<UIWidget>().alpha = 1f;
		buyingPackOverlay.transform.Find("ContainerReward").GetComponent<TweenScale>().ResetToAbsoluteBeginning();
		buyingPackOverlay.transform.Find("ContainerReward").GetComponent<TweenScale>().PlayForward();
		buyingPackOverlay.transform.Find("ContainerReward").GetComponent<TweenScale>().onFinished = new List<EventDelegate>
		{
			new EventDelegate(UpdateBuyingResources)
		};
	}

	/// <summary>
	/// Fades the overlay out and deactivates it when the fade ends; the handler list is replaced,
	/// so only this deactivation runs.
	/// </summary>
	public void ClosePurchaseRewards()
	{
		buyingPackOverlay.GetComponent<TweenAlpha>().ResetToAbsoluteBeginning();
		buyingPackOverlay.GetComponent<TweenAlpha>().PlayForward();
		buyingPackOverlay.GetComponent<TweenAlpha>().onFinished = new List<EventDelegate>
		{
			new EventDelegate(delegate
			{
				buyingPackOverlay.SetActive(value: false);
			})
		};
	}

	/// <summary>
	/// Needs InAppPurchases.buyingPack to be set. The overlay counter is set to the full pack size,
	/// and the bar label is reset to the pre-purchase amount so it can count up. For enerdjinns,
	/// that amount is shown as "current + before". The animation waits until the pack container is
	/// hidden.
	/// </summary>
	public void OnGetUserAccount()
	{
		buyingPackOverlay.transform.Find("ContainerReward/Label").GetComponent<UILabel>().text = Singleton<InAppPurchases>.Instance.buyingPack.nb.ToString().MakeThousandSeparations();
		if (Singleton<InAppPurchases>.Instance.buyingPack.type == Pack.Type.booster)
		{
			Singleton<AnalyticsManager>.Instance.BuyBoostersTokens(Singleton<InAppPurchases>.Instance.buyingPack, Singleton<InAppPurchases>.Instance.popupProposed);
			if (Singleton<PlayerResources>.Instance != null)
			{
				Singleton<PlayerResources>.Instance.AccountBoostersLabel.text = Singleton<InAppPurchases>.Instance.resourceBeforeBuy.ToString().MakeThousandSeparations();
			}
			buyingPackOverlay.transform.Find("ContainerReward/Resource").GetComponent<UISprite>().spriteName = "ICO_JETON";
			buyingPackOverlay.transform.Find("ContainerReward/TargetBoosterTokens").gameObject.SetActive(value: true);
			buyingPackOverlay.transform.Find("ContainerReward/TargetEnerdjinns").gameObject.SetActive(value: false);
		}
		else
		{
			Singleton<AnalyticsManager>.Instance.BuyEnerdjinns(Singleton<InAppPurchases>.Instance.buyingPack, Singleton<InAppPurchases>.Instance.popupProposed);
			if (Singleton<PlayerResources>.Instance != null)
			{
				Singleton<PlayerResources>.Instance.AccountEnerdjinnsLabel.text = Singleton<AccountManager>.Instance.userAccount.enerdjinns.ToString().MakeThousandSeparations() + " + " + Singleton<InAppPurchases>.Instance.resourceBeforeBuy.ToString().MakeThousandSeparations();
			}
			buyingPackOverlay.transform.Find("ContainerReward/Resource").GetComponent<UISprite>().spriteName = "8_IconEnergy";
			buyingPackOverlay.transform.Find("ContainerReward/TargetBoosterTokens").gameObject.SetActive(value: false);
			buyingPackOverlay.transform.Find("ContainerReward/TargetEnerdjinns").gameObject.SetActive(value: true);
		}
		Singleton<InAppPurchases>.Instance.containerPack.callbackOnHidden.Add(new EventDelegate(OnClosedPacksAfterPurchase));
	}

	/// <summary>
	/// nbResources is captured when the icon spawns. On arrival, the label shows resourceBeforeBuy
	/// plus that count, capped at resourceBeforeBuy plus the pack size. With 20 before, a pack of
	/// 100 and a 17th icon carrying 102, the label shows min(122, 120) = 120. The icon is then
	/// destroyed.
	/// </summary>
	protected void BindCallbackOnResourceArrive(GameObject prefab, int nbResources, Pack pack)
	{
		prefab.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(delegate
		{
			int displayedCount = Mathf.Min(Singleton<InAppPurchases>.Instance.resourceBeforeBuy + nbResources, Singleton<InAppPurchases>.Instance.resourceBeforeBuy + pack.nb);
			if (pack.type == Pack.Type.booster)
			{
				AccountBoostersLabel.text = displayedCount.ToString().MakeThousandSeparations();
			}
			else
			{
				AccountEnerdjinnsLabel.text = Singleton<AccountManager>.Instance.userAccount.enerdjinns.ToString().MakeThousandSeparations() + " + " + displayedCount.ToString().MakeThousandSeparations();
			}
			UnityEngine.Object.Destroy(prefab);
		}));
	}

	/// <summary>
	/// Logs a page event when analytics is present, then opens the crystal info prefab as a dialog
	/// with empty texts.
	/// </summary>
	public void OpenCrystalInfos()
	{
		if (Singleton<AnalyticsManager>.Instance != null)
		{
			Singleton<AnalyticsManager>.Instance.OpenPageEvents("Ralverex Crystals infos (MenuScene)");
		}
		PopUpTools.CreateDialogBox(string.Empty, string.Empty, null, null, null, string.Empty, true, crystalInfosPopupPrefab);
	}
}
