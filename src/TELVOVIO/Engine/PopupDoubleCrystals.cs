/*
 * Offers to double the end-game crystal reward for booster tokens. Show needs the static
 * endGameMultiplierJson and scoreScreenInstance set beforehand; it loads the popup, shows price
 * and balance and snapshots the balance. ButtonOkPressed spends the tokens or opens in-app
 * purchases. On success CheckTransaction sets buyedBooster and starts a token countdown, then a
 * crystal count-up that adds crystalsWonBase to the score screen, then ClosePopup runs
 * onResumeGame with buyedBooster and destroys the popup.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVOVIO.ClanOfTheCloud;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class PopupDoubleCrystals : Singleton<PopupDoubleCrystals>
	{
		[HideInInspector]
		public bool buyedBooster;
		public UILabel boostersTokenLabel;
		public Transform[] sparklesPositions;
		public GameObject prefabSparkles;
		public UILabel txtBoosterTokens;
		public GameObject prefabToken;
		public GameObject prefabCrystal;
		public EventDelegate onResumeGame;
		public Tweener tweenerPopup;
		public UIButton buttonValid;
		public UILabel boosterTokensLabel;
		
		public static CloudBuilder_BatchObjects.EndGameMultiplierJson endGameMultiplierJson;
		
		public static ScoreScreenActions scoreScreenInstance;

		public static Transform targetCrystalEndAnim;

		public int boosterTokensStart;

		public static PopupDoubleCrystals m_instance;
		

		private void Start()
		{
			// Sparkles start after 1 s and repeat every 3 s while the popup lives.
			InvokeRepeating("Sparkling", 1f, 3f);
		}


		private void Sparkling()
		{
			int index = 0;
			foreach (Transform sparklePosition in sparklesPositions)
			{
				// One sparkle per position, cloned beside the prefab; a 0.5 s delay per index
				// staggers them, and each clone is destroyed after 5 s.
				GameObject sparkle = (GameObject) Instantiate(prefabSparkles);
				sparkle.transform.parent = prefabSparkles.transform.parent;
				sparkle.transform.localScale = sparklePosition.localScale;
				sparkle.transform.localPosition = sparklePosition.localPosition;
				sparkle.transform.Find("Texture").GetComponent<TweenColor>().delay = index * 0.5f;
				sparkle.transform.Find("Texture").GetComponent<TweenScale>().delay = index * 0.5f;
				sparkle.transform.Find("Texture").GetComponent<TweenRotation>().delay = index * 0.5f;
				sparkle.transform.Find("Texture").GetComponent<TweenRotation>().to.z = -180f;
				sparkle.SetActive(true);
				Destroy(sparkle, 5f);
				index++;
			}
		}

		public static void Toggle(SuccessBoolDelegate _onResumeGame)
		{
			if (m_instance == null)
				Show(_onResumeGame);
			else
				m_instance.ClosePopup();

			// The callback reads buyedBooster only when it fires, so it reports whether the spend
			// succeeded.
			if (_onResumeGame != null && m_instance != null)
				m_instance.onResumeGame = new EventDelegate(() => 
				{ 
					_onResumeGame(m_instance.buyedBooster); 
				});
		}

		public static void Show(SuccessBoolDelegate _onResumeGame)
		{
			GameObject resource = ResourcesManager.Load("PopupDoubleCrystals") as GameObject;
			if (resource != null)
			{
				m_instance = UnifiedUIRootTools.AddChild(resource).GetComponent<PopupDoubleCrystals>();
				m_instance.tweenerPopup.Show();
				m_instance.boostersTokenLabel.text = (endGameMultiplierJson.boosterDoubleCrystals).ToString();
				m_instance.txtBoosterTokens.text = Singleton<AccountManager>.Instance.userAccount.boosterTokens.ToString().MakeThousandSeparations();
				// Baseline for the countdown; UpdateBoosterTokensAmount resets it afterwards.
				m_instance.boosterTokensStart = Singleton<AccountManager>.Instance.userAccount.boosterTokens;
			}
			if (Singleton<AnalyticsManager>.Instance != null)
			{
				Singleton<AnalyticsManager>.Instance.OpenPageEvents("Double Crystals");
			}
		}

		/// <summary>
		/// The label reads boosterTokensStart - price + nb and nb falls by price / 20, at least 1.
		/// A price of 50 gives step 2: nb runs 50, 48, … 2, spawning 25 tokens, and 0 ends it.
		/// </summary>
		private IEnumerator AnimationBoosterTokens(int nb)
		{
			if (nb > 0)
			{
				GameObject token = UnifiedUIRootTools.AddChild(prefabToken);
				token.SetActive(true);
				token.transform.parent = transform;
				txtBoosterTokens.text = (boosterTokensStart - endGameMultiplierJson.boosterDoubleCrystals + nb).ToString().MakeThousandSeparations();
				yield return new WaitForSeconds(0.02f);
				StartCoroutine(AnimationBoosterTokens(nb - Mathf.Max(1, endGameMultiplierJson.boosterDoubleCrystals / 20)));
			}
			else
			{
				// The balance label and baseline are refreshed from the account, then the crystal
				// animation starts 1.5 s later.
				UpdateBoosterTokensAmount();
				Invoke("StartCrystalAnimation", 1.5f);
			}
		}

		private void StartCrystalAnimation()
		{
			StartCoroutine(AnimationCrystals(0));
		}

		/// <summary>
		/// Counts up from 0 in steps of crystalsWonBase / 20, at least 1; with 100 base crystals
		/// the score screen shows count + 0, 5, … 95, twenty crystals fly, and the final branch
		/// shows count + 100.
		/// </summary>
		private IEnumerator AnimationCrystals(int nb)
		{
			if (nb < (int)endGameMultiplierJson.crystalsWonBase)
			{
				GameObject crystal = UnifiedUIRootTools.AddChild(prefabCrystal);

				AnimationBoosterToken anim = crystal.GetComponent<AnimationBoosterToken>();
				// Crystals fly to targetCrystalEndAnim when set, otherwise to the prefab's own end
				// point.
				if (anim != null && targetCrystalEndAnim != null)
					anim.positionEnd = targetCrystalEndAnim;


				crystal.SetActive(true);
				crystal.transform.parent = transform;
				
				scoreScreenInstance.SetJadcrystalProgress(scoreScreenInstance.m_finalDorrolixCristalCount + nb);
				yield return new WaitForSeconds(0.02f);
				StartCoroutine(AnimationCrystals(nb + Mathf.Max(1, (int) endGameMultiplierJson.crystalsWonBase / 20)));
			}
			else
			{
				scoreScreenInstance.SetJadcrystalProgress(scoreScreenInstance.m_finalDorrolixCristalCount + (int) endGameMultiplierJson.crystalsWonBase);
				// The count grows only here, so the progress calls above add nb to an unchanged
				// base.
				scoreScreenInstance.m_finalDorrolixCristalCount += (int) endGameMultiplierJson.crystalsWonBase;
				Invoke("ClosePopup", 1.5f);
			}
		}

		void ShowErrorBuyBoosters(string reason)
		{
		}

        public void ClosePopup()
        {
            // onResumeGame is queued before DestroyPopup so it runs when the hide tween finishes.
            tweenerPopup.callbackOnHidden.Add(onResumeGame);
			tweenerPopup.callbackOnHidden.Add(new EventDelegate(() => 
            { 
                DestroyPopup(); 
            }));
            
            tweenerPopup.Hide();
        }
        
        public void ButtonOkPressed()
		{
			if(Singleton<AnalyticsManager>.Instance != null)
			{
				Singleton<AnalyticsManager>.Instance.DoubleCrystals((int)endGameMultiplierJson.crystalsWonBase);
			}
			
			ObscuredInt price = endGameMultiplierJson.boosterDoubleCrystals;
			// Negative prices clamp to 0; with too few tokens the purchase popup opens and nothing
			// is spent.
			price = Mathf.Max(0, price);
			if (Singleton<AccountManager>.Instance.userAccount.boosterTokens < price)
            {
                OpenInAppPurchases();
            }
			else
			{
				// Disabled so the spend cannot be sent twice; the error callback re-enables it,
				// while success leaves it off as the animation runs on to closing.
				buttonValid.isEnabled = false;
				Singleton<AccountManager>.Instance.UserSpendsBoosterTokensOnce(price, (int)endGameMultiplierJson.crystalsWonBase, "doubleCrystals", CheckTransaction, delegate(string _errorMessage)
				{
					buttonValid.isEnabled = true;
					ShowErrorBuyBoosters("ERROR SPEND BOOSTER TOKENS");
					ErrorHandler.AddErrorData("errmsg", _errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGameTitle), LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGame), null);
				});
			}
		}

        void OnCloseInAppPurchase()
		{
			UpdateBoosterTokensAmount();
		}

		void OpenInAppPurchases()
		{
			if (Singleton<InAppPurchases>.Instance == null)
			{
				GameObject resource = ResourcesManager.Load("PlayerResources") as GameObject;
				if (resource != null)
				{
					// The newly added pack panel is brought forward so it draws above this popup.
					GameObject popupPacks = UnifiedUIRootTools.AddChild(resource.GetComponent<PlayerResources>().panelPopupPacks);
					UIPanel uipanel = popupPacks.GetComponent<UIPanel>();
					NGUITools.BringForward(uipanel.gameObject);
				}
			}
			// Closing the purchase popup only refreshes the labels; the player must press OK again
			// to spend.
			Singleton<InAppPurchases>.Instance.OnClosePopup.Add(new EventDelegate(delegate()
			{
				OnCloseInAppPurchase();
			}));
			Singleton<InAppPurchases>.Instance.AskForBoosterTokens(true);
		}

		void CheckTransaction()
		{
			buyedBooster = true;
			StartCoroutine(AnimationBoosterTokens((int)endGameMultiplierJson.boosterDoubleCrystals));
		}

		public static int GetAccountBoosterTokens()
		{
			if (Singleton<AccountManager>.Instance != null && Singleton<AccountManager>.Instance.IsLoggedIn)
				return Singleton<AccountManager>.Instance.userAccount.boosterTokens;
			return 0;
		}
		public void UpdateBoosterTokensAmount()
		{
			boosterTokensLabel.text = GetAccountBoosterTokens().ToString().MakeThousandSeparations();
			boosterTokensStart = GetAccountBoosterTokens();
		}

        public void test()
        {
			StartCoroutine(AnimationBoosterTokens((int)endGameMultiplierJson.boosterDoubleCrystals));
		}

        static void DestroyPopup()
        {
			// Expects m_instance to be set; clearing it lets the next Toggle show a fresh popup.
			UnifiedUIRootTools.RemoveChild(m_instance.gameObject);
			m_instance = null;
		}
    }
}
