/*
 * Offers a failure booster in a popup, paid with booster tokens except in training mode. Toggle
 * and Show load the popup into the static m_instance, store the caller's apply and cancel
 * callbacks and register Cancel for the Android back key. Jouer spends the price or opens in-app
 * purchases; on success a token countdown, AnimationApply and Apply run in turn through invokes,
 * adding the booster to the selected boosters and hiding the popup. The static used flag stops the
 * offer after one purchase, and onTransaction blocks repeated presses while a step is pending.
 */
using System.Collections;
using UnityEngine;
using TELVOVIO.ClanOfTheCloud;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine
{
	public class PopupBoosterFailure  : Singleton<PopupBoosterFailure>
	{
        /// <summary>
        /// Holds the open popup; null means none is shown, and DestroyPause resets it.
        /// </summary>
        public static PopupBoosterFailure m_instance;

		public EventDelegate onApply;
		public EventDelegate onCancel;

		
		/// <summary>
		/// Set only by Apply in this class, after which Show goes straight to the cancel callback.
		/// </summary>
		public static bool used;

		
		[HideInInspector]
		public Booster booster;
		
		public Tweener tweenerPopup;
		public UILabel txtTitle;
		public UILabel txtDescription;
		public UILabel txtTokenPrice;
		public UISprite spriteBooster;
		public GameObject containerUserBoosterTokens;
		public UILabel txtUserBoosterTokens;
        public GameObject prefabToken;

        public bool onTransaction;

        public UIWidget[] widgetsToDisappear;
        public TweenScale tweenScale;
        public UIWidget labelBtnValid;
		public GameObject txtBoosterTokens;
		public GameObject iconBoosterTokens;

		public int startBoosterTokens = 2000;
		/// <summary>
		/// Balance snapshot taken when shown; the token countdown subtracts the price from it.
		/// </summary>
		public int startTokens;

		public static void Toggle(SuccessDelegate _onApply = null, SuccessDelegate _onCancel = null)
		{
			// Outside training, players who have not played more games than the threshold get no
			// popup; the cancel callback runs so the caller can go on.
			if(!OfflineModeManager.IsTraining() && Singleton<AccountManager>.Instance.userAccount.gamesPlayedToShowBoosters <= Singleton<AccountManager>.Instance.neededGamesPlayedToShowBoosters)
			{
				if(_onCancel != null)
					_onCancel();
				return;
			}
			if(m_instance == null)
				Show(_onApply, _onCancel);
			else
				m_instance.Cancel();
		}

		public static void RemoveFailureBooster()
		{
			Booster failureBooster = MenuParameters.Get().boosterParams.FailureBooster;
			Singleton<BoosterManager>.Instance.SelectedBoosters.Remove(failureBooster);
		}

		static void Show(SuccessDelegate _onApply, SuccessDelegate _onCancel)
		{
			// A popup already used, or a missing apply callback, ends in the cancel callback
			// without loading anything.
			if(used || _onApply == null)
			{
				if(_onCancel != null)
					_onCancel();
				return;
			}

			if(Singleton<AnalyticsManager>.Instance != null)
			{
				Singleton<AnalyticsManager>.Instance.OpenPageEvents("Booster Failure");
			}

			Booster FailureBooster = MenuParameters.Get().boosterParams.FailureBooster;
			if(FailureBooster == null)
			{
				if(_onCancel != null)
					_onCancel();
				return;
			}

			GameObject resource = ResourcesManager.Load("PopupBoosterFailure") as GameObject;
			if (resource != null)
			{
				m_instance = UnifiedUIRootTools.AddChild(resource).GetComponent<PopupBoosterFailure>();
				m_instance.gameObject.SetActive(true);
				m_instance.tweenerPopup.Show();
				AndroidKeysManager.PushMethod(m_instance.Cancel);
				if(_onApply != null)
					m_instance.onApply = new EventDelegate(()=> { _onApply(); });
				if(_onCancel != null)
					m_instance.onCancel = new EventDelegate(()=> { _onCancel(); });

				m_instance.booster = FailureBooster;
				m_instance.startTokens = GetAccountBoosterTokens();
				m_instance.txtUserBoosterTokens.text = GetAccountBoosterTokens().ToString().MakeThousandSeparations();
				// With a RemotePrice of -1 the popup just created is torn down: the back-key
				// handler is removed, the object destroyed and the cancel callback run.
				if(FailureBooster != null && FailureBooster.RemotePrice != -1)
				{
					m_instance.txtDescription.text = FailureBooster.Infos;
					m_instance.txtTokenPrice.text = FailureBooster.RemotePrice.MakeThousandSeparations();
					m_instance.spriteBooster.atlas = MenuParameters.Get().boosterParams.m_atlas;
					m_instance.spriteBooster.spriteName = m_instance.booster.m_sprite;
				}
				else
				{
					AndroidKeysManager.RemoveMethod(m_instance.Cancel);
					DestroyPause();
					if(_onCancel != null)
						_onCancel();
					return;
				}

				// In training no tokens are spent, so the price, icon and balance are hidden and
				// the button label's left anchor is set to relative 0.
				if(OfflineModeManager.IsTraining())
				{
					m_instance.labelBtnValid.leftAnchor.relative = 0;
					m_instance.txtBoosterTokens.gameObject.SetActive(false);
					m_instance.iconBoosterTokens.SetActive(false);
					m_instance.containerUserBoosterTokens.SetActive(false);
				}
			}
			else
			{
				if(_onCancel != null)
					_onCancel();
			}
		}

		public static int GetAccountBoosterTokens()
		{
			if(Singleton<AccountManager>.Instance != null && Singleton<AccountManager>.Instance.IsLoggedIn)
				return Singleton<AccountManager>.Instance.userAccount.boosterTokens;
			return 0;
		}
		public void UpdateBoosterTokensAmount()
		{
			txtUserBoosterTokens.text = GetAccountBoosterTokens().ToString().MakeThousandSeparations();
		}

		void ShowErrorBuyBoosters(string reason)
		{
		}

		public void Jouer()
		{
            // Blocks double presses; a spend error or closing the purchase popup clears the flag
            // again.
            if(onTransaction)
                return;
            onTransaction = true;
			if(OfflineModeManager.IsTraining())
			{
				AnimationApply();
			}
			else
			{
				CheckUserAccount();
			}
		}

		void CheckUserAccount()
		{
			// Negative prices are clamped to 0, so such a booster is always affordable.
			ObscuredInt price = booster.RemotePrice;
			price = Mathf.Max(0, price);
			if(Singleton<AccountManager>.Instance.userAccount.boosterTokens < price)
			{
				OpenInAppPurchases();
			}
			else
			{
				// The spend continues in CheckTransaction on success or
				// OnErrorUserSpendBoosterTokens on failure.
				containerUserBoosterTokens.SetActive(true);
				Singleton<AccountManager>.Instance.UserSpendsBoosterTokensInGame(price, CheckTransaction, OnErrorUserSpendBoosterTokens);
			}
		}

		void OnErrorUserSpendBoosterTokens(string _errorMessage)
		{
			// Clearing the flag lets the player press Jouer or Cancel again after the error
			// message.
			onTransaction = false;
			ShowErrorBuyBoosters("ERROR SPEND BOOSTER TOKENS : " + _errorMessage);
			ErrorHandler.AddErrorData("errmsg", _errorMessage);

			ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGameTitle), LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGame), null);
		}

		void OpenInAppPurchases()
		{
			if (Singleton<InAppPurchases>.Instance == null)
			{
				GameObject resource = ResourcesManager.Load("PlayerResources") as GameObject;
				if (resource != null)
				{
					UnifiedUIRootTools.AddChild(resource.GetComponent<PlayerResources>().panelPopupPacks);
				}
			}
			// The close callback clears onTransaction and refreshes the balance so the player can
			// retry after buying tokens.
			Singleton<InAppPurchases>.Instance.OnClosePopup.Add(new EventDelegate(delegate()
			{
				OnCloseInAppPurchase();
			}));
			Singleton<InAppPurchases>.Instance.AskForBoosterTokens(true);
		}

		void OnCloseInAppPurchase()
		{
			onTransaction = false;
			UpdateBoosterTokensAmount();
		}

		void CheckTransaction()
		{
		    StartCoroutine(AnimationBoosterTokens(booster.RemotePrice));
        }

        /// <summary>
        /// Each call spawns one token, shows startTokens - price + nb and restarts itself with nb -
        /// 1 after 0.02 s. With startTokens 10 and price 3 the label reads 10, 9, 8, then
        /// AnimationApply runs 1.5 s later and shows the account balance.
        /// </summary>
        IEnumerator AnimationBoosterTokens(int nb)
        {
            if(nb > 0)
            {
                GameObject token = UnifiedUIRootTools.AddChild(prefabToken);
                token.SetActive(true);
                token.transform.parent = transform;

                txtUserBoosterTokens.text = (startTokens - booster.RemotePrice + nb).ToString().MakeThousandSeparations();
                yield return new WaitForSeconds(.02f);
                StartCoroutine(AnimationBoosterTokens(nb - 1));
            }
            else
            {
                Invoke("AnimationApply", 1.5f);
            }
		}

        /// <summary>
        /// Reached directly in training mode, where nothing is spent. RemoveFailureBooster undoes
        /// the Add below; Apply waits 2 s so the widget fades can finish.
        /// </summary>
        public void AnimationApply()
		{
			txtUserBoosterTokens.text = GetAccountBoosterTokens().ToString().MakeThousandSeparations();
			tweenScale.PlayForward();
			Singleton<BoosterManager>.Instance.SelectedBoosters.Add(booster);
			if(Singleton<AnalyticsManager>.Instance)
			{
				Singleton<AnalyticsManager>.Instance.BoosterUsed(booster.m_type, booster.RemotePrice, "Failure");
			}

			foreach(UIWidget widget in widgetsToDisappear)
			{
				StartCoroutine(DisappearWidget(widget));
			}
			Invoke("Apply", 2f);
        }

		IEnumerator DisappearWidget(UIWidget widget)
		{
			// Alpha drops by the frame time each frame, so a fully opaque widget fades out in
			// about one second.
			while(widget.color.a > 0)
			{
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, widget.color.a-Time.deltaTime);
				yield return null;
			}
		}

        void Apply()
		{
			used = true;
			AndroidKeysManager.RemoveMethod(Cancel);
			// Callbacks are queued before Hide so they fire when the hide tween ends, with onApply
			// queued ahead of DestroyPause.
			tweenerPopup.callbackOnHidden.Add(onApply);
			tweenerPopup.callbackOnHidden.Add(new EventDelegate(()=> { DestroyPause(); }));
			tweenerPopup.Hide();
		}

		public void Cancel()
		{
            if(onTransaction)
                return;
            // Setting the flag also blocks Jouer while the popup is hiding.
            onTransaction = true;
			
			AndroidKeysManager.RemoveMethod(Cancel);
			tweenerPopup.callbackOnHidden.Add(onCancel);
			tweenerPopup.callbackOnHidden.Add(new EventDelegate(()=> { DestroyPause(); }));
			tweenerPopup.Hide();
		}

		static void DestroyPause()
		{
			// Expects m_instance to be set; clearing it lets the next Toggle show a fresh popup.
			UnifiedUIRootTools.RemoveChild(m_instance.gameObject);
			m_instance = null;
		}
	}
}
