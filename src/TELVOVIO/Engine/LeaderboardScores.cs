/*
 * Shows a paged, scrollable leaderboard panel. Toggle opens or closes the single panel instance;
 * on showing, if the data is older than updateTime, it clears everything and hooks GetLeaderboard
 * to the show tween. GetLeaderboard finds the page holding the player's rank and queues it with
 * its neighbours. StartLoadPages and GetPage then fetch one queued page at a time, and each result
 * or failure re-invokes StartLoadPages after timerLoadingPage. Results become rows positioned
 * relative to referenceScore. Update tracks the scroll position to show, hide and queue pages and
 * to pin a copy of the player's row at the top or bottom edge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine {
	public class LeaderboardScores : BaseMonoBehaviour {
		/// <summary>
		/// Awake keeps the first panel object; Instance() builds one from the "LeaderboardPanel"
		/// resource when none is set.
		/// </summary>
		private static GameObject instance;
		[Serializable]
		public class LocalizationKeys {
			[LocalizationKey]
			public string LeaderboardGetFailTitle = "LeaderboardGetFailTitle";
			[LocalizationKey]
			public string LeaderboardGetFailMessage = "LeaderboardGetFailMessage";
			[LocalizationKey]
			public string LeaderboardCouldntGetData = "LeaderboardCouldntGetData";
			[LocalizationKey]
			public string LeaderboardBeTheFirst = "LeaderboardBeTheFirst";
		}
		public LocalizationKeys localizationKeys = new LocalizationKeys();
		public GameObject txtOffline;

		/// <summary>
		/// FIFO of page numbers to fetch. StartLoadPages skips pages at or below 0, and GetPage
		/// skips pages already in pagesLoaded.
		/// </summary>
		public List<int> queueLoadingPages = new List<int>();
		public List<int> pagesLoaded = new List<int>();
		/// <summary>
		/// True while a page request is outstanding; Update only restarts StartLoadPages when this
		/// is false.
		/// </summary>
		public bool loadingPages;
		public float updateTime = 40f;
		/// <summary>
		/// -1 means never loaded; Toggle reloads when this is -1 or more than updateTime seconds
		/// old.
		/// </summary>
		public float lastUpdateTime = -1f;

		/// <summary>
		/// Recomputed from the panel and row sizes in Start; 10 only applies until then.
		/// </summary>
		protected int nbItemsByPage = 10;
		protected float itemHeight;
		protected float offsetLeaderboard;

		public GameObject btnMyRank;
		public GameObject leaderboard;
		public Tweener tweener;

		public int currentPage = 1;

		public ScoreJson lastScore;
		public ScoreJson myScore;
		/// <summary>
		/// First row placed into an empty leaderboard. Row positions and GetCurrentItemIndex are
		/// both measured from it.
		/// </summary>
		public ScoreJson referenceScore;
		public GameObject myItem;

		public int myRank = -1;

		public GameObject loading;
		public GameObject spanTop;
		public GameObject spanBottom;

		public Color colorFirst;
		public Color colorSecond;
		public Color colorThird;
		public Color colorSnap;

		public List<ScoreJson> allScores = new List<TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.ScoreJson>();
		/// <summary>
		/// Page each gamer's row was loaded from, read by GetIndexPage and GoToMyRank.
		/// </summary>
		public Dictionary<string, int> pageByGamerID = new Dictionary<string, int>();

		public Dictionary<int, List<GameObject>> allItemsbyPage = new Dictionary<int, List<GameObject>>();

		public GameObject prefabItem;
		public Texture2D clipTextureTop;
		public Texture2D clipTextureBottom;

		public float timerLoadingPage = 0.1f;

		bool getLeaderboardFailed;

		public UILabel emptyLeaderboardLabel;

		/// <summary>
		/// After the two instantiations, spanTop and spanBottom point to the hidden pinned row
		/// copies, not to the anchors they were parented under.
		/// </summary>
		void Awake() {
			if (instance == null) {
				instance = gameObject;
			}
			GameObject goTop = Instantiate(prefabItem) as GameObject;
			goTop.transform.parent = spanTop.transform;
			goTop.transform.localScale = Vector3.one;
			goTop.transform.localPosition = Vector3.zero;
			goTop.SetActive(false);
			spanTop = goTop;

			GameObject goBottom = Instantiate(prefabItem) as GameObject;
			goBottom.transform.parent = spanBottom.transform;
			goBottom.transform.localScale = Vector3.one;
			goBottom.transform.localPosition = Vector3.zero;
			goBottom.SetActive(false);
			spanBottom = goBottom;

			EventDelegate.Add(Singleton<AccountManager>.Instance.OnLogoutComplete, Clean);
		}

		void OnDestroy() {
			EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLogoutComplete, Clean);
		}

		void Start() {
			prefabItem.SetActive(false);
			// Negated start height, so offsetLeaderboard plus the current y is the scroll
			// distance, 0 before any scrolling.
			offsetLeaderboard = -leaderboard.transform.localPosition.y;
			// Rows that fit the clip height, truncated: a clip height of 520 with 50-unit rows
			// gives 10. itemHeight is then the panel height divided by that count.
			nbItemsByPage = (int)(leaderboard.GetComponent<UIPanel>().finalClipRegion.w / prefabItem.GetComponent<UIWidget>().height);
			itemHeight = leaderboard.GetComponent<UIPanel>().height / nbItemsByPage;
		}

		/// <summary>
		/// Returns to the state before a first load. pagesLoaded is seeded with 0 so page 0 counts
		/// as loaded. Destroy only takes effect at the end of the frame, so childCount stays fixed
		/// while the loop runs.
		/// </summary>
		void Clean() {

			if (txtOffline != null) {
				txtOffline.SetActive(false);
			}
			myRank = -1;
			myItem = null;
			currentPage = 1;

			if (loading != null) {
				loading.SetActive(true);
			}
			if(pagesLoaded != null)
				pagesLoaded.Clear();
			if(pagesLoaded != null)
				pagesLoaded.Add(0);
			if(allScores != null)
				allScores.Clear();
			if(allItemsbyPage != null)
				allItemsbyPage.Clear();
			if(spanTop != null)
				spanTop.SetActive(false);
			if(spanBottom != null)
				spanBottom.SetActive(false);
			if(pageByGamerID != null)
				pageByGamerID.Clear();

			if (emptyLeaderboardLabel != null) emptyLeaderboardLabel.gameObject.SetActive(false);

			lastScore = null;
			myScore = null;
			referenceScore = null;

			for (int i = 0; i < leaderboard.transform.childCount; i++) {
				Destroy(leaderboard.transform.GetChild(i).gameObject);
			}
		}

		void GetLeaderboard() {
			EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete, GetLeaderboard);
			if (!OfflineModeManager.IsAnonymous()) {
				Singleton<AccountManager>.Instance.GetMyRank(
					(object _result) => {
						GameModeJson _json = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson)_result;
						myRank = (int)_json.rankOfFirst;
						// Pages are 1-based: with myRank 23 and 10 rows per page, this gives (22 /
						// 10) + 1 = 3.
						currentPage = ((myRank - 1) / nbItemsByPage) + 1;
						StartLoadLeaderboard();
					}, (string _errorMessage) => {
						currentPage = 1;
						StartLoadLeaderboard();
					}, 1, "private");
			}
			else {
				currentPage = 1;
				StartLoadLeaderboard();
			}
		}

		void StartLoadLeaderboard() {
			// Queue order is current, next, the one after, then previous; from page 1 that is 1,
			// 2, 3, 0, and 0 is dropped when popped.
			queueLoadingPages.Add(currentPage);
			queueLoadingPages.Add(currentPage + 1);
			queueLoadingPages.Add(currentPage + 2);
			queueLoadingPages.Add(currentPage - 1);
			StartLoadPages();
		}

		void StartLoadPages() {
			// Cleared before popping, so it stays false once the queue empties. A skipped page
			// recurses straight on to the next entry.
			loadingPages = false;
			if (queueLoadingPages.Count > 0) {
				int p = queueLoadingPages[0];
				queueLoadingPages.RemoveAt(0);
				if (p <= 0){
					StartLoadPages();
					return;
				}
				GetPage(p);
			}
		}

		void GetPage(int page) {
			// An already loaded page is not requested again; the queue just moves on.
			if (pagesLoaded.Contains(page)) {
				StartLoadPages();
				return;
			}
			loadingPages = true;

			Singleton<AccountManager>.Instance.GetLeaderboardScores(page, nbItemsByPage,
				(object _result) => { OnResultGetLeaderBoard(_result); },
				(string _errorMessage) => {
					OnFailGetLeaderBoard(_errorMessage);
				}, "private");
		}

		void OnFailGetLeaderBoard(string _errorMessage) {
			// "MissingScore" shows the be-the-first text and does not continue the queue. Other
			// errors show the error message only until a successful result resets
			// getLeaderboardFailed, then resume the queue after a delay. The failed page was
			// already popped, so it is not retried.
			if (_errorMessage == "MissingScore") {
				loading.SetActive(false);
				emptyLeaderboardLabel.gameObject.SetActive(true);
				emptyLeaderboardLabel.text = LocalizationManager.Get(localizationKeys.LeaderboardBeTheFirst);
			}
			else {
				ErrorHandler.AddErrorData("errmsg", _errorMessage);
				if (!getLeaderboardFailed)
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.LeaderboardGetFailTitle), LocalizationManager.Get(localizationKeys.LeaderboardGetFailMessage), null);
				getLeaderboardFailed = true;
				loading.SetActive(false);
				Invoke("StartLoadPages", timerLoadingPage);
			}
		}

		void OnResultGetLeaderBoard(object _result) {
			if (!this.gameObject.activeInHierarchy) {
				// Do not display the result if the leaderboard UI is not displayed
				return;
			}

			GameModeJson _json = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson)_result;
			// An empty board shows the be-the-first text but still falls through to the checks
			// below.
			if ((int)_json.maxpage == 0) {
				loading.SetActive(false);
				emptyLeaderboardLabel.gameObject.SetActive(true);
				emptyLeaderboardLabel.text = LocalizationManager.Get(localizationKeys.LeaderboardBeTheFirst);
			}
			// A page past the last one is not added to pagesLoaded; loading just moves on to the
			// next queued page.
			if ((int)_json.page > (int)_json.maxpage) {
				Invoke("StartLoadPages", timerLoadingPage);
				return;
			}
			// The my-rank button only shows when the player's rank is known and there is more than
			// one page.
			btnMyRank.SetActive(myRank != -1 && (int)_json.maxpage > 1);
			List<ScoreJson> scores = new List<TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.ScoreJson>(_json.scores);
			// Higher score first. Equal scores compare timestamps as strings, reversed, so the
			// lexically greater timestamp comes first.
			scores.Sort(delegate(ScoreJson x, ScoreJson y) {
				return (long)x.score.score == (long)y.score.score ? -1 * (x.score.timestamp.ToString()).CompareTo(y.score.timestamp.ToString()) : ((int)((long)y.score.score - (long)x.score.score));
			});
			allScores.AddRange(scores);
			// The merged list is re-sorted on every load so that IndexOf positions follow rank
			// order across pages.
			allScores.Sort(delegate(ScoreJson x, ScoreJson y) {
				return (long)x.score.score == (long)y.score.score ? -1 * (x.score.timestamp.ToString()).CompareTo(y.score.timestamp.ToString()) : ((int)((long)y.score.score - (long)x.score.score));
			});
			// Ranks follow from the page's first rank in sorted order: rankOfFirst 21 gives ranks
			// 21 through 30 on a 10-row page.
			int rank = (int)_json.rankOfFirst;
			foreach (ScoreJson score in scores) {
				score.rank = rank;
				GameObject goItem = Instantiate(prefabItem) as GameObject;

				if (leaderboard.transform.childCount <= 0) {
					referenceScore = score;
				}

				goItem.transform.parent = leaderboard.transform;
				goItem.transform.localScale = Vector3.one;
				goItem.SetActive(true);

				// Offset from the reference row: with reference rank 21, rank 23 gives -3, so y =
				// 247 - 3 * itemHeight. The reference row itself sits at 247 - itemHeight, and
				// better ranks sit higher.
				int idx = (int)referenceScore.rank - rank - 1;
				goItem.transform.localPosition = new Vector3(0, (idx * itemHeight) + (247), 0);
				FillData(goItem, score);
				pageByGamerID[score.gamer_id] = (int)_json.page;

				if (!allItemsbyPage.ContainsKey((int)_json.page)) {
					allItemsbyPage[(int)_json.page] = new List<GameObject>();
				}

				allItemsbyPage[(int)_json.page].Add(goItem);

				// The player's own row also fills both pinned copies so they match it.
				if (score.gamer_id == Singleton<AccountManager>.Instance.userAccount.gamerID) {
					myScore = score;
					myItem = goItem;
					FillData(spanTop, score);
					FillData(spanBottom, score);
				}
				++rank;
			}

			if (leaderboard.transform.childCount == 0) {
				emptyLeaderboardLabel.gameObject.SetActive(true);
				// The empty text depends on whether an earlier request failed since the last
				// success.
				if (getLeaderboardFailed) {
					emptyLeaderboardLabel.text = LocalizationManager.Get(localizationKeys.LeaderboardCouldntGetData);
				}
				else {
					emptyLeaderboardLabel.text = LocalizationManager.Get(localizationKeys.LeaderboardBeTheFirst);
				}
			}
			else {
				emptyLeaderboardLabel.gameObject.SetActive(false);
			}
			getLeaderboardFailed = false;

			loading.SetActive(false);
			leaderboard.GetComponent<UIScrollView>().ResetPosition();
			// A page is marked loaded only after its rows exist.
			pagesLoaded.Add((int)_json.page);

			Invoke("StartLoadPages", timerLoadingPage);
		}

		/// <summary>
		/// Looks up children by name ("Pseudo Label", "Frame", "Score Label", "Rank Label",
		/// "Stars/Star1" to "Star3", "AvatarBorder"), so the row prefab must have that hierarchy.
		/// Colors are only ever set here, never reset.
		/// </summary>
		void FillData(GameObject item, ScoreJson score) {
			if (score.profileProperty != null && !string.IsNullOrEmpty(score.profileProperty.PS)) {
				item.name = score.profileProperty.PS;
				item.transform.Find("Pseudo Label").GetComponent<UILabel>().text = score.profileProperty.PS.ToString().ToUpperInvariant();
			}
			// The player's row only gets the highlight color and sprite when the player ranks
			// below the top three.
			if (myRank > 3) {
				if ((int)score.rank == myRank) {
					item.transform.Find("Pseudo Label").GetComponent<UILabel>().color = colorSnap;
					item.transform.Find("Frame").GetComponent<UISprite>().spriteName = "rank_bar_SNAP";
				}
			}
			if ((int)score.rank > 3) {
				// Odd ranks below the podium get a light grey frame tint.
				if ((int)score.rank % 2 == 1)
					item.transform.Find("Frame").GetComponent<UISprite>().color = new Color(0.9f, 0.9f, 0.9f);
			}
			else {
				switch ((int)score.rank ) {
				case 1 :
					item.transform.Find("Pseudo Label").GetComponent<UILabel>().color = colorFirst;
					break;
				case 2 :
					item.transform.Find("Pseudo Label").GetComponent<UILabel>().color = colorSecond;
					break;
				case 3 :
					item.transform.Find("Pseudo Label").GetComponent<UILabel>().color = colorThird;
					break;
				}
			}

			item.transform.Find("Score Label").GetComponent<UILabel>().text = score.score.score.ToString().MakeThousandSeparations();
			item.transform.Find("Rank Label").GetComponent<UILabel>().text = score.rank.ToString().MakeThousandSeparations();

			item.transform.Find("Stars/Star1").gameObject.SetActive((int)score.rank == 1);
			item.transform.Find("Stars/Star2").gameObject.SetActive((int)score.rank == 2);
			item.transform.Find("Stars/Star3").gameObject.SetActive((int)score.rank == 3);
			ProfileAvatar c_avatar = item.transform.Find("AvatarBorder").GetComponent<ProfileAvatar>();
			if (c_avatar != null && score.profileProperty != null) {
				c_avatar.SetAvatar(score.profileProperty.AV);
			}
		}

		/// <summary>
		/// Page of the row at the current scroll position (lastScore, set by UpdateSpan), falling
		/// back to currentPage.
		/// </summary>
		public int GetIndexPage() {
			if (lastScore != null && pageByGamerID.ContainsKey(lastScore.gamer_id)) {
				return pageByGamerID[lastScore.gamer_id];
			}
			return currentPage;
		}

		void ActivePage(int _page, bool _active = true) {
			if (!allItemsbyPage.ContainsKey(_page)) {
				return;
			}

			List<GameObject> list = allItemsbyPage[_page];
			for (int i = 0; i < list.Count; ++i) {
				list[i].SetActive(_active);
			}
		}

		void Update() {
			int newPage = GetIndexPage();
			if (newPage != currentPage) {
				// Offsets use the old currentPage: going from 3 to 4 hides page 1, shows pages 4
				// and 5, and queues 5 and 6 if they are neither queued nor loaded.
				if (newPage > currentPage) {
					ActivePage(currentPage - 2, false);
					ActivePage(currentPage + 1);
					ActivePage(currentPage + 2);

					if (!queueLoadingPages.Contains(currentPage + 2) && !pagesLoaded.Contains(currentPage + 2))
						queueLoadingPages.Add(currentPage + 2);
					if (!queueLoadingPages.Contains(currentPage + 3) && !pagesLoaded.Contains(currentPage + 3))
						queueLoadingPages.Add(currentPage + 3);
				}
				else {
					ActivePage(currentPage + 2, false);
					ActivePage(currentPage - 1);
					ActivePage(currentPage - 2);
					if (!queueLoadingPages.Contains(currentPage - 2) && !pagesLoaded.Contains(currentPage - 2))
						queueLoadingPages.Add(currentPage - 2);
					if (!queueLoadingPages.Contains(currentPage - 3) && !pagesLoaded.Contains(currentPage - 3))
						queueLoadingPages.Add(currentPage - 3);
				}

				currentPage = newPage;

				if (queueLoadingPages.Count > 0 && !loadingPages) {
					StartLoadPages();
				}
			}
			// UpdateSpan indexes allScores, so it waits for at least one score.
			if (allScores.Count <= 0) {
				return;
			}
			UpdateSpan();

		}

		protected void UpdateSpan() {
			int idx = GetCurrentItemIndex();

			// The index is clamped into 0 to Count - 1, since scrolling past either end yields
			// values outside the list.
			lastScore = allScores[Mathf.Min(allScores.Count - 1, Mathf.Max(0, idx))];
			bool showTop = false;
			bool showBottom = false;
			// Pinned copies only show once the player's row is loaded and more than one page of
			// scores exists.
			if (myScore != null && allScores.Count > nbItemsByPage) {
				// The top copy shows when the real row has scrolled above it, and the bottom copy
				// when it has scrolled below it. The matching clip texture is assigned only when
				// it differs.
				showTop = myItem != null && myItem.transform.position.y > spanTop.transform.position.y && idx >= 0;
				showBottom = myItem != null && myItem.transform.position.y < spanBottom.transform.position.y && idx < allScores.Count;

				spanTop.SetActive(showTop);
				spanBottom.SetActive(showBottom);
				
				if (showTop) {
					var panelTop = leaderboard.GetComponent<UIPanel>();
					if (panelTop.clipping!=UIDrawCall.Clipping.TextureMask||panelTop.clipTexture != clipTextureTop) {
						panelTop.clipping = UIDrawCall.Clipping.TextureMask;
						panelTop.clipTexture = clipTextureTop;
					}
				} else if (showBottom) {
					var panelBottom = leaderboard.GetComponent<UIPanel>();
					if(panelBottom.clipping != UIDrawCall.Clipping.TextureMask || panelBottom.clipTexture != clipTextureBottom) {
						panelBottom.clipping = UIDrawCall.Clipping.TextureMask;
						panelBottom.clipTexture = clipTextureBottom;
					}
				} else {
					var panel = leaderboard.GetComponent<UIPanel>();
					panel.clipping = UIDrawCall.Clipping.SoftClip;
				}

			}
			else if(leaderboard.GetComponent<UIPanel>().clipping != UIDrawCall.Clipping.SoftClip) {
				leaderboard.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
			}

		}

		protected int GetCurrentItemIndex() {
			// Whole rows scrolled: a distance of 125 with 50-unit rows gives 2, added to the
			// reference row's list index. Before any row is placed, IndexOf returns -1.
			int rowIndex = Mathf.FloorToInt((offsetLeaderboard + leaderboard.transform.localPosition.y) / (itemHeight));
			int idx = allScores.IndexOf(referenceScore) + rowIndex;
			return idx;
		}

		public void GoToMyRank() {
			if (myScore == null || !pageByGamerID.ContainsKey(myScore.gamer_id)) {
				return;
			}
			lastScore = null;
			currentPage = pageByGamerID[myScore.gamer_id];
			int idx = allScores.IndexOf(myScore);
			// Scrolls by the row difference between the player's row and the current one. The
			// target is then cut toward zero to a multiple of one page height (C#'s % keeps the
			// dividend's sign), and the start offset is removed. Example with 50-unit rows and 10
			// per page: 1250 becomes 1000.
			float itemOffset = itemHeight * (idx - GetCurrentItemIndex());
			float newLocation = leaderboard.transform.localPosition.y + itemOffset;
			newLocation -= newLocation % (itemHeight * nbItemsByPage);
			newLocation -= offsetLeaderboard;
			leaderboard.transform.localPosition = new Vector3(0, newLocation, 0);

			ActivePage(currentPage - 1);
			ActivePage(currentPage);
			ActivePage(currentPage + 1);

			leaderboard.GetComponent<UIScrollView>().Press(true);
			UpdateSpan();
		}

		public void Close() {
			tweener.Hide(false);
		}

		/// <summary>
		/// The root camera is switched on whenever the panel is fetched.
		/// </summary>
		public static GameObject Instance() {

			if (instance == null) {
				GameObject prefab = ResourcesManager.Load("LeaderboardPanel") as GameObject;
				instance = UnifiedUIRootTools.AddChild(prefab) as GameObject;
			}
			if (!UnifiedUIRootTools.RootCamera.activeSelf) {
				UnifiedUIRootTools.RootCamera.SetActive(true);
			}
			return instance;
		}

		public static void Toggle() {
			LeaderboardScores board = Instance().GetComponent<LeaderboardScores>();
			// Tweener.Toggle's result decides whether Toggle is pushed to or removed from
			// AndroidKeysManager.
			if (board.tweener.Toggle(false)) {
				AndroidKeysManager.PushMethod(Toggle, true);
			}
			else {
				AndroidKeysManager.RemoveMethod(Toggle);
			}
			board.btnMyRank.SetActive(!OfflineModeManager.IsAnonymous());

			if (!board.tweener.InHiddenState) {
				// Reload only when never loaded or the data is older than updateTime.
				// GetLeaderboard is hooked to the tween's shown callback, so fetching starts after
				// the show animation.
				if (board.lastUpdateTime == -1f || Time.time - board.lastUpdateTime > board.updateTime) {
					board.Clean();

					board.lastUpdateTime = Time.time;
					EventDelegate.Add(board.tweener.callbackOnShown, board.GetLeaderboard);
				}
			}
		}
	}
}
