/*
 * Fetches a JSON list of news entries from a game-wide cloud key-value store once the player is
 * logged in and not anonymous, then shows a popup for each entry that is currently valid and has
 * no recorded check time. Closing a popup stamps that entry with the current time, records it in
 * newsCheckedList and writes a map of entry ids to ISO check times to the user's key-value store.
 * LoadNews also runs through onDestroyInstanceDelegate, and does nothing while the object is
 * inactive in the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using TELVOVIO.ClanOfTheCloud;
using LitJson;
using System.Linq;
using System;

namespace TELVOVIO.Engine
{
	[Manager]
	public class NewsManager : Singleton<NewsManager> {
		private const string GameId = "your-cloud-game-id";

		public List<News> newsList;

		public Dictionary<string, string> newsCheckedList = new Dictionary<string, string>();

		public bool debug = false;

		public class News{
			public string id { get; set; }
			public string name { get; set; }
			public string json { get; set; }
			public string start { get; set; }
			public string end { get; set; }
			public string bundle { get; set; }
			/// <summary>
			/// start and end hold Unix timestamps as strings, so double.Parse throws on null or
			/// non-numeric text; both bounds are inclusive against local DateTime.Now, and a bundle
			/// of "all" matches any build.
			/// </summary>
			public bool isValid{
				get{		
					DateTime start = CloudBuilderManager.UnixTimeStampToDateTime(double.Parse(this.start));
					DateTime end = CloudBuilderManager.UnixTimeStampToDateTime(double.Parse(this.end));

					bool date_valid = start <= DateTime.Now && end >= DateTime.Now;			
					bool time_valid = true;

					bool bundle_valid = this.bundle == "all" || this.bundle == AccountManager.Instance.gameVersionParameters.bundleIdentifier;

					return date_valid && time_valid && bundle_valid;
				}
			}

			public DateTime lastCheckTime { get; set; }
		}

		// Use this for initialization
		void Start () {			
			if(AccountManager.Instance.IsLoggedIn){
				OnLoggedIn();
			}else{
				// Otherwise waits for the login event; OnLoggedIn removes this callback only once
				// the anonymous check has passed.
				EventDelegate.Add(AccountManager.Instance.OnLoginComplete, new EventDelegate.Callback(OnLoggedIn));            
			}		

			onDestroyInstanceDelegate += LoadNews;
		}

		void OnDestroy(){
			onDestroyInstanceDelegate -= LoadNews;      
		}

		void OnLoggedIn(){
			if(OfflineModeManager.IsAnonymous()){
				return;
			}    

			EventDelegate.Remove(AccountManager.Instance.OnLoginComplete, new EventDelegate.Callback(OnLoggedIn));
			LoadNews();	
		}

		void LoadNews(){
			if(!this.gameObject.activeInHierarchy){
				return;
			}

			CloudBuilder_Game.KeyValueRead(GameId, CloudBuilderManager.Instance.keyValuesKeys.news,
				delegate(CloudBuilder_GameObjects.KeyValueReadResult keyValueReadResult){
					// Replaces newsList wholesale, then copies each check time held in
					// newsCheckedList onto the entry with the same id, so news already closed
					// stays hidden.
					newsList = JsonMapper.ToObject<List<News>>((string)keyValueReadResult.value);

					foreach(KeyValuePair<string, string> kv in newsCheckedList){
						foreach(News n in newsList){
							if(n.id == kv.Key){
								n.lastCheckTime = CloudBuilderManager.IsoStringToDateTime(kv.Value);
							}
						}
					}

					DisplayNews();
				},      
				delegate(string error) {
				}
			);
		}

		public void DisplayNews(){
			foreach(News a in newsList){

				// A lastCheckTime still at default(DateTime) means no check time was recorded for
				// this entry.
				if(a.isValid && a.lastCheckTime == default(DateTime)){			

					JsonData json = JsonMapper.ToObject(a.json);

					PopUp popUp = PopupCreator.Create(json, false);
					popUp.GetComponent<UIPanel>().sortingOrder = 10;
					popUp.name = "News_" + a.id;
					AddClosePopupDelegate(popUp, a);         
				}
			}         
		}

		public void AddClosePopupDelegate(PopUp popup, News a_news){
			PopUpTools.AddOnCloseAction(popup, new EventDelegate(()=>{        
				OnClosePopup(a_news);
			})); 
		}

		private void OnClosePopup(News a_news){
			a_news.lastCheckTime = System.DateTime.Now;
			newsCheckedList[a_news.id] = CloudBuilderManager.DateTimeToIsoString(a_news.lastCheckTime);
			SaveNewsChecked();
		}


		private void SaveNewsChecked(){
			// Serializes every entry of newsList rather than newsCheckedList, so entries never
			// closed are written with the ISO string of default(DateTime); ToDictionary throws if
			// two entries share an id.
			string json = JsonMapper.ToJson(newsList.ToDictionary(n => n.id, n => CloudBuilderManager.DateTimeToIsoString(n.lastCheckTime)));

			CloudBuilder_User.KeyValueWrite(GameId, CloudBuilderManager.Instance.keyValuesKeys.newsCkecked, json, 
				delegate(CloudBuilder_UserObjects.KeyValueWriteResult keyValueWriteResult){
				},
				delegate(string error) {
				}
			);

		}

	}
}
