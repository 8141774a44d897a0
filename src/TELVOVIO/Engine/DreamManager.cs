/*
 * Loads the dream catalogue from the cloud after login and keeps the player's chosen dream. Start
 * wires account events so that loading runs at login and again on regaining focus after the
 * account is fetched; logout clears the chosen dream. LoadDreams checks the current contest, then
 * either reads the whole catalogue as JSON and parses it recursively into a DreamUniverse tree, or
 * fetches only the user's dream through a batch call and wraps it in a one-category universe. Both
 * paths set dream from the account's chosenDream, then fire their event list. Failures open a
 * popup whose retry runs LoadDreams again.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_BatchModels;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine
{
    [Manager]
	public class DreamManager : Singleton<DreamManager>, Model
	{
		/// <summary>
		/// Written through the dream property so that OnSetDream fires; ResetDream clears it
		/// directly and fires nothing.
		/// </summary>
		private Dream m_myDream = null;
		private DreamUniverse m_dreamUniverse = null;
		private bool dreamChosenWhileTutoRunning = false;
		
		public bool DreamChosenWhileTutoRunning
		{
			get{ return dreamChosenWhileTutoRunning; }
			set{ dreamChosenWhileTutoRunning = value; }
		}

		/// <summary>
		/// Searches the top-level categories in order, depth first, and returns the first dream
		/// with the id. Returns null when the universe is not loaded or no dream matches.
		/// </summary>
		public Dream GetDreamByID(int a_id)
		{
			if (dreamUniverse == null)
			{
				return null;
			}
			
			foreach (DreamCategory category in dreamUniverse.categories)
			{
				Dream dream = GetDreamByIdInCategory(a_id, category);
				
				if (dream != null)
				{
					return dream;
				}
			}
			
			return null;
		}

		/// <summary>
		/// A category that has dreams is searched only through its own dreams; its subcategories
		/// are visited only when it has none.
		/// </summary>
		protected Dream GetDreamByIdInCategory(int a_id, DreamCategory a_category)
		{
			if (a_category.HasDreams)
			{
				foreach (Dream dream in a_category.dreams)
				{
					if (dream.id == a_id)
					{
						return dream;
					}
				}
			}
			else
			{
				foreach (DreamCategory category in a_category.categories)
				{
					Dream d = GetDreamByIdInCategory(a_id, category);
					
					if (d != null && d.id == a_id)
					{
						return d;
					}
				}
			}
			
			return null;
		}

		[HideInInspector]
		public List<EventDelegate> OnDreamUniverseLoaded = new List<EventDelegate>();

		[HideInInspector] 
		public List<EventDelegate> OnChooseDream;

		[HideInInspector]
		public List<EventDelegate> OnForceDreamChoice = new List<EventDelegate>();

		[HideInInspector]
		public List<EventDelegate> OnFailLoadDreamUniverse = new List<EventDelegate>();
		
		[HideInInspector]
		public List<EventDelegate> OnDreamLoaded = new List<EventDelegate>();

		public SuccessDelegate OnSetDream;

        [System.Serializable]
        public class LocalizationKeys
        {
			[LocalizationKey]
            public string DreamChoice = "DreamChoice";

			[LocalizationKey]
            public string DreamFailTitle = "DreamFailTitle";

			[LocalizationKey]
            public string DreamHaveToChoose = "DreamHaveToChoose";

			[LocalizationKey]
            public string DreamUniverseFail = "DreamUniverseFail";
        }

        public LocalizationKeys localizationKeys = new LocalizationKeys();

        
        /// <summary>
        /// Logout clears only the chosen dream, and the universe stays loaded. If the player is not
        /// logged in yet, loading waits for OnLoginComplete.
        /// </summary>
        public void Start () 
		{
			EventDelegate.Add(AccountManager.Instance.OnLogoutComplete, ResetDream);
			
			EventDelegate.Add(AccountManager.Instance.OnApplicationFocusAfterGetUserAccount, OnApplicationFocusAfterGetUserAccount);
			
			if (AccountManager.Instance.IsLoggedIn)
			{
				LoadDreams();
			}
			else
			{
				EventDelegate.Add (AccountManager.Instance.OnLoginComplete, LoadDreams);
			}
        }
		
		private void OnApplicationFocusAfterGetUserAccount()
		{
			LoadDreams();
		}			

        private void LoadDreams()
		{					
			// Anonymous offline players get no dreams and no retry popup.
			if(OfflineModeManager.IsAnonymous())
				return;
			
			// Drops the login subscription, so a later login event does not start another load
			// through it.
			EventDelegate.Remove(AccountManager.Instance.OnLoginComplete, LoadDreams);

			// Both loaders run only after the contest check succeeds. DjinnHouse mode loads the
			// whole catalogue; any other mode loads only the user's dream. A failed check shows
			// the retry popup with its message.
			Singleton<AccountManager>.Instance.CheckCurrentContest(
			
				() => 
				{
					if(OfflineModeManager.IsDjinnHouse())
						LoadAllDreams();
					else
						LoadOnlyUserDream();
				},
				(string a_errorMessage) =>
				{			
					LoadDreamUniverseFailedRetry(a_errorMessage);
				}
			);		        
        }
				
		private void LoadAllDreams ()
		{
			CloudBuilder_Game.KeyValueRead
			(
				"YOUR_GAME_ID", 
				AccountManager.ContestDreamsName, 

				//-----------------------------------------------------
				// Success
				//-----------------------------------------------------   
				(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult) => 
				{
					// A missing value counts as a failure and shows the retry popup with an empty
					// message.
					if (_keyValueReadResult.value != null)
					{
						ComputeDreams(_keyValueReadResult.value);
	
						// Setting dream fires OnSetDream before OnDreamUniverseLoaded runs, so
						// listeners of the second event can read dream. If chosenDream matches no
						// parsed id, dream becomes null.
						dream = GetDreamByID((int) AccountManager.Instance.userAccount.chosenDream);
	
						EventDelegate.Execute(OnDreamUniverseLoaded);
					}
					else
					{
						LoadDreamUniverseFailedRetry();
					}
				},
	
				//-----------------------------------------------------
				// Error
				//-----------------------------------------------------   
				(string _errorMessage) => 
				{
					LoadDreamUniverseFailedRetry(_errorMessage);
				}
			);		
		}
		
		private void LoadOnlyUserDream ()
		{
			// The parameters carry the contest key name and the chosen dream id for the
			// ContestUserDream batch.
			Dictionary<string, object> parameters = ContestUserDream.ToDictionary
			(
				"YOUR_GAME_ID",  
				AccountManager.ContestDreamsName,
				(int) AccountManager.Instance.userAccount.chosenDream 
			);
			
			CloudBuilder_User.Batch
			(
				"YOUR_GAME_ID", 
				"ContestUserDream", 
				JsonMapper.ToJson(parameters), 
				//-----------------------------------------------------   
				// Success
				//-----------------------------------------------------   
				(object _batchResult) => 
				{	
					if(_batchResult != null)
					{
						// When the result is null, is not a KeyValueReadResult, or has no value,
						// neither an event nor the retry popup runs.
						ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueReadResult result = _batchResult as ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueReadResult;
						
						if(result != null)
						{
							if(result.value != null)
							{
								// The one parsed dream goes into a new category inside a new
								// universe that replaces any earlier one. The dream's category
								// field stays unset, and the wrapper category keeps its default
								// values.
								Dream myDream = ParseDream(JsonMapper.ToObject(result.value));

								dreamUniverse = new DreamUniverse();
								
								DreamCategory dreamCategory = new DreamCategory();
								
								dreamCategory.dreams.Add(myDream);
								
								dreamUniverse.categories.Add(dreamCategory);
								
								dream = GetDreamByID((int) AccountManager.Instance.userAccount.chosenDream);
								
								if(OnDreamLoaded != null)
									EventDelegate.Execute(OnDreamLoaded);
							}
						}
					}		
				},
	
				//-----------------------------------------------------
				// Error
				//-----------------------------------------------------   
				(string _errorMessage) => 
				{
					LoadDreamUniverseFailedRetry(_errorMessage);
				}
			);			
		}
		
		/// <summary>
		/// Retry runs the whole LoadDreams chain again, contest check included. The second choice
		/// runs OnFailLoadDreamUniverse.
		/// </summary>
		public void LoadDreamUniverseFailedRetry(string a_errorMessage = "")
		{				
			List<EventDelegate> retryAction = new List<EventDelegate>();
			retryAction.Add
            (
				new EventDelegate
				(
					() => 
					{
						LoadDreams();
				    }
                )
            );
			
			ErrorHandler.DisplayMessageWithChoices
			(
            	LocalizationManager.Get(Singleton<CloudBuilderManager>.Instance.localizationKeys.CotcErrorTitle),
				string.Format(LocalizationManager.Get(localizationKeys.DreamUniverseFail), a_errorMessage),
				
				//-----------------------------------------------------
				// Actions
				//-----------------------------------------------------   
            	retryAction,
            	LocalizationManager.Get(AccountManager.Instance.localizationKeys.Retry),
            	
            	OnFailLoadDreamUniverse,
            	LocalizationManager.Get(AccountManager.Instance.localizationKeys.No)
			);			
		}

        /// <summary>
        /// Waits for a choice only when chosenDream is 0 and tutorialDone is exactly "True". In
        /// that case the callback is made one-shot, queued on OnChooseDream, and the forced-choice
        /// popup is shown. Otherwise it runs at once: chosenDream 12 calls back immediately.
        /// </summary>
        public void GetChosenDream(EventDelegate pOnGetDream)
		{
			if(AccountManager.Instance.userAccount.chosenDream == 0 && !string.IsNullOrEmpty(AccountManager.Instance.userAccount.tutorialDone) && AccountManager.Instance.userAccount.tutorialDone == "True")
			{
                pOnGetDream.oneShot = true;
			    EventDelegate.Add (OnChooseDream, pOnGetDream);
				ShowForceDreamChoicePopup();
			}
			else
			{					
		        pOnGetDream.Execute();   
			}
		}
		
		private void ResetDream() 
		{
			m_myDream = null;
		}
		
		public Dream dream
		{
			// Every assignment invokes OnSetDream, even when the value is unchanged or null.
			set
			{
				m_myDream = value;

				if (OnSetDream != null)
				{
					OnSetDream.Invoke();
				}
			}

			get
			{
				return m_myDream;
			}
		}
		
		public bool HasDream()
		{
			return m_myDream != null;
		}

        public DreamUniverse dreamUniverse
        {
	        get { return m_dreamUniverse; }
			set { m_dreamUniverse = value;}
	    }

        public void ShowForceDreamChoicePopup()
        {  
			// Shows nothing while the tutorial runs. The popup's action list is
			// OnForceDreamChoice, with an empty label.
			if(AccountManager.Instance.isTutoRunning == false)
				PopUpTools.CreateActionBox(
				LocalizationManager.Get(localizationKeys.DreamChoice),
				LocalizationManager.Get(localizationKeys.DreamHaveToChoose),
				OnForceDreamChoice,
				string.Empty,
				null);
		}

        /// <summary>
        /// The text must be a JSON array of category objects. The new universe is assigned before
        /// parsing starts, so an exception partway through leaves a partly filled universe in
        /// place.
        /// </summary>
        private void ComputeDreams(string a_dreamsDataString)
        {
            JsonData categories = JsonMapper.ToObject(a_dreamsDataString);
            
            dreamUniverse = new DreamUniverse();

            foreach (JsonData categoryData in categories)
            {
				DreamCategory category = ParseCategory(categoryData);
                dreamUniverse.categories.Add(category);
            }
        }

        /// <summary>
        /// Every field is optional. Subcategories are parsed recursively and get parent set to this
        /// category, and each dream gets category set, so links run both ways. type must be an enum
        /// name such as "Gifts", or Enum.Parse throws.
        /// </summary>
        private DreamCategory ParseCategory(JsonData a_categoryData)
        {
            DreamCategory category = new DreamCategory();
            
            if (a_categoryData.Keys.Contains("titleLocalization"))
            {
                category.titleLocalization = a_categoryData["titleLocalization"].ToString();
            }
            
            if (a_categoryData.Keys.Contains("mediaURL"))
            {
                category.mediaURL = a_categoryData["mediaURL"].ToString();
            }

            if (a_categoryData.Keys.Contains("type"))
            {
				category.type = (DreamCategory.eCategoryType) System.Enum.Parse(typeof(DreamCategory.eCategoryType), a_categoryData["type"].ToString());
            }

            if(a_categoryData.Keys.Contains("dreams"))
            {
                foreach (JsonData dreamData in a_categoryData["dreams"])
                {
					Dream dream = ParseDream(dreamData);

					dream.category = category;

                    category.dreams.Add(dream);
                }

            }

            if (a_categoryData.Keys.Contains("categories"))
            {
                foreach (JsonData subCategoryData in a_categoryData["categories"])
                {
                    DreamCategory subCategory = ParseCategory(subCategoryData);
					
					category.categories.Add(subCategory);
	
					subCategory.parent = category;
                }
            }

            return category;
        }

        /// <summary>
        /// Fields missing from the JSON keep Dream's defaults, such as id -1. id and crystalPrice
        /// are cast from JSON integers, while latitude and longitude are parsed from their text.
        /// comingsoon is an integer where any nonzero value means true: 1 gives true and 0 gives
        /// false.
        /// </summary>
        private Dream ParseDream(JsonData dreamData)
        {
            Dream dream = new Dream();
            
            if (dreamData.Keys.Contains("titleLocalization"))
            {
                dream.titleLocalization = dreamData["titleLocalization"].ToString();
            }

            if (dreamData.Keys.Contains("descriptionLocalization"))
            {
                dream.descriptionLocalization = dreamData["descriptionLocalization"].ToString();
            }

            if (dreamData.Keys.Contains("mediaURL"))
            {
                dream.mediaURL = dreamData["mediaURL"].ToString();
            }

            if (dreamData.Keys.Contains("facebookURL"))
            {
                dream.facebookURL = dreamData["facebookURL"].ToString();
            }

            if (dreamData.Keys.Contains("id"))
            {
                dream.id = (int) dreamData["id"];
            }

            if (dreamData.Keys.Contains("latitude"))
            {
                dream.latitude = float.Parse(dreamData["latitude"].ToString());
            }

            if (dreamData.Keys.Contains("longitude"))
            {
                dream.longitude = float.Parse(dreamData["longitude"].ToString());
            }

            if (dreamData.Keys.Contains("crystalPrice"))
            {
                dream.crystalPrice = (int) dreamData["crystalPrice"];
            }
			
            if (dreamData.Keys.Contains("comingsoon"))
            {
                dream.comingSoon = System.Convert.ToBoolean((int)dreamData["comingsoon"] );
            }
            
            return dream;
        }

		/// <summary>
		/// Uses the chosen dream's price to convert the account's crystals. With no dream chosen it
		/// reports "0".
		/// </summary>
		public string DreamTickets
		{
			get
			{
				if (m_myDream == null)
				{
					return "0";
				}
				else
				{
					return m_myDream.ConvertCrystalsToTickets((int)AccountManager.Instance.userAccount.dorrolixCrystals).ToString();
				}
			}
		}

		public int IntDreamTickets
		{
			get
			{
				return int.Parse(DreamTickets);
			}
		}
	}
}
