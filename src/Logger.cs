/*
 * Keeps an in-memory log of key/value entries, indexed by numeric id, by key and by time-of-day
 * string, and appends each new entry as a line on every registered UILabel. The static AddLog and
 * AddLabel create the singleton on demand through Init, then forward to instance methods. After
 * each add or removal the cached JSON texts are rebuilt, so toString holds an object that maps
 * each key to its array of entries. TrackIn parses JSON of that same shape from a label and
 * replays its entries through AddLog.
 */
using System.Collections.Generic;
using TELVOVIO;
using UnityEngine;
using LitJson;


[ExecuteInEditMode]
public class Logger : TELVOVIO.Engine.Singleton<Logger> 
{
	[System.Serializable]
	public class Value
	{
		/// <summary>
		/// Shared counter for all Value instances. Each construction takes the current number and
		/// increments it, so ids start at 1 and are not reused after a removal.
		/// </summary>
		public static int ID = 1;
		
		public int     id;
		public string time;
		public string date;
		public string key;
		public string value;
		public string toString;
		public string toLongString;
		
		public Value(string k, object v, string d = "", string t = "")
		{
			id =  ID++;
			
			// An empty d means now: date takes GetDate(), the UTC time of day, and time takes
			// Time.time, the seconds since startup, as text.
			date = (d==string.Empty) ? GetDate() : d;
			time = (t==string.Empty) ? Time.time.ToString() : t;
			key = k;
			value = (v==null) ? string.Empty : v.ToString();
			
			// The id is not written; the JSON holds only time, date, key and value, each passed
			// through Escape.
			toString = "{\"time\":\""+Escape(time)+"\",\"date\":\""+Escape(date)+"\",\"key\":\""+Escape(key)+"\",\"value\":\""+Escape(value)+"\"}";
		}
		
		public static string Escape(string s)
		{
			// Backslashes are doubled before quotes are escaped, so the backslash added in front
			// of a quote is not doubled again: a"b\ becomes a\"b\\. Only these two characters are
			// escaped.
			return (s == null) ? s : s.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
		
		public override string ToString()
		{
			return toString;
		}
	}
	
	protected string json;
	protected UILabel JSON;
	protected GameObject popupTrackIn;

	public bool debug = false;
	
	[SerializeField]protected List<UILabel> labels = new List<UILabel>();
	
	public Dictionary<int, Value>		logsByID   = new Dictionary<int, Value>();
	public Dictionary<string, List<int>>logsByKey  = new Dictionary<string, List<int>>();
	
	public Dictionary<string, string>	allLogsByKeyToString = new Dictionary<string, string>();
	
	public List<string>					dates = new List<string>();
	public Dictionary<string, List<int>>logsByDate  = new Dictionary<string, List<int>>();
	
	public Dictionary<string, string>		allLogsByDateToString = new Dictionary<string, string>();
	
	protected string		   		toString;
	
	void Update()
	{
	}
	
	public void TrackIn()
	{
		if(popupTrackIn != null)
			popupTrackIn.SetActive(false);
		
		
		// Skips the import when the label text is unchanged since the last one, so a second press
		// does not add duplicate entries.
		if(JSON.text == json)
			return;
		
		json = JSON.text;
		JsonData j = JsonMapper.ToObject(json);
		
		// Expects an object that maps each key to an array of entry objects, which is the shape
		// toString produces. Entries without a "value" field are skipped, and a missing date or
		// time falls back to GetDate().
		foreach(string key in j.Keys)
		{
			JsonData values = j[key];
			for (int i = 0 ; i < values.Count ; ++i)
			{
				JsonData v = values[i];
				if (v.Keys.Contains("value"))
				{
					string date = (!v.Keys.Contains("date") || v["date"] == null) ? GetDate() : v["date"].ToString();
					string time = (!v.Keys.Contains("time") || v["time"] == null) ? GetDate() : v["time"].ToString();
					
					AddLog(key, v["value"], date, time);
				}
			}
		}
	}
	
	public void PlayBonto()
	{
		Application.LoadLevel("BontoGameScene");	
	}
	
	/// <summary>
	/// When no instance exists yet, creates a GameObject named Logger carrying this component, so
	/// the static calls work without a Logger placed in the scene.
	/// </summary>
	protected static void Init()
	{
		if (Instance == null)
		{
			GameObject go = new GameObject();
			go.name = "Logger" ;
			m_instance = go.AddComponent<Logger>();
		}
	}
	
	public static void AddLabel(UILabel label)
	{
		Init();
		
		// A label that is already registered is not added again, so it does not get each line
		// twice.
		if(Instance.labels.Contains(label) == false)
			Instance.labels.Add(label);
	}
	
	public static Value AddLog(string key, object value = null, string date = "", string time = "")
	{
		Init();
		
		return Instance.InstanceAddLog(key, value, date, time);
	}
	
	/// <summary>
	/// Registers the entry in all three indexes and appends a line to each label. It then rebuilds
	/// the cached JSON for the entry's key and date. The returned Value's id can be passed to
	/// RemoveLogByID.
	/// </summary>
	public Value InstanceAddLog(string key, object value, string date, string time)
	{
		Value val = new Value(key, value, date, time);
		
		logsByID[val.id] = val;
		
		if(logsByKey.ContainsKey(key) == false)
			logsByKey[key] = new List<int>();
		
		logsByKey[key].Add(val.id);
		
		
		if(logsByDate.ContainsKey(val.date) == false)
		{
			logsByDate[val.date] = new List<int>();
			dates.Add(val.date);
			// Sorting runs only when a new date string appears. It compares the strings, not
			// parsed times.
			dates.Sort();
		}
		
		logsByDate[val.date].Add(val.id);
		
		
		// The label line shows the raw value, not the escaped text.
		string m = "[Logger]("+val.date+") "+key+" : "+value;
		
		foreach(UILabel label in labels)
			label.text += m+'\n';
		
		UpdateAllLogsToString(key);
		UpdateAllLogsByDateToString(val.date);
		
		return val;
	}
	
	/// <summary>
	/// Rebuilds the array for one key, then the whole top-level object from every key still in
	/// logsByKey. A key with no entries left gets "[]" in the cache but drops out of toString. Each
	/// call walks all keys.
	/// </summary>
	protected void UpdateAllLogsToString(string key)
	{
		if(logsByKey.ContainsKey(key) == false)
		{
			allLogsByKeyToString[key] = "[]";	
		}
		else
		{
			List<string> list = new List<string>();
			List<int> ids = logsByKey[key];
			foreach(int id in ids)
				list.Add(logsByID[id].toString);
			
			allLogsByKeyToString[key] = "["+string.Join(",", list.ToArray())+"]";
		}
		
		List<string> all = new List<string>();
		foreach(string k in logsByKey.Keys)
			all.Add("\""+Value.Escape(k)+"\":"+allLogsByKeyToString[k]);
		
		toString = "{"+string.Join(",", all.ToArray())+"}";
	}
	
	protected void UpdateAllLogsByDateToString(string date)
	{
		if(logsByDate.ContainsKey(date) == false)
		{
			allLogsByDateToString[date] = "[]";	
		}
		else
		{
			List<string> list = new List<string>();
			List<int> ids = logsByDate[date];
			foreach(int id in ids)
				list.Add(logsByID[id].toString);
				
			allLogsByDateToString[date] = "["+string.Join(",", list.ToArray())+"]";
		}
	}
	
	/// <summary>
	/// Builds the array afresh from logsByKey instead of reading the cache. An unknown key gives
	/// "[]".
	/// </summary>
	public string AllLogsToString(string key)
	{
		if(logsByKey.ContainsKey(key) == false)
			return "[]";
			
		List<string> list = new List<string>();
		List<int> ids = logsByKey[key];
		foreach(int id in ids)
			list.Add(logsByID[id].toString);
				
		return "["+string.Join(",", list.ToArray())+"]";
			
	}
	
	public static void RemoveLogByID(int id)
	{
		Instance.InstanceRemoveLogByID(id);
	}
	public void InstanceRemoveLogByID(int id)
	{
		// An unknown id throws KeyNotFoundException from the dictionary indexer. Emptied key and
		// date lists are removed, so a later add recreates them and puts the date back into the
		// sorted list.
		Value val = logsByID[id];
		logsByKey[val.key].Remove(id);
		logsByDate[val.date].Remove(id);
		
		if(logsByKey[val.key].Count <= 0)
			logsByKey.Remove(val.key);
		if(logsByDate[val.date].Count <= 0)
		{
			dates.Remove(val.date);
			logsByDate.Remove(val.date);
		}

		logsByID.Remove(id);
		
		UpdateAllLogsToString(val.key);
		UpdateAllLogsByDateToString(val.date);
	}
	
	public static string GetDate()
	{
		System.DateTime dt = System.DateTime.UtcNow;
		// Holds only the UTC time of day, with each field passed through FillWithZeros(2). The
		// milliseconds divided by 100 give the tenths digit: 482 ms gives 4, so the text ends ".4
		// s".
		string date =	dt.Hour.ToString().FillWithZeros(2)+"h "+
			dt.Minute.ToString().FillWithZeros(2)+"min "+
			dt.Second.ToString().FillWithZeros(2)+"."+
			dt.Millisecond/100+" s";
		
		return date;
	}
}
