/*
 * Runs one round of the find-the-items game as a singleton with static state. InitGame builds the
 * first grid step, then waits for two things: the grid's OnReady event and every intro UI tween.
 * Whichever finishes last calls ReadyToStart, which shows the tutorial and then raises the warmup
 * event. StartGame opens the round to clicks. Update turns mouse clicks into item hits that
 * ItemClicked scores. Clearing every item of the wanted type moves to the next grid step. EndGame
 * waits for the grid to drain, then raises game-over and triggers the score screen after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELVOVIO.Engine;
using CasualUtilities;

public class Detective : TELVOVIO.Engine.Singleton<Detective> 
{
	public static int RemainingToFind { get; private set; }
	public static int TotalToFind { get; private set; }
	/// <summary>
	/// Zero-based index of the item just found. With 5 to find and 3 left, it gives 1.
	/// </summary>
	public static int CurrentRank { get { return TotalToFind - RemainingToFind - 1; } }
	public static string CurrentItemDesc { get; private set;  }
	public static ItemType CurrentItemType { get; private set; }
	public static bool GameRunning { get; private set; }
	public static bool GamePause { get; set; }
	public static bool GameOver { get; private set; }
	public static bool GameInitialized { get; private set; }
	
	public delegate void ItemClickedEventHandler(Item p_clicked, bool p_goodClick);
	public delegate void GameStateEventHandler();

	public static event ItemClickedEventHandler OnItemClicked;
	public static event GameStateEventHandler OnGameInitStarted;
	public static event GameStateEventHandler OnGameInitialized;
	public static event GameStateEventHandler OnGameWarmup;
	public static event GameStateEventHandler OnGameStarted;
	public static event GameStateEventHandler OnGameOver;

	public static void RaiseItemClickedEvent(Item p_clicked, bool p_goodClick)
	{
		if(OnItemClicked != null)
			OnItemClicked(p_clicked, p_goodClick);
	}
	
	public static void RaiseGameStateEvent(GameStateEventHandler p_handler)
	{
		if(p_handler != null)
			p_handler();
	}
	
	private static string m_singularDesc;
	private static float m_lastFoundTime;
	/// <summary>
	/// Counts intro tweens still running. -1 means nothing is being waited on, which is the
	/// starting value and the value after the UI is done.
	/// </summary>
	private static int m_pendingUIAnimsCount = -1;
	private static bool m_gridReady;

	protected override void Awake()
	{
		base.Awake();
		
		// A fixed seed makes grid generation repeat the same way between runs.
		if(GameManager.Instance.Settings.Detective.ForceRandomSeed)
			Random.seed = GameManager.Instance.Settings.Detective.RandomSeed;

		GameInitialized = false;
		GameOver = false;
		GameRunning = false;
		GamePause = false;
		// Clears the handlers left over from an earlier scene, here and on Grid and Item, so none
		// fire twice.
		ResetEvents();
	}

	void Update()
	{
		if(!GameInitialized || !GameRunning || GameOver)
			return;

		// detect clicks on OBJECTS
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 clickWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A ray with zero direction returns every collider on the Items layer under the click
			// point, so overlapping items all count as hits.
			RaycastHit2D [] hits = Physics2D.RaycastAll(clickWorldPos, Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Items"));

			if(hits != null && hits.Length > 0)
			{
				List<Item> clickedItems = new List<Item>();

				foreach(var hit in hits)
				{
					var item = hit.collider.gameObject.GetComponent<Item>();

					// Items are skipped while AllLocked is set, which holds from InitGame until
					// StartGame.
					if(item != null && !Item.AllLocked && item.Clickable)
						clickedItems.Add(item);
				}

                if(clickedItems.Count > 0)
                    ItemsClicked(clickedItems);
			}
		}
	}

	public static void InitGame()
	{
		if(GameInitialized)
			return;

		m_gridReady = false;
		// Subscribes to the grid events before the grid is generated, so the init and ready
		// callbacks cannot be missed.
		NextStep(init:true);
		Item.AllLocked = true;
		Score.Reset();
		Combo.Reset();
		Timer.Reset();

		GameManager.Instance.BoostersManager.ApplyPassiveBoosters();
		GameManager.Instance.BoostersManager.LockAll();
		RaiseGameStateEvent(OnGameInitStarted);
	}
	
	public static void StartGame()
	{
		if(GameRunning) 
			return;
		
		Timer.StartGame();
		m_lastFoundTime = Time.time;
		GameRunning = true;
		GameOver = false;
		GameManager.Instance.BoostersManager.UnlockAll();
		// Items are unlocked last, after the booster buttons.
		Item.AllLocked = false; // allow items click after unlocking boosters buttons
		RaiseGameStateEvent(OnGameStarted);
	}

	public static void EndGame()
	{
		GameRunning = false;
		GameOver = true;
		// The game-over event waits for the grid drain, so it is raised from GridDrainedListener.
		Grid.OnDrainEnd += GridDrainedListener;
		Grid.Instance.GameOver(CurrentItemType);
		GameManager.Instance.BoostersManager.LockAll();
        TutorialScreenActions.DisableTutorial();
    }
	
    public static void ItemsClicked(List<Item> p_items)
    {
        if(!GameRunning || GameOver || p_items == null || p_items.Count <= 0)
            return;

        // When items overlap, the wanted type wins. Otherwise the first hit is scored as a miss.
        Item item = p_items.FirstOrDefault(i => i.Type == CurrentItemType);

        if(item != default(Item))
            ItemClicked(item);
        else
            ItemClicked(p_items[0]);
    }
    
	public static void ItemClicked(Item p_item)
	{
		if(!GameRunning || GameOver || p_item == null)
			return;
		
		bool goodClick = p_item.Type == CurrentItemType;

		if(goodClick)
		{
			float ct = Time.time;
			float dt = ct - m_lastFoundTime;
			// A zero interval is replaced by 1 second, so later steps never get a zero gap.
			dt = !Mathf.Approximately(dt, 0.0f) ? dt : 1.0f;
			
			// Combo is updated before Score.Add, so the score reads the new multiplier. The true
			// flag marks the last item of the step.
			Combo.GoodClick(dt);
			Score.Add(dt, RemainingToFind == 1, p_item.transform.position);
			RaiseItemClickedEvent(p_item, true);
			p_item.Remove(true);
			RemainingToFind--;
			m_lastFoundTime = ct;
			
			if(RemainingToFind == 0)
			{
				// The step bonus is added before NextStep changes CurrentItemType.
				Combo.ChallengeCompleted();
				NextStep();
			}
			else if(RemainingToFind == 1)
			{
				CurrentItemDesc = m_singularDesc;
			}
			
			// permet de déclencher les sons 'bravo' en fonction du combo
			string soundName = string.Empty;

			// Plays one of four cheer sounds chosen by the multiplier; values of 4 and above all
			// use Combo4.
			switch(Combo.Multiplier)
			{
				case 1:
					soundName = "Combo1";
					break;
				case 2:
					soundName = "Combo2";
					break;
				case 3:
					soundName = "Combo3";
					break;
				case 4:
				default:
					soundName = "Combo4";
					break;
			}

			if(!string.IsNullOrEmpty(soundName))
				SoundManager.Instance.Play(soundName);

		}
		else
		{
			Combo.MissClick();
			p_item.MissClicked();
			SoundManager.Instance.Play("WrongItem");
			RaiseItemClickedEvent(p_item, false);
		}
	}

	private static void NextStep(bool init = false)
	{
		if(init)
		{
			Grid.OnInit += StartUIAnimation;	// wait for anims end before starting
			Grid.OnReady += GridIsReady;		// wait until grid is ready
		}

		Grid.Instance.GenerateNextStep(init);
		var item = Grid.Instance.RandomItem(CurrentItemType);
		// The step's target is every item of the chosen type now on the grid.
		TotalToFind = Grid.Instance.CountItemType(item.Type);
		RemainingToFind = TotalToFind;
		CurrentItemType = item.Type;
		
		CurrentItemDesc = item.PluralDesc;
		m_singularDesc = item.SingularDesc;
		// A step with a single item uses the singular description from the start.
		if(RemainingToFind == 1)
			CurrentItemDesc = m_singularDesc;
	}

	private static void ReadyToStart()
	{
		// Both the grid path and the UI path can reach this method, so this guard lets only the
		// first call through.
		if(GameInitialized)
			return;

		GameInitialized = true;
		RaiseGameStateEvent(OnGameInitialized);
		TutorialScreenActions.ShowTutorial(null, StartWarmup);
	}

	private void TriggerJDScore()
	{
		ScoreScreenActions.EndGame((int)Score.Value);
	}

	static void WaitForUIAnimationEnd()
	{
		if(m_pendingUIAnimsCount < 0)
			return;

		--m_pendingUIAnimsCount;

		if(m_pendingUIAnimsCount == 0)
			UIIsReady();
	}

	private static void StartUIAnimation()
	{
		SoundManager.Instance.Play("ObjectFillGrid");
        Grid.OnInit -= StartUIAnimation;
        var listUI = GameObject.FindGameObjectsWithTag("AnimatedUI");
		
		// if UI animated, move it before runnning warmup state
		if(listUI != null && listUI.Length > 0)
		{
			// Set to 0 so the counter tracks this batch of tweens. Each tween found adds 1, and
			// each finished tween removes 1 through WaitForUIAnimationEnd.
			m_pendingUIAnimsCount = 0;

			foreach(var ui in listUI)
			{
				var pos = ui.GetComponent<TweenPosition>(); 

				if(pos != null)
				{
					ui.transform.position = pos.from;
					pos.enabled = true;
					m_pendingUIAnimsCount++;
					pos.AddOnFinished(new EventDelegate(WaitForUIAnimationEnd));
				}
			}

			// Booster buttons add the number of animations they started to the same counter.
			m_pendingUIAnimsCount += GameManager.Instance.m_boostersListUI.AnimateOnStart(WaitForUIAnimationEnd);
		}
		else // no animation
		{
			ReadyToStart();
		}
	}
	
	private static void GridDrainedListener()
	{
		Grid.OnDrainEnd -= GridDrainedListener;
		RaiseGameStateEvent(OnGameOver);
		float waitBeforeScoreAnim = Settings.Get().Detective.WaitBeforeScoreAnim;
		// TriggerJDScore is called by name via Invoke, so renaming it breaks the score screen.
		// Negative waits are raised to 0.
		Instance.Invoke("TriggerJDScore", waitBeforeScoreAnim > 0f ? waitBeforeScoreAnim : 0f);
	}

	public static void ResetEvents()
	{
		OnItemClicked = null;
		OnGameInitStarted = null;
		OnGameInitialized = null;
		OnGameWarmup = null;
		OnGameStarted = null;
		OnGameOver = null;
		
		Grid.ResetEvents();
		Item.ResetEvents();
	}

	private static void GridIsReady()
	{
		m_gridReady = true;

		// A count of zero or less means no UI tween is pending, so the grid alone decides when
		// play can start.
		if(m_pendingUIAnimsCount <= 0)
		{
			ReadyToStart();
		}
	}

	private static void UIIsReady()
	{
		// Resets to -1 so any further finish callbacks are ignored.
		m_pendingUIAnimsCount = -1;

		if(m_gridReady)
		{
			ReadyToStart();
		}
	}

	private static void StartWarmup()
	{
		RaiseGameStateEvent(OnGameWarmup);
		
	}
}
