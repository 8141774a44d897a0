/*
 * Runs the end-of-game score screen. A static entry reports the score to the account service, then
 * instantiates the score prefab and initializes it with the returned crystal multiplier data. Once
 * started, the instance waits for the balances tween to show, then moves two balances toward each
 * other while crystals fall into the right one and the crystal counter counts up over a duration
 * scaled by the crystals won; holding any key skips to the end. The end of the animation chains
 * the double-crystals and multiplier popups and then the end screen, whose widgets depend on
 * offline, training, review, anonymous and dream state. Meanwhile the menu scene preloads with
 * activation held back, and the restart buttons hand that load to a scene transition.
 */
namespace TELVOVIO.Engine
{
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using CodeStage.AntiCheat.ObscuredTypes;
	using UnityEngine;

	/// <summary>
	/// Score screen component. ShowScoreAnim keeps the newest instance in m_instance, and
	/// InitScoreAnim must run on it before its Start coroutine reads the score and crystal counts.
	/// </summary>
	public class ScoreScreenActions : BaseMonoBehaviour
	{
		/// <summary>
		/// Localization keys whose defaults are the key strings themselves; each is passed to
		/// LocalizationManager.Get when the matching text is needed.
		/// </summary>
		[System.Serializable]
		public class LocalizationKeys
		{
			[LocalizationKey]
			public string PopupScoreScreenExitToDjinnhouse = "PopupScoreScreenExitToDjinnhouse";
			[LocalizationKey]
			public string PopupExitToWebsite = "PopupExitToWebsite";
			[LocalizationKey]
			public string ScoreOffline = "ScoreScreenOffline";
			[LocalizationKey]
			public string ScoreTraining = "ScoreScreenTraining";
			[LocalizationKey]
			public string ScoreRetry = "ScoreScreenRetry";
			[LocalizationKey]
			public string Retry = "Retry";
			[LocalizationKey]
			public string Cancel = "Cancel";
			[LocalizationKey]
			public string PlayerResourcesInfosDreamSet = "PlayerResourcesInfosDreamSet";
			[LocalizationKey]
			public string PlayerResourcesInfosNoDreamSet = "PlayerResourcesInfosNoDreamSet";
		}

		/// <summary>
		/// Layout chosen for the end popup by activateObjectsByMode. Training, Offline and
		/// IOSReview share the iOS-style widgets, TokenWon and DreamProgress share the progress
		/// widgets, and only TokenWon shows the dream token.
		/// </summary>
		public enum Mode
		{
			Offline,
			Training,
			IOSReview,
			TokenWon,
			NoDream,
			DreamProgress
		}

		/// <summary>
		/// Stack sprite name pattern; the {0:00} format pads the index to two digits, so index 0
		/// gives a name ending in "00".
		/// </summary>
		private const string m_crystalStackspriteName = "ScoreScreen_Crystal_Stack_{0:00}";

		/// <summary>
		/// Set by ShowScoreAnim and destroyed by StopScoreAnim; the popups receive it as their
		/// score screen.
		/// </summary>
		public static ScoreScreenActions m_instance;

		// Game textures
		public UITexture m_gameCurrenciesTexture;
		public UITexture m_gameMascotTexture;

		// Tweeners and balances
		public Tweener[] m_startTweeners;
		public Tweener m_balancesTweener;
		public GameObject m_leftBalanceGameObject;
		public GameObject m_rightBalanceGameObject;
		public GameObject m_leftBalanceContent;
		public UISprite m_rightBalanceContentSprite;
		public UISprite m_rightBalanceFrontSprite;
		/// <summary>
		/// Cached once in InitScoreAnim; its vertical extent marks the line below which falling
		/// crystals are destroyed.
		/// </summary>
		private Bounds m_rightBalanceFrontSpriteBounds;
		/// <summary>
		/// Template for each falling crystal; every spawned copy takes its parent, scale and local
		/// position before being moved under the right balance.
		/// </summary>
		public GameObject m_cristalPrefab;
		/// <summary>
		/// DisplayCrystals indexes entries 0 to 9, so at least ten stacks must be assigned.
		/// </summary>
		public GameObject[] m_crystalStacks;

		// Score labels
		public UILabel m_finalScoreLabel;
		public UILabel m_dorrolixCrystalCountLabel;
		public UILabel m_highScoreLabel;
		public GameObject m_newBestScoreGameObject;

		// Animation state
		private float m_realDuration;
		/// <summary>
		/// Crystals spawned so far; UpdateCristals stops spawning once this reaches
		/// m_finalDorrolixCristalCount.
		/// </summary>
		private int m_dorrolixCrystalDropCount;
		/// <summary>
		/// Dream tokens from the last progress lookup; a value above zero selects the token-won end
		/// screen and the jackpot link.
		/// </summary>
		private int m_dreamTokensCount;
		/// <summary>
		/// Count shown on the previous frame; a change from it pulses the label and refreshes the
		/// stacks.
		/// </summary>
		private int m_currentDorrolixCristalCount;
		/// <summary>
		/// True only between the end of the start delay and EndAnimation; gates spawning and the
		/// timed interpolation.
		/// </summary>
		private bool m_isRunning;
		private float m_startTime;
		/// <summary>
		/// Time of the last spawn, compared with m_dorrolixCrystalPopTime to space crystals out.
		/// </summary>
		private float m_lastDorrolixCristalPopTime;
		public UITweener m_DorrolixCrystalLabelTweener;
		/// <summary>
		/// Time the label tween last restarted; it is not restarted again until its duration has
		/// passed, so pulses do not cut each other off.
		/// </summary>
		private float m_DorrolixCrystalLabelTimer;

		// Sounds
		public SoundElement m_rewardSound;
		public SoundElement m_crystalSoundElement;
		/// <summary>
		/// Index of the next crystal clip; it advances with each play and then stays on the last
		/// clip.
		/// </summary>
		private int m_crystalSoundIndex;
		/// <summary>
		/// Time of the last crystal sound; sounds play at most once every 0.25 seconds.
		/// </summary>
		private float m_lastSoundTime;

		// End popup
		public Tweener m_endPopupTweener;
		public GameObject m_endContainer;
		public UILabel m_replayLabel;
		public UILabel m_replayLabelIOS;
		public UILabel m_crystalLabel;
		public GameObject m_containerCrystals;
		public GameObject m_jaugeCrystals;
		public ParticleSystem m_particlesCrystals;
		public UILabel m_dreamTicketsLabel;
		public GameObject m_containerDreamTickets;
		public GameObject m_SocialPopUp;
		public GameObject m_containerSocialDream;
		public ModelView m_playerDream;
		public GameObject m_playerDreamIOS;
		public UILabel m_dreamLabel;
		public UILabel m_dreamLabelIOS;
		public UILabel m_dreamLabelNoDream;
		public UILabel m_titleLabel;
		public UILabel m_titleLabelIOS;
		public GameObject m_dreamToken;
		public UIWidget m_buttonValid;
		public UIWidget m_buttonFacebook;
		public UIWidget m_buttonClose;
		public UIWidget m_buttonValidIOS;
		public UIWidget m_buttonFacebookIOS;
		public UIWidget m_buttonCloseIOS;
		public GameObject m_bgIOS;
		public GameObject m_bgProgress;
		public GameObject m_bgNoDream;
		public GameObject m_transparentButton;

		/// <summary>
		/// Crystal total before this game, set as the account total minus all crystals won;
		/// SetJadcrystalProgress adds the animated count to it.
		/// </summary>
		[HideInInspector]
		public int m_startCrystalCount = 0;
		private int m_ticketPrice = 0;
		private int m_startTicketCount = 0;

		public UIWidget m_scoreContainer;
		/// <summary>
		/// Menu scene load started by PreloadMenu with activation withheld, then handed to
		/// SceneTransition on restart; stays null when no menu parameters exist.
		/// </summary>
		private AsyncOperation m_async;
		public GameObject m_transitionPrefab;
		/// <summary>
		/// When true, the crystal and social containers are hidden as in training, dream tickets
		/// stay hidden, and review mode changes the end screen.
		/// </summary>
		private bool modeIOS;

		/// <summary>
		/// Crystals still falling; each is removed and destroyed once it drops below the front of
		/// the right balance.
		/// </summary>
		private List<GameObject> m_dorrolixCrystalList = new List<GameObject>();
		public float m_delayBeforeStart = 0.3f;
		/// <summary>
		/// Real duration is Lerp(min, max, clamp01(crystals / 100)): 0 crystals give 0.5 s, 40 give
		/// 0.5 + 0.4 × 3.5 = 1.9 s, and 100 or more give 4 s with the defaults.
		/// </summary>
		public float m_minDuration = 0.5f;
		public float m_maxDuration = 4f;
		public float m_dorrolixCrystalPopTime = 0.25f;
		/// <summary>
		/// Fall speed applied to world position, per second.
		/// </summary>
		public float m_dorrolixCrystalDropSpeed = 3f;

		/// <summary>
		/// Held as an ObscuredInt and cast to int wherever it is shown or published.
		/// </summary>
		private ObscuredInt m_finalScore = 0;
		/// <summary>
		/// Set from crystalsWonBase; it is both the count-up target and the number of crystals
		/// spawned.
		/// </summary>
		[HideInInspector]
		public ObscuredInt m_finalDorrolixCristalCount = 0;

		/// <summary>
		/// Both targets share the midpoint height of the two balances, computed in InitAnimation.
		/// </summary>
		private Vector3 m_targetPosLeft = Vector3.zero;
		private Vector3 m_targetPosRight = Vector3.zero;
		/// <summary>
		/// Positions captured after the start offsets are applied; the animation interpolates from
		/// these to the targets.
		/// </summary>
		private Vector3 m_basePosLeft = Vector3.zero;
		private Vector3 m_basePosRight = Vector3.zero;

		// Default localizations
		public static ScoreScreenActions.LocalizationKeys localizationKeys = new ScoreScreenActions.LocalizationKeys();
		/// <summary>
		/// Multiplier data shared by the animation, the popups and the replay countdown;
		/// StartScoreAnim replaces this default with the server result.
		/// </summary>
		static private ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson endGameMultiplierJson = new ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson();

		// Static method to end the game and to call the StartScoreAnim
		static public void EndGame(int _score)
		{
			// Sends the score first; the score screen appears only when the callback delivers the
			// multiplier data.
			AccountManager.Instance.EndGameBatch(
			_score,
			(ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson _endGameMultiplierJson) =>
			{
				StartScoreAnim(_score, _endGameMultiplierJson);
			});
		}

		// Prepare Score anim before instantiate ScoreAnim prefab
		static public void StartScoreAnim(int pFinalScore, ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson pEndGameMultiplierJson)
		{
			// base endGameMultiplierJson
			endGameMultiplierJson = pEndGameMultiplierJson;

            // The static copy is stored first because EndAnimation, the popups and UpdateLabels
            // read it rather than the parameter.
            ShowScoreAnim(pFinalScore, pEndGameMultiplierJson);
		}

		// Instantiate ScoreAnim prefab
		static protected void ShowScoreAnim(int pFinalScore, ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson pEndGameMultiplierJson)
		{
			// Logs the game length as seconds since the level loaded, only when the log manager
			// exists.
			if (LogRequestManager.Instance != null)
			{
				LogRequestManager.Instance.SendLogGameDuration(Time.timeSinceLevelLoad.ToString());
			}

			// The as-cast yields null when the asset is missing or of another type; InitScoreAnim
			// then keeps the prefab textures.
			ScoreScreenParameters parameters = Resources.Load("DreamcatcherParameters/ScoreScreenParameters") as ScoreScreenParameters;
			GameObject prefab = ResourcesManager.Load("ScoreScreenPrefab") as GameObject;

			// AddChild creates the prefab under the UI root; Unity defers Start until before the
			// first Update, so InitScoreAnim runs before Start reads its fields.
			m_instance = UnifiedUIRootTools.AddChild(prefab).GetComponent<ScoreScreenActions>();
			m_instance.InitScoreAnim(parameters, pFinalScore, pEndGameMultiplierJson);
		}

		/// <summary>
		/// Does nothing when no instance exists or it was already destroyed, since a destroyed
		/// Unity object tests as false.
		/// </summary>
		static public void StopScoreAnim()
		{
			if (m_instance)
			{
				Destroy(m_instance.gameObject);
			}
		}

		/// <summary>
		/// Opens a dialog with empty title and text whose content comes from
		/// crystalInfosPopupPrefab.
		/// </summary>
		public void OpenCrystalInfos()
		{
			PopUpTools.CreateDialogBox(string.Empty, string.Empty, null, null, null, string.Empty, true, crystalInfosPopupPrefab);
		}

		/// <summary>
		/// Fills the screen before Start runs: textures, score, crystals won, animation duration,
		/// high score, dream models and the starting crystal bar. Training or iOS mode then
		/// collapses the crystal widgets; otherwise the crystal gauge animates.
		/// </summary>
		public void InitScoreAnim(ScoreScreenParameters pParameters, int pFinalScore, ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson pEndGameMultiplierJson)
		{
			// Leaves the in-game state as soon as the score screen is built.
			OfflineModeManager.SetInGame(false);

			if (pParameters != null)
			{
				if (pParameters.m_gameCurrenciesTexture)
				{
					m_gameCurrenciesTexture.mainTexture = pParameters.m_gameCurrenciesTexture;
				}
				if (pParameters.m_gameMascotTexture)
				{
					m_gameMascotTexture.mainTexture = pParameters.m_gameMascotTexture;
				}
			}

			m_finalScore = pFinalScore;
            m_finalDorrolixCristalCount = pEndGameMultiplierJson.crystalsWonBase;
			// The crystal count is cast to int before dividing, so the ratio is exact for whole
			// crystals.
			m_realDuration = Mathf.Lerp(m_minDuration, m_maxDuration, Mathf.Clamp01((int)pEndGameMultiplierJson.crystalsWonBase / 100f));
			
			m_newBestScoreGameObject.SetActive(false);
			// Bounds are computed once here and reused every frame by UpdateCristals.
			m_rightBalanceFrontSpriteBounds = m_rightBalanceFrontSprite.CalculateBounds();

			if (AccountManager.Instance != null)
			{
				// Shows the stored best score; Start replaces it with the final score when the
				// score sets a new best.
				m_highScoreLabel.text = AccountManager.Instance.userAccount.bestScore.ToString().MakeThousandSeparations();
			}
			else
			{
				m_highScoreLabel.text = pFinalScore.MakeThousandSeparations();
			}

			m_dreamLabelIOS.gameObject.SetActive(false);
			m_playerDreamIOS.gameObject.SetActive(false);
			m_bgIOS.gameObject.SetActive(false);
			m_buttonFacebookIOS.gameObject.SetActive(false);
			m_buttonValidIOS.gameObject.SetActive(false);
			m_starFX.gameObject.SetActive(true);

			InitDreams();

			if (AccountManager.Instance != null)
			{
				// Example: an account holding 250 crystals that won 30 in total this game starts
				// at 220, and progress 0 draws the bar at 220.
				m_startCrystalCount = AccountManager.Instance.userAccount.dorrolixCrystals - pEndGameMultiplierJson.crystalsWonTotal;
				this.SetJadcrystalProgress(0);
			}
				
			// Training or iOS mode hides the crystal, social and ticket widgets and re-anchors the
			// score container to 86–98 % of its parent height, then resets its tweens to the new
			// layout.
			if (OfflineModeManager.IsTraining() || modeIOS)
			{
				m_containerCrystals.SetActive(false);
				m_containerSocialDream.SetActive(false);
				m_playerDream.gameObject.SetActive(false);
				m_socialDream.gameObject.SetActive(false);
				m_scoreContainer.bottomAnchor.relative = 0.86f;
				m_scoreContainer.topAnchor.relative = 0.98f;
				m_scoreContainer.ResetAndUpdateAnchors();
				m_scoreContainer.GetComponent<Tweener>().ResetTweens();

				m_containerDreamTickets.SetActive(false);
			}
			else
			{
				// Online games animate the crystal gauge toward the current dream progress.
				StartCoroutine(DisplayCrystalsBar());
			}
		}

		/// <summary>
		/// Runs after InitScoreAnim, sets the score labels and balance offsets, then hides the
		/// start tweeners and starts the animation once the balances tween reports shown.
		/// </summary>
		IEnumerator Start()
		{
			// A new best is only shown outside training; the label then shows the final score.
			if (m_finalScore > AccountManager.Instance.userAccount.bestScore && !OfflineModeManager.IsTraining())
			{
				m_newBestScoreGameObject.SetActive(true);
				m_highScoreLabel.text = ((int)m_finalScore).MakeThousandSeparations();
			}
			else
			{
				m_newBestScoreGameObject.SetActive(false);
			}
			
			// A stored best of -1 gives the text "-1", which is shown as 0.
			if (m_highScoreLabel.text == "-1")
			{
				m_highScoreLabel.text = "0";
			}

			if (GlobalGameSettingsManager.Instance)
			{
				GlobalGameSettingsManager.Instance.m_hasPlayed = true;
			}

			// Init score indicator
			m_finalScoreLabel.text = ((int)m_finalScore).MakeThousandSeparations();

			// Init dorrolix crystal indicator
			m_dorrolixCrystalCountLabel.text = "0";
			m_dorrolixCrystalDropCount = 0;

			// The left balance content appears only for a positive score.
			m_leftBalanceContent.SetActive(m_finalScore > 0);
			// The crystal stack sprite starts at index 0 and stays hidden until the first crystal
			// is counted.
			m_rightBalanceContentSprite.spriteName = string.Format(m_crystalStackspriteName, 0);
			m_rightBalanceContentSprite.gameObject.SetActive(false);

			// Move both balances if result is positive
			if (m_finalDorrolixCristalCount > 0)
			{
				// Lowers the left balance by 180 and raises the right by 120 so they start uneven;
				// InitAnimation later moves both to their midpoint height.
				NGUIMath.MoveRect(m_leftBalanceGameObject.GetComponent<UIRect>(), 0, -180);
				NGUIMath.MoveRect(m_rightBalanceGameObject.GetComponent<UIRect>(), 0, 120);
			}

			// Waits a frame so the moved rects are laid out before the tweeners run.
			yield return null;
			
			foreach (Tweener tweener in m_startTweeners)
			{
				tweener.Toggle(false);
			}

			// 1 - Hide balances at start
			m_balancesTweener.callbackOnShown.Add(new EventDelegate(() =>
			{
				StartCoroutine(InitAnimation());
			}));
			// The shown callback is added before toggling so the event that starts InitAnimation
			// is not missed.
			m_balancesTweener.Toggle(false);
			// Preloads the menu while the score animation plays.
			StartCoroutine(PreloadMenu());
		}

		IEnumerator PreloadMenu()
		{
			if (MenuParameters.Get() == null) yield break;

			m_async = SceneLoader.LoadSceneAsync((MenuParameters.Get()).menuSceneName);
			// With activation withheld, Unity stops the load before activation and keeps isDone
			// false, so this coroutine waits until SceneTransition allows it.
			m_async.allowSceneActivation = false;
			yield return m_async;
		}

		/// <summary>
		/// Starts after the balances tween is shown; it either runs the timed animation or, with no
		/// crystals, jumps straight to EndAnimation.
		/// </summary>
		private IEnumerator InitAnimation()
		{
			yield return null;

			// Captured here, after the start offsets, so the interpolation starts from the uneven
			// positions.
			m_basePosLeft = m_leftBalanceGameObject.transform.localPosition;
			m_basePosRight = m_rightBalanceGameObject.transform.localPosition;

			if (m_finalDorrolixCristalCount > 0)
			{
				// 2 - Set targeted balance alignment
				Vector3 basePosLeft = m_leftBalanceGameObject.transform.localPosition;
				// Example: balances at heights -180 and 120 both target -30.
				float targetPos = (basePosLeft.y + m_rightBalanceGameObject.transform.localPosition.y) * 0.5f;
				m_targetPosLeft = new Vector3(m_basePosLeft.x, targetPos, m_basePosLeft.z);
				m_targetPosRight = new Vector3(m_basePosRight.x, targetPos, m_basePosRight.z);

				// 3 - Start Animation after delay
				yield return new WaitForSeconds(m_delayBeforeStart);
				// Running state and start time are set after the delay, so the interpolation
				// begins at time 0.
				m_isRunning = true;
				m_startTime = Time.time;
				StartCoroutine(OnUpdateAnimation());
			}
			else
			{
				// no animation if no dorrolix crystal
				m_targetPosLeft = m_basePosLeft;
				m_targetPosRight = m_basePosRight;
				// With no crystals the targets equal the base positions, so EndAnimation leaves
				// the balances in place and goes on to the popups.
				EndAnimation();
			}

			// Re-enable anchor updates
			m_leftBalanceGameObject.GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
			// In the animated branch this runs right after OnUpdateAnimation starts, while the
			// balances are still moving.
			m_rightBalanceGameObject.GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
		}
		
		/// <summary>
		/// Per-frame loop: moves falling crystals, then, while running, moves the balances, counts
		/// crystals up, plays sounds and refreshes the stacks; it exits through EndAnimation at the
		/// end of the duration or on a key press.
		/// </summary>
		private IEnumerator OnUpdateAnimation()
		{
			while (true)
			{
				// Update dorrolix cristals falling
				UpdateCristals();

				// Conditionnal code (in-game only)
				if (m_isRunning)
				{
					// Compute lerp time
					float time = (Time.time - m_startTime) / m_realDuration;
					// The time reaches 1 after m_realDuration seconds; EndAnimation then snaps
					// everything to its final state.
					if (time >= 1f)
					{
						EndAnimation();
						break;
					}

					// Update balance alignment
					m_leftBalanceGameObject.transform.localPosition = Vector3.Lerp(m_basePosLeft, m_targetPosLeft, time);
					m_rightBalanceGameObject.transform.localPosition = Vector3.Lerp(m_basePosRight, m_targetPosRight, time);

					// Update dorrolix cristal count
					int crystalCount = Mathf.RoundToInt(Mathf.Lerp(0, m_finalDorrolixCristalCount, time));
					// Example: with 40 crystals and time 0.5 the count is RoundToInt(20) = 20,
					// which also redraws the progress bar.
					this.SetJadcrystalProgress(crystalCount);

					// Play crystal falling sound if needed
					if (Time.time - m_lastSoundTime > 0.25f)
					{
						// Plays the current clip, then advances the index.
						m_crystalSoundElement.Play(m_crystalSoundIndex);
						m_crystalSoundIndex++;
						// Clamping keeps the index on the last clip for the rest of the animation.
						if (m_crystalSoundIndex >= m_crystalSoundElement.GetClipCount())
						{
							m_crystalSoundIndex = m_crystalSoundElement.GetClipCount() - 1;
						}
						m_lastSoundTime = Time.time;
					}

					// Update dorrolix crystal stack if needed
					if (m_currentDorrolixCristalCount != crystalCount)
					{
						// Restart dorrolix cristal label animation if needed

						if (Time.time - m_DorrolixCrystalLabelTimer > m_DorrolixCrystalLabelTweener.duration)
						{
							// Jumps the label tween to its end and plays it backward, giving one
							// pulse per change.
							m_DorrolixCrystalLabelTweener.ResetToAbsoluteEnd();
							m_DorrolixCrystalLabelTweener.PlayReverse();
							m_DorrolixCrystalLabelTimer = Time.time;
						}

						// The stack sprite first appears when the count moves up from zero.
						if (m_currentDorrolixCristalCount == 0) // first displaying crystal stack
							m_rightBalanceContentSprite.gameObject.SetActive(true);

						DisplayCrystals(crystalCount);

					}
					// Stored after the comparison so the next frame detects new changes.
					m_currentDorrolixCristalCount = crystalCount;
				}

				// Update animation if skip is pressed
				if (Input.anyKey)
				{
					// A key held at any frame skips to the end, even after the timed part has
					// stopped running.
					EndAnimation();
					break;
				}

				// One iteration per frame.
				yield return null;
			}
		}

		/// <summary>
		/// The first five stacks appear one per crystal; stacks 5 to 9 also need the count to reach
		/// a share of the final count plus 5. Example with 40 crystals: stack 5 at 11, stack 6 at
		/// 17, stack 7 at 25, and stacks 8 and 9 both at 35. With 10 crystals, stacks 8 and 9 would
		/// need 12.5 and never appear.
		/// </summary>
		private void DisplayCrystals(int crystalCount)
		{
			m_crystalStacks[0].SetActive(crystalCount >= 1);
			m_crystalStacks[1].SetActive(crystalCount >= 2);
			m_crystalStacks[2].SetActive(crystalCount >= 3);
			m_crystalStacks[3].SetActive(crystalCount >= 4);
			m_crystalStacks[4].SetActive(crystalCount >= 5);
			m_crystalStacks[5].SetActive(crystalCount >= 5 && crystalCount >= (m_finalDorrolixCristalCount * 0.15f) + 5);
			m_crystalStacks[6].SetActive(crystalCount >= 5 && crystalCount >= (m_finalDorrolixCristalCount * 0.3f) + 5);
			m_crystalStacks[7].SetActive(crystalCount >= 5 && crystalCount >= (m_finalDorrolixCristalCount * 0.5f) + 5);
			m_crystalStacks[8].SetActive(crystalCount >= 5 && crystalCount >= (m_finalDorrolixCristalCount * 0.75f) + 5);
			m_crystalStacks[9].SetActive(crystalCount >= 5 && crystalCount >= (m_finalDorrolixCristalCount * 0.75f) + 5);
		}

		/// <summary>
		/// Spawns at most one crystal per frame while the count is below the final count, then
		/// moves every falling crystal down and destroys those that passed the balance front.
		/// </summary>
		private void UpdateCristals()
		{
			if (m_isRunning && m_dorrolixCrystalDropCount < m_finalDorrolixCristalCount)
			{
				// The first crystal spawns at once; later ones wait for the pop interval.
				if (m_dorrolixCrystalList.Count == 0 || Time.time - m_lastDorrolixCristalPopTime > m_dorrolixCrystalPopTime)
				{
					// Instantiate cristal
					var newCristal = Instantiate(m_cristalPrefab) as GameObject;
					// Parenting to the template's parent first lets the scale and local position
					// copy into the same space.
					newCristal.transform.parent = m_cristalPrefab.transform.parent;
					newCristal.transform.localScale = m_cristalPrefab.transform.localScale;
					newCristal.transform.localPosition = m_cristalPrefab.transform.localPosition;

					// Unity keeps the world position when the parent changes, so the crystal
					// starts at the template's spot but under the right balance.
					newCristal.transform.parent = m_rightBalanceContentSprite.transform.parent;
					UIWidget cristalWidget = newCristal.GetComponent<UIWidget>();
					// Clearing horizontal anchors keeps NGUI from pulling the crystal back when
					// its position is offset.
					cristalWidget.leftAnchor.target = null;
					cristalWidget.rightAnchor.target = null;

					// Set the new cristal position
					float random = UnityEngine.Random.Range(-1f, 1f);
					// Shifts the crystal sideways by up to one widget width either way.
					float posX = newCristal.transform.localPosition.x + cristalWidget.width * random;
					newCristal.transform.localPosition = new Vector3(posX, newCristal.transform.localPosition.y, newCristal.transform.localPosition.z);
					// Random tilt so stacked drops differ.
					newCristal.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));

					m_dorrolixCrystalList.Add(newCristal);
					m_lastDorrolixCristalPopTime = Time.time;
					m_dorrolixCrystalDropCount++;
				}
			}

			// Update all cristals
			List<GameObject> cristalToDestroy = new List<GameObject>();
			foreach (var dorrolixCrystal in m_dorrolixCrystalList)
			{
				// A crystal is done once it falls below the top edge of the front sprite, its
				// local height plus half its bounds height.
				if (dorrolixCrystal.transform.localPosition.y < m_rightBalanceFrontSprite.transform.localPosition.y + m_rightBalanceFrontSpriteBounds.extents.y)
				{
					cristalToDestroy.Add(dorrolixCrystal);
				}
				else
				{
					// Moves in world space, so the speed is in world units per second.
					dorrolixCrystal.transform.position -= new Vector3(0, m_dorrolixCrystalDropSpeed * Time.deltaTime, 0);
				}
			}

			// Destroy cristal if needed
			foreach (var cristalTmp in cristalToDestroy)
			{
				// Removal happens in a separate pass because the list cannot change during its
				// foreach.
				m_dorrolixCrystalList.Remove(cristalTmp);
				Destroy(cristalTmp);
			}
			cristalToDestroy.Clear();
		}

		/// <summary>
		/// Snaps the animation to its final state, then schedules the next popup step.
		/// </summary>
		private void EndAnimation()
		{
			// Starts the replay countdown, which keeps rescheduling itself.
			UpdateLabels();

			// Apply the history in game by jumping to the end
			m_isRunning = false;
			// Jumping to the targets gives the same final state whether the animation finished or
			// was skipped.
			m_leftBalanceGameObject.transform.localPosition = m_targetPosLeft;
			m_rightBalanceGameObject.transform.localPosition = m_targetPosRight;
			// Draws the bar with all crystals won this game.
			this.SetJadcrystalProgress(m_finalDorrolixCristalCount);
			
			// Delete every crystal left
			foreach (var dorrolixCristal in m_dorrolixCrystalList)
			{
				Destroy(dorrolixCristal);
			}

			// Shows the stacks for the final count.
			DisplayCrystals(m_finalDorrolixCristalCount);

			StopCoroutine("OnUpdateAnimation");
			// Three paths, each after 0.5 s by method name: with crystals won, enough games played
			// and no training, the double-crystals popup then the multiplier popup; in training
			// the end screen directly; otherwise the multiplier popup, which then opens the end
			// screen.
			if (endGameMultiplierJson.crystalsWonTotal > 0 && AccountManager.Instance.userAccount.gamesPlayedToShowBoosters > AccountManager.Instance.neededGamesPlayedToShowBoosters && !OfflineModeManager.IsTraining())
			{
				Invoke("DisplayDoubleCrystalsPopup", 0.5f);
			}
			else if (OfflineModeManager.IsTraining())
			{
				Invoke("DisplayEndScreen", 0.5f);
			}
			else
			{
				Invoke("DisplayMultiplierBonusPopup", 0.5f);
			}
		}

		/// <summary>
		/// Passes the shared multiplier data and the crystal label as the target of the popup's
		/// crystal animation.
		/// </summary>
		public void DisplayDoubleCrystalsPopup()
		{
			PopupDoubleCrystals.endGameMultiplierJson = endGameMultiplierJson;
			PopupDoubleCrystals.scoreScreenInstance = m_instance;
			PopupDoubleCrystals.targetCrystalEndAnim = m_dorrolixCrystalCountLabel.transform;
			PopupDoubleCrystals.Toggle(OnPopupDoubleCrystalsClosed);
		}

		public void OnPopupDoubleCrystalsClosed(bool success)
		{
			// The multiplier popup follows after 0.5 s whatever the outcome of the double-crystals
			// popup.
			Invoke("DisplayMultiplierBonusPopup", 0.5f);
		}
		
		/// <summary>
		/// The multiplier popup leads to the end screen when it closes.
		/// </summary>
		public void DisplayMultiplierBonusPopup()
		{
			PopupMultiplier.endGameMultiplierJson = endGameMultiplierJson;
			PopupMultiplier.scoreScreenInstance = m_instance;
			PopupMultiplier.targetCrystalEndAnim = m_dorrolixCrystalCountLabel.transform;
			PopupMultiplier.Toggle(OnPopupMultiplierBonusClosed);
		}

		public void OnPopupMultiplierBonusClosed()
		{
			DisplayEndScreen();
		}

		//activate the good ui objects by mode
		private void activateObjectsByMode (Mode mode)
		{
			// Each case sets labels, backgrounds, dream model and star effect; the blocks after
			// the switch set the token and the button set by mode.
			switch (mode)
			{
				// iOS-style layout: iOS labels, buttons and background, no player dream and no
				// star effect.
				case Mode.Training:	case Mode.Offline: case Mode.IOSReview:
					m_dreamLabelIOS.gameObject.SetActive(true);
					m_dreamLabelNoDream.gameObject.SetActive(false);
					m_dreamLabel.gameObject.SetActive(false);

					m_buttonFacebook.gameObject.SetActive(false);
					m_buttonValid.gameObject.SetActive(false);
					m_buttonFacebookIOS.gameObject.SetActive(true);
					m_buttonValidIOS.gameObject.SetActive(true);
					m_buttonClose.gameObject.SetActive(false);
					m_buttonCloseIOS.gameObject.SetActive(true);
					m_titleLabel.gameObject.SetActive(false);
					m_titleLabelIOS.gameObject.SetActive(true);

					m_bgIOS.SetActive(true);
					m_bgNoDream.SetActive(false);
					m_bgProgress.SetActive(false);
					m_playerDream.gameObject.SetActive(false);
					m_starFX.SetActive(false);
					m_transparentButton.SetActive(false);
					break;

				// No-dream layout; its buttons are set by the non-iOS block below.
				case Mode.NoDream:
					m_dreamLabelIOS.gameObject.SetActive(false);
					m_dreamLabelNoDream.gameObject.SetActive(true);
					m_dreamLabel.gameObject.SetActive(false);

					m_bgIOS.SetActive(false);
					m_bgNoDream.SetActive(true);
					m_bgProgress.SetActive(false);
					m_titleLabel.gameObject.SetActive(false);
					m_titleLabelIOS.gameObject.SetActive(false);

					m_playerDream.gameObject.SetActive(false);
					m_starFX.SetActive(false);
					m_transparentButton.SetActive(true);
					break;

				// Progress layout with the player dream, title and star effect.
				case Mode.TokenWon: case Mode.DreamProgress:
					m_dreamLabelIOS.gameObject.SetActive(false);
					m_dreamLabelNoDream.gameObject.SetActive(false);
					m_dreamLabel.gameObject.SetActive(true);

					m_bgIOS.SetActive(false);
					m_bgNoDream.SetActive(false);
					m_bgProgress.SetActive(true);
					m_titleLabel.gameObject.SetActive(true);
					m_titleLabelIOS.gameObject.SetActive(false);

					m_playerDream.gameObject.SetActive(true);
					m_starFX.SetActive(true);
					m_transparentButton.SetActive(true);
					break;
			}

			if (mode == Mode.TokenWon)
			{
				m_dreamToken.SetActive(true);
			}
			else
			{
				m_dreamToken.SetActive(false);
			}

			// Every mode outside the three iOS-style modes gets the standard Facebook, validate
			// and close buttons.
			if (mode != Mode.IOSReview && mode != Mode.Offline && mode != Mode.Training)
			{
				m_buttonFacebook.gameObject.SetActive(true);
				m_buttonValid.gameObject.SetActive(true);
				m_buttonFacebookIOS.gameObject.SetActive(false);
				m_buttonValidIOS.gameObject.SetActive(false);
				m_buttonClose.gameObject.SetActive(true);
				m_buttonCloseIOS.gameObject.SetActive(false);

			}

			// Offline and training drop the Facebook button, centre the validate button between 20
			// % and 80 % with no offsets, and let the iOS label wrap to 8 lines.
			if (mode == Mode.Offline || mode == Mode.Training)
			{
				m_buttonFacebookIOS.gameObject.SetActive(false);
				m_buttonValidIOS.leftAnchor.absolute = 0;
				m_buttonValidIOS.rightAnchor.absolute = 0;
				m_buttonValidIOS.leftAnchor.relative = 0.2f;
				m_buttonValidIOS.rightAnchor.relative = 0.8f;
				m_buttonValidIOS.ResetAndUpdateAnchors();
				m_dreamLabelIOS.maxLineCount = 8;
			}

		}

		//get the good end screen buttons and labels 
		public void DisplayEndScreen()
		{
			// Shows the end popup, then picks its mode; later calls to activateObjectsByMode
			// override earlier ones.
			m_endPopupTweener.Show(false);
			//If game mode is ios show end screen for ios
			if ( (modeIOS && AccountManager.Instance.IsInReviewMode) || AccountManager.Instance.isAnonymous)
			{
				// Review or anonymous players get the iOS layout first; an offline or training
				// check below can replace it, and an anonymous online player keeps it.
				this.activateObjectsByMode(Mode.IOSReview);
			}
			// Offline is checked before training, so an offline training game shows the offline
			// text.
			if (OfflineModeManager.IsOffline())
			{
				this.activateObjectsByMode(Mode.Offline);
				m_dreamLabelIOS.text = LocalizationManager.Get(localizationKeys.ScoreOffline);
			}
			else if (OfflineModeManager.IsTraining())
			{
				this.activateObjectsByMode(Mode.Training);
				m_dreamLabelIOS.text = LocalizationManager.Get(localizationKeys.ScoreTraining);
			}
			else if (!AccountManager.Instance.isAnonymous)
			{
				// This condition is true unless iOS mode and review mode are both on; in that case
				// the earlier iOS review layout stays.
				if (DreamManager.Instance != null && DreamManager.Instance.HasDream())
				{
					if ((modeIOS && AccountManager.Instance.IsInReviewMode == false) || modeIOS == false)
					{
						// Tokens from the last progress lookup decide between the token-won and
						// the progress screen.
						if (m_dreamTokensCount > 0)
						{
							this.activateObjectsByMode(Mode.TokenWon);
							m_titleLabel.text = LocalizationManager.Get("PlayerResourcesInfosTokenWonTitle");
							m_dreamLabel.text = LocalizationManager.Get("PlayerResourcesInfosTokenWon");
							m_dreamToken.SetActive(true);
						}
						else
						{
							this.activateObjectsByMode(Mode.DreamProgress);
							m_titleLabel.text = LocalizationManager.Get("GameOver");
							m_dreamLabel.text = LocalizationManager.Get(localizationKeys.PlayerResourcesInfosDreamSet);
						}
					}
				}
				else
				{
					// Players without a dream get the no-dream layout and a prompt to choose one
					// on the website.
					if ((modeIOS && AccountManager.Instance.IsInReviewMode == false) || modeIOS == false)
					{
						this.activateObjectsByMode(Mode.NoDream);
						m_dreamLabelNoDream.text = LocalizationManager.Get("PopupChooseDreamWeb");
					}
				}
			}

			if (AccountManager.Instance.IsLoggedIn && !OfflineModeManager.IsOffline())
			{
				AccountManager.Instance.OnClickNoChangeAccount(string.Empty);
			}
		}

		/// <summary>
		/// Opens the leaderboard, but not offline, anonymous or in training.
		/// </summary>
		public void ToggleClassement()
		{
			// Doesn't display leaderboard in offline mode / display score
			if (OfflineModeManager.IsOffline() || OfflineModeManager.IsAnonymous() || OfflineModeManager.IsTraining())
				return;

			// Log if necessary
			if (GameLeaderboard.IsHidden && LogRequestManager.Instance != null)
			{
				// Logs only when the leaderboard is hidden, that is when this call opens it.
				LogRequestManager.Instance.SendLogPanelOpen("Leaderboard (Score Screen)");
			}

			GameLeaderboard.OpenLeaderboard();
		}

		/// <summary>
		/// Returns to the menu without the shop: once the end popup hides, a scene transition is
		/// created with the preloaded menu load.
		/// </summary>
		public void Restart()
		{
			if (GlobalGameSettingsManager.Instance)	
			{
				GlobalGameSettingsManager.Instance.m_startMenuWithShop = false;
			}

			m_endPopupTweener.callbackOnHidden.Add(new EventDelegate(() =>
			{
				var trans = Instantiate(m_transitionPrefab) as GameObject;
				var s  = trans.GetComponent<SceneTransition>();
				s.Operation  = m_async;
			}));
			// Hiding the end popup fires the callback added above.
			CloseScoreAnim();
		}

		/// <summary>
		/// Same as Restart, but the menu opens with the shop.
		/// </summary>
		public void RestartWithShop()
		{
			if (GlobalGameSettingsManager.Instance)	
			{
				GlobalGameSettingsManager.Instance.m_startMenuWithShop = true;
			}

			m_endPopupTweener.callbackOnHidden.Add(new EventDelegate(() =>
			{
				var trans = Instantiate(m_transitionPrefab) as GameObject;
				var s  = trans.GetComponent<SceneTransition>();
				s.Operation  = m_async;
			}));
			CloseScoreAnim();
		}

		//update the label every sec
		public void UpdateLabels()
		{
			// Rescheduled before the early returns, so it runs every 0.9 s while the object lives,
			// even when nothing visible changes.
			Invoke("UpdateLabels", 0.9f);
			if (this.gameObject.activeInHierarchy == false)
			{
				return;
			}

			string replayText = LocalizationManager.Get("ScoreScreenReplay");

			UILabel replayLabel = null;;

			// Uses the standard replay label if active, else the iOS one; with neither active it
			// stops here.
			if (m_replayLabel.gameObject.activeInHierarchy == true)
			{
				replayLabel = m_replayLabel;
			}
			else if (m_replayLabelIOS.gameObject.activeInHierarchy == true)
			{
				replayLabel = m_replayLabelIOS;
			}
			else
			{
				return;
			}
			replayLabel.text = replayText;

			// The current time is UTC plus the server offset, so the countdown follows the server
			// clock.
			DateTime expireMultiplierDateTime = ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(endGameMultiplierJson.endBonusMultiplierTime);
			DateTime currentTime = System.DateTime.UtcNow.Add(endGameMultiplierJson.deltaTimeWithServer);
			TimeSpan diffTime = expireMultiplierDateTime - currentTime;
			TimeSpan diffTimePrint = expireMultiplierDateTime - currentTime;

			// While the bonus has not expired, the countdown is added in bold colored NGUI markup;
			// afterwards only the plain replay text shows.
			if (diffTime > new TimeSpan(0))
			{
				replayLabel.text = replayText + " [b][c][fad500]" + diffTimePrint.ToCountdown() + "[-][/c][/b]";
			}
			else
			{
				replayLabel.text = replayText;
			}
		}

		/// <summary>
		/// Hides the end popup, balances and start tweeners; the restart callbacks fire when the
		/// end popup finishes hiding.
		/// </summary>
		public void CloseScoreAnim()
		{
			m_endPopupTweener.Toggle(false);
			m_balancesTweener.Toggle(false);
			foreach (Tweener tweener in m_startTweeners)
			{
				tweener.Toggle(false);
			}
		}

		/// <summary>
		/// Animates the gauge width from its current scale to the dream's next-ticket fraction over
		/// about half a second, with particles while it moves.
		/// </summary>
		IEnumerator DisplayCrystalsBar()
		{
			// Anonymous players get no gauge animation.
			if (OfflineModeManager.IsAnonymous())
			{
				yield break;
			}

			Vector3 percent = DreamManager.Instance != null && DreamManager.Instance.dream != null ? DreamManager.Instance.dream.PourcentNextTicket : Vector3.zero;

			// With no progress data, height and depth are set to 1 so the gauge keeps its shape at
			// zero width.
			if (percent == Vector3.zero)
			{
				percent.y = 1;
				percent.z = 1;
			}

			// Animates only when the target width differs from the current one.
			if (Mathf.Abs(percent.x - m_jaugeCrystals.transform.localScale.x) > float.Epsilon)
			{
				if (m_particlesCrystals != null)
				{
					m_particlesCrystals.gameObject.SetActive(true);
					m_particlesCrystals.Play();
				}

				Transform jauge = m_jaugeCrystals.transform;
				Vector3 currentScale = jauge.localScale;

				float t = 0;
				float startScaleX = currentScale.x;
				float destScaleX = percent.x;
				while ( t < 1 )
				{
					currentScale.x = Mathf.Lerp(startScaleX, destScaleX, t);
					jauge.localScale = currentScale;

					// Doubling the frame time makes t reach 1 in about 0.5 seconds.
					t += Time.deltaTime * 2;
					yield return null;
				}
				// Snaps to the exact target, since the loop can end just short of it.
				currentScale.x = percent.x;
				jauge.localScale = currentScale;

				yield return null;
				// Particles stop one frame after the gauge settles.
				if (m_particlesCrystals != null)
				{
					m_particlesCrystals.Stop();
				}
			}
		}

		//change jauge percentage to the right value
		void SetJaugePercent(int dorrolixCrystals)
		{
			// Sets the gauge width at once for the given crystal total, with the same zero
			// fallback as DisplayCrystalsBar.
			Vector3 percent = DreamManager.Instance.dream.GetPourcentNextTicket(dorrolixCrystals);
			if (percent == Vector3.zero)
			{
				percent.y = 1;
				percent.z = 1;
			}

			if (Mathf.Abs(percent.x - m_jaugeCrystals.transform.localScale.x) > float.Epsilon)
			{
				Transform jauge = m_jaugeCrystals.transform;
				Vector3 currentScale = jauge.localScale;
				currentScale.x = percent.x;
				jauge.localScale = currentScale;
			}
		}

		//set the jadcrystal bar progress
		public void SetJadcrystalProgress(int dorrolixCrystalsWonInThisGame)
		{
		    // Training never touches the crystal bar.
		    if (OfflineModeManager.IsTraining())
			{
			    return;
			}

			// add crystal won during the game
			int dorrolixCrystals = m_startCrystalCount + dorrolixCrystalsWonInThisGame;


			// Loads the chosen dream when none is set, so the progress lookup has one.
			if (DreamManager.Instance.dream == null)
			{
				DreamManager.Instance.dream = DreamManager.Instance.GetDreamByID((int)AccountManager.Instance.userAccount.chosenDream);
			}

			// Progress is computed from the total after adding this game's animated crystals.
			ClanOfTheCloud.CloudBuilder_Models.DorrolixCrystalProgressByDream dorrolixCrystalProgression = AccountManager.DorrolixCrystalsBarProgress(dorrolixCrystals);
			m_crystalLabel.text =	dorrolixCrystalProgression.crystalProgressText;

			// Tickets and the gauge show only when the dream has a price and iOS mode is off.
			if ( dorrolixCrystalProgression.price > 0 && modeIOS == false)
			{
				m_containerDreamTickets.SetActive(true);
				m_dreamTicketsLabel.text = dorrolixCrystalProgression.dreamTokens.ToString();
				SetJaugePercent(dorrolixCrystals);
			}
			else
			{
				m_containerDreamTickets.SetActive(false);
			}

			// Kept for the end screen and the website link.
			m_dreamTokensCount = dorrolixCrystalProgression.dreamTokens;

			// The label shows crystals won this game, not the total. Example: start 220 and
			// progress 20 draw the bar for 240 and show "20".
			m_dorrolixCrystalCountLabel.text = dorrolixCrystalsWonInThisGame.MakeThousandSeparations();
		}

		public void InitDreams()
		{
			if (AccountManager.Instance != null)
			{
				// The social dream is filled only when the contest check calls back.
				Dream socialDream = new Dream();
				AccountManager.Instance.CheckCurrentContest(() =>
					{
						socialDream.titleLocalization = AccountManager.Instance.currentContest.titleLocalization;
						socialDream.descriptionLocalization = AccountManager.Instance.currentContest.descriptionLocalization;
						socialDream.mediaURL = AccountManager.Instance.currentContest.mediaURL;
						m_socialDream.SetModel(socialDream);
					});
			}

			if (DreamManager.Instance != null)
			{
				// Shows the player's current dream model.
				m_playerDream.SetModel(DreamManager.Instance.dream);
			}
		}

		public void OpenSocialPopUp()
		{
			// Opens the social popup with an OK button, then raises its panel and the border mask
			// and border panel depths.
			var popup = PopUpTools.CreateDialogBox(Localization.Get("SocialDreamTitle"), string.Empty, null, null, null, "OK", true, m_SocialPopUp);
			popup.GetComponent<UIPanel>().depth = NGUITools.CalculateNextDepthPanel(popup.gameObject); 
			popup.GetComponent<SocialPopUp>().m_dreamBorderMask.depth = NGUITools.CalculateNextDepthPanel(popup.gameObject);
			popup.GetComponent<SocialPopUp>().m_dreamBorderPanel.depth = NGUITools.CalculateNextDepthPanel(popup.gameObject);
		}

		public void OnClickOnPopup()
		{
			// No website link in iOS review, offline or training.
			if (modeIOS && AccountManager.Instance.IsInReviewMode)
			{
				return;
			}

			if (OfflineModeManager.IsOffline() || OfflineModeManager.IsTraining())
			{
				return;
			}

			if (DreamManager.Instance != null && DreamManager.Instance.HasDream())
			{
				// Sets the flag so that returning to the app reloads the dream and redraws the end
				// screen.
				checkDreamAfterFocus = true;
				if (m_dreamTokensCount > 0)
				{
					// Tokens lead to the jackpot page; a dream without tokens leads to the
					// progress page.
					AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsitePlayJackpot);
				}
				else
				{
					AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteDreamProgress);
				}
			}
			else
			{
				checkDreamAfterFocus = true;
				// Without a dream the player is sent to choose one.
				AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteChooseDream);
			}

		}

		/// <summary>
		/// Set when the website opens; OnApplicationFocus acts on it once the app regains focus.
		/// </summary>
		public bool checkDreamAfterFocus = false;
		void OnApplicationFocus(bool focusStatus)
		{
			// Acts only on regaining focus after the website was opened.
			if (!checkDreamAfterFocus || !focusStatus)
				return;
			
			if (modeIOS && AccountManager.Instance.IsInReviewMode)
			{
				return;
			}

			if (OfflineModeManager.IsOffline() || OfflineModeManager.IsTraining())
			{
				return;
			}

			// Waits for the dream to reload before redrawing; the handler removes itself when it
			// runs.
			EventDelegate.Add(DreamManager.Instance.OnDreamLoaded, CheckDreamAfterFocus);

			// Requests the account refresh that leads to the dream load.
			AccountManager.Instance.OnClickNoChangeAccount(string.Empty);
		}

		void CheckDreamAfterFocus()
		{
			// Unregisters and clears the flag so only one load is handled.
			EventDelegate.Remove(DreamManager.Instance.OnDreamLoaded, CheckDreamAfterFocus);
			checkDreamAfterFocus = false;

			// A chosen dream of 0 counts as none, leaving the screen unchanged.
			if (DreamManager.Instance != null && AccountManager.Instance.userAccount.chosenDream != 0)
			{
				Dream chosenDream = DreamManager.Instance.GetDreamByID((int)AccountManager.Instance.userAccount.chosenDream);
				m_playerDream.SetModel(chosenDream);
				ClanOfTheCloud.CloudBuilder_Models.DorrolixCrystalProgressByDream dorrolixCrystalProgression = AccountManager.DorrolixCrystalsBarProgress(AccountManager.Instance.userAccount.dorrolixCrystals);
				// Tokens are recomputed from the account's current total, which may now include
				// this game's crystals.
				m_dreamTokensCount = dorrolixCrystalProgression.dreamTokens;

				// Redraws the end screen with the new dream and token count.
				DisplayEndScreen();
			}
		}

	  // facebook link
		public void FacebookLink(SuccessDelegate onSuccess = null, ErrorDelegate onError = null)
		{
			// Creates a loading box that appears only if linking takes longer than 0.5 seconds.
			PopUpToolsManager.CreateBoxCall popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.LinkingPending), 0.5f);
			AccountManager.Instance.FacebookLink(
				() => //OnSuccess
				{
					PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
					if (onSuccess != null)
					{
						onSuccess();
					}
					// After success the box is also closed again after 10 seconds by
					// CloseFacebookLinkPopup.
					StartCoroutine("CloseFacebookLinkPopup", popupCall);
				},
				(_errorMessage) => //OnError
				{
					PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);

					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantFacebookLinkTitle), _errorMessage);
					if (onError != null)
					{
						// The error callback receives null, not the message already displayed.
						onError(null);
					}
				}
			);
		}

		IEnumerator CloseFacebookLinkPopup(PopUpToolsManager.CreateBoxCall a_popupCall)
		{
			// After 10 seconds, force close popup
			yield return new WaitForSeconds(10);
			// Closes the loading box after 10 seconds.
			PopUpToolsManager.Instance.CancelOrClosePopUp(a_popupCall);
		}

		public void OnDestroy()
		{
			// Stops the delayed popup close when the score screen goes away.
			StopCoroutine("CloseFacebookLinkPopup");
		}

		/// <summary>
		/// Star effect shown at start and in the progress layouts.
		/// </summary>
		public GameObject m_starFX;
		/// <summary>
		/// Shows the current contest once InitDreams gets it.
		/// </summary>
		public ModelView m_socialDream;
		public GameObject m_replayWithShopButton;

		/// <summary>
		/// Content of the dialog opened by OpenCrystalInfos.
		/// </summary>
		public GameObject crystalInfosPopupPrefab;

		public void FacebookPublishScore()
		{
			// Without a Facebook login or linked account, asks to link first, passing FacebookLink
			// as the link step and this method as the follow-up.
			if (!AccountManager.Instance.userAccount.loggedInWithFacebook && string.IsNullOrEmpty(AccountManager.Instance.userAccount.linkedFacebookAccount))
			{
				// Uses whichever Facebook button is active in the current layout.
				var fbButton = (m_buttonFacebook.isActiveAndEnabled) ? m_buttonFacebook.gameObject : m_buttonFacebookIOS.gameObject;
				AccountManager.Instance.FacebookAskLink(fbButton, FacebookLink, FacebookPublishScore);
			}
			else
			{
				PopUpToolsManager.CreateBoxCall popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.PublishingPending), 0.5f);
				// Publishes the final score and crystals won; on error the Facebook button is
				// shown again and the message displayed.
				AccountManager.Instance.FacebookPublishScore((int)m_finalScore, (int)m_finalDorrolixCristalCount,
					(_publishDone) => //OnSuccess
					{
						PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
					},
					(_errorMessage) => //OnError
					{
						PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);

						var fbButton = (m_buttonFacebook.isActiveAndEnabled) ? m_buttonFacebook.gameObject : m_buttonFacebookIOS.gameObject;
						fbButton.SetActive(true);

						ErrorHandler.AddErrorData("errmsg", _errorMessage);
						ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantFacebookPublishTitle), _errorMessage);
					}
				);
			}
		}
	}
}
