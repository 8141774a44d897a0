/*
 * Tracks the player's play-mode flags (offline, anonymous, training, in game, djinn house) as
 * obscured booleans behind static accessors, and keeps the offline flag current by pinging the
 * server through a ConnexionChecker. Three ping failures in a row set offline mode, which also
 * turns training on outside a game; a later success clears offline and may offer to leave
 * training. The file helpers store strings and PNG pictures under persistentDataPath: strings are
 * DES-encrypted with GameId and saved under MD5-hashed names, and each picture's version is kept
 * in a JSON dictionary that is itself saved through the string path. Read and write failures come
 * back as ResultError.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

using System.Collections.Generic;
using System.Linq;
using System;

namespace TELVOVIO.Engine
{
	[Manager]
	public class OfflineModeManager : Singleton<OfflineModeManager>
	{
		private const string GameId = "your-cloud-game-id";

		[Serializable]
		public class LocalizationKeys{
			[LocalizationKey]
			public string OfflineModeErrorNotConnected = "OfflineModeErrorNotConnected";
			[LocalizationKey]
			public string OfflineModeErrorTrainingMode = "OfflineModeErrorTrainingMode";
			[LocalizationKey]
			public string OfflineModeErrorAnonymous = "OfflineModeErrorAnonymous";
			[LocalizationKey]
			public string PopupDeconnectionMessage = "PopupDeconnectionMessage";
			[LocalizationKey]
			public string PopupReconnectionMessage = "PopupReconnectionMessage"; 
		}
		public LocalizationKeys localizationKeys = new LocalizationKeys();


		private SuccessDelegate OnSetOffline;
		private SuccessDelegate OnSetTraining; 
		private SuccessDelegate OnSetAnonymous;

		[SerializeField]
		private ObscuredBool inGame = false;
		[SerializeField]
		private ObscuredBool anonymous = false;
		[SerializeField]
		private ObscuredBool offline = false;
		private ObscuredBool hasLostConnection = false;
		[SerializeField]
		private ObscuredBool training = false;
		[SerializeField]
		private ObscuredBool djinnHouse = false;

		[SerializeField]
		private static ObscuredBool crypteDonnees = false; 
		
		private Texture2D texture_not_connected;
		private Texture2D texture_connected; 

		private static JsonData picturesDictionary = null;

		private static string imagesFolder = "Pictures";
		private static string folderGlobal = null;
		private static string folderPrivate = null;

		public UISprite ping_sprite;
		public UILabel ping_label;

		private string ping_good = "ico_connexion";
		private string ping_middle = "ico_connexion";
		private string ping_bad = "ico_connexion";
		private string ping_none = "ico_hors_connexion";

		/// <summary>
		/// -1 until the first ping result, then 1 if that ping succeeded or 0 if it failed; later
		/// results leave it unchanged.
		/// </summary>
		public int firstPing = -1;

		private List<EventDelegate> OnPingComplete = new List<EventDelegate>();

		public float pingLoop = 30f;
		/// <summary>
		/// Starts at -50 so the first non-loop StartPing passes the 0.5-second throttle;
		/// OnPingError resets it to force an immediate retry.
		/// </summary>
		private float lastPing = -50f;
		/// <summary>
		/// Consecutive ping failures while still online; reset to 0 on success and when offline
		/// mode is entered.
		/// </summary>
		private ObscuredInt nbOfflinePing = 0;
		private ObscuredBool pinging = false;
		private ConnexionChecker m_connexionChecker;

		public static string ERROR_DATA_CORRUPTED = "ErrorDataCorrupted";
		public static string ERROR_FILE_NOT_FOUND = "ErrorFileNotFound";
		public static string ERROR_OUTDATED_PICTURE = "ErrorOutdatedPicture";

		protected override void Awake()
		{
			base.Awake();
			SetFolders();
			offline = false;
			crypteDonnees = true;

			if(texture_not_connected == null){
				texture_not_connected = Resources.Load("Account/Textures/ico_hors_connexion") as Texture2D;
			}

			if(texture_connected == null){
				texture_connected = Resources.Load("Account/Textures/ico_connexion") as Texture2D;
			}
		}
		
		private void Start()
		{
			AddPanel();
			// Any pingLoop value set in the inspector is replaced here before the first loop ping
			// schedules the next.
			pingLoop = 45f;

			if(!djinnHouse){
				StartPing(true);   
			}
		}
		
		private void AddPanel()
		{
		}


		public static void Test(int a, string b)
		{

		}
		
		private static void SetFolders()
		{
			// All three platform setters assign the same persistentDataPath plus '/' to both the
			// global and private folders.
			SetAndroidFolders();
		}

		private static void SetUnityEditorFolders()
		{
			folderGlobal = folderPrivate = (Application.persistentDataPath + Path.AltDirectorySeparatorChar);
		}

		private static void SetAndroidFolders()
		{
			folderGlobal = folderPrivate = (Application.persistentDataPath + Path.AltDirectorySeparatorChar);
		}

		private static void SetIOSFolders()
		{
			folderGlobal = folderPrivate = (Application.persistentDataPath + Path.AltDirectorySeparatorChar);
		}

		private static string GetPicturePathFromDomain(string domain)
		{
			// Static helpers can run before Awake, so each one sets the folders lazily when they
			// are still empty.
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();

			return GetPathFromDomain(domain) + imagesFolder + Path.AltDirectorySeparatorChar;
		}

		private static string GetPathFromDomain(string _domain = "")
		{
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();


			// Only the exact domain "private" selects folderPrivate; every other domain, GameId
			// included, uses folderGlobal.
			if(_domain == "private")
				return folderPrivate;

			return folderGlobal;
		}


		public static bool PictureExists(string domain, string filename)
		{
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();

			string file_version = GetPictureVersion(filename);
			filename = GetPictureFilename(filename);

			// True only when the dictionary knows the name, the stored version equals the version
			// in the requested name, and the PNG is on disk.
			bool result = GetPicturesDictionary().Keys.Contains(filename) 
				&& file_version == GetPicturesDictionary()[filename].ToString() 
					&& File.Exists(GetPicturePathFromDomain(domain) + filename);

			return result;
		}

		public static bool FileExists(string domain, string filename)
		{
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();

			string path = GetPathFromDomain(domain);
			filename = GetFileName(domain, filename);

			return File.Exists(path + filename);
		}

		public static bool DirectoryExists(string folder)
		{
			return Directory.Exists(folder);
		}

		public static Result GetStringFromFile(string domain, string filename)
		{
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();

			string path = GetPathFromDomain(domain);
			filename = GetFileName(domain, filename);

			if(!File.Exists(path + filename))
				return new ResultError(ERROR_FILE_NOT_FOUND);

			string result = string.Empty;
			try
			{
				byte[] bytes = File.ReadAllBytes(path + filename);
				result = System.Text.Encoding.UTF8.GetString(bytes);
			}
			catch(Exception e){
				return new ResultError(e.Message);
			}

			return DecryptString(result);
		}


		public static Result SetStringToFile(string domain, string filename, string value)
		{
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();

			string path = GetPathFromDomain(domain);
			filename = GetFileName(domain, filename);

			Result str = EncryptString(value);
			if(str.error != null)
			{
				return str;
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str.value.ToString());

			try
			{
				File.WriteAllBytes(path + filename, bytes);
			}
			catch(Exception e){
				return new ResultError(e.Message);
			}
			return new Result();
		}

		public static Result SetPictureToFile(Texture2D texture, string filename, string domain)
		{	
			if(folderGlobal.IsNullOrEmpty())
				SetFolders();	

			string image_version = GetPictureVersion(filename);
			filename = GetPictureFilename(filename);

			try{
				// The dictionary entry is written and saved before the PNG, so a failure while
				// encoding or writing leaves the new version recorded.
				SetPictureInDictionary(filename, image_version);

				string path = GetPicturePathFromDomain(domain);
				if(!DirectoryExists(path))
					Directory.CreateDirectory(path);

				byte[] bytes = texture.EncodeToPNG();

				File.WriteAllBytes(path + filename, bytes);

			}
			catch(Exception e){
				return new ResultError(e.Message);
			}

			return new Result();
		}

		public static Result GetPictureFromFile(string domain, string filename)
		{
			Texture2D texture = null;

			try
			{								
				if(folderGlobal.IsNullOrEmpty())
					SetFolders();

				string path = GetPathFromDomain(domain) + imagesFolder + Path.AltDirectorySeparatorChar;

				string filename_version = GetPictureVersion(filename);
				filename = GetPictureFilename(filename);

				// A version differing from the stored one is refused, so callers must download the
				// picture again.
				if(filename_version != GetPicturesDictionary()[filename].ToString()){
					return new ResultError(ERROR_OUTDATED_PICTURE);
				}					

				string protocol = "file://";	
				path = path.Replace("C:", string.Empty);

				using(WWW www = new WWW(protocol + path + filename))
				{
					while(!www.isDone){}
					texture = www.textureNonReadable;
				}
			}
			catch(Exception e)
			{
				return new ResultError(e.Message);
			}

			return new Result(texture);
		}

		private static JsonData GetPicturesDictionary(){

			// The dictionary is read once per run and then cached; if the file is missing or the
			// read or decryption fails, an empty dictionary is used and the next
			// SetPictureInDictionary overwrites the file.
			if(picturesDictionary != null)
				return picturesDictionary;

			if(FileExists(GameId, "picturesDictionary"))
			{
				Result json = GetStringFromFile(GameId, "picturesDictionary");
				if(json.error == null)
					picturesDictionary = JsonMapper.ToObject(json.value.ToString());
				else
					picturesDictionary = new JsonData();
			}
			else{
				picturesDictionary = new JsonData();
			}

			return picturesDictionary;
		}

		private static void SetPictureInDictionary(string pictureFilename, string timestamp){

			GetPicturesDictionary()[pictureFilename] = timestamp;

			// The whole dictionary is rewritten after every picture, and the write result is not
			// checked.
			SetStringToFile(GameId, "picturesDictionary", JsonMapper.ToJson(picturesDictionary));

		}

		private static string GetPictureVersion(string filename){
			filename = Path.GetFileName(filename);

			// The part after a single '?' minus its first two characters is the version, so a name
			// ending "img.png?v=123" gives "123"; with no '?' or more than one, the version is
			// "0".
			string[] query_string = filename.Split('?');
			if(query_string.Length == 2)
			{
				filename = query_string[1];
				return filename.Substring(2);
			}

			return "0";
		}


		private static string GetPictureFilename(string filename){

			string folder = Path.GetDirectoryName(filename);

			// Split returns at least one element, so the last folder name is always prefixed: with
			// '/' as separator, "folder/sub/img.png?v=3" becomes "sub_img.png", and a bare
			// "img.png" becomes "_img.png".
			string[] array = folder.Split(Path.DirectorySeparatorChar);
			if(array.Length > 0)
				folder = array.Last();



			filename = Path.GetFileName(filename);

			string[] query_string = filename.Split('?');

			return array.Length > 0 ? folder + "_" + query_string[0] : query_string[0];
		}

		private static Result EncryptString(string value)
		{		
			if(!crypteDonnees)
				return new Result(value);

			DESEncryption crypto_obj = new DESEncryption();
			// GameId serves as the key, so data written under one GameId can't be decrypted under
			// another.
			value = crypto_obj.Encrypt(value, GameId);

			return new Result(value);
		}

		private static Result DecryptString(string value)
		{
			if(!crypteDonnees)
				return new Result(value);

			DESEncryption crypto_obj = new DESEncryption();
			// Content that fails to decrypt is reported as ERROR_DATA_CORRUPTED rather than
			// returned raw.
			if(!crypto_obj.TryDecrypt(value, GameId, out value)){
				return new ResultError(ERROR_DATA_CORRUPTED);
			}

			return new Result(value);
		}

		private static string GetFileName(string _domain, string _key)
		{
			// The domain and key are concatenated before hashing, so domain "private" with key
			// "save" hashes "privatesave".
			return GenerateMD5(_domain + _key);
		}

		private static string GenerateMD5(string text)
		{
			if(!crypteDonnees)
				return text;

			MD5 md5Hasher = MD5.Create();
			byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));

			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				// Each of the 16 MD5 bytes becomes two uppercase hex digits, giving a 32-character
				// file name.
				sBuilder.Append(data[i].ToString("X2"));
			}
			
			return sBuilder.ToString();
		}

		/// <summary>
		/// A null error means success; value holds the decrypted string, the loaded Texture2D, or
		/// nothing for writes.
		/// </summary>
		public class Result
		{
			public string error;
			public object value;
			public Result(){

			}

			public Result(object _value){
				value = _value;
			}
		}

		public class ResultError: Result
		{
			public ResultError(string _error){
				error = _error;
			}
		}


		public static bool CheckOfflineModeError(bool checkTraining, bool checkAnonymous, bool checkOffline, ErrorDelegate onError)
		{			
			if(IsDjinnHouse()){
				return false;		
			}

			if(checkAnonymous && IsAnonymous())
			{
				if(onError != null){
					onError(LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorAnonymous));
				}
				return true;
			}
			
			if(checkOffline && IsOffline())
			{
				if(onError != null)
				{
					onError(LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
				}
				return true;
			}
			
			return false;
		}


		// DJINN
		public static bool IsDjinnHouse() {
			// Reports true while no instance exists, which makes the delegate registration methods
			// below return without registering.
			if (Singleton<OfflineModeManager>.m_instance == null)
				return true;

			return Singleton<OfflineModeManager>.Instance.djinnHouse;
		}

		public static bool IsTalteTro() {
			return GameVersionParameters.Get().isTalteTro;
		}

		// OFFLINE MODE
		public static bool IsOffline()
		{
			if(OfflineModeManager.Instance == null){
				return false;
			}

			return Instance.offline;
		}

		public static void AddOfflineDelegate(SuccessDelegate _OnSetOffline, bool remove = false)
		{
			if (IsDjinnHouse())
				return;

			if(remove){
				OfflineModeManager.Instance.OnSetOffline -= _OnSetOffline;
			}else{
				OfflineModeManager.Instance.OnSetOffline += _OnSetOffline;
			}
		}

		public static void AddTrainingDelegate(SuccessDelegate _OnSetTraining, bool remove = false)
		{
			if (IsDjinnHouse())
				return;

			if(remove){
				OfflineModeManager.Instance.OnSetTraining -= _OnSetTraining;
			}else{
				OfflineModeManager.Instance.OnSetTraining += _OnSetTraining;
			}
		}

		public static void AddAnonymousDelegate(SuccessDelegate _OnSetAnonymous, bool remove = false)
		{
			if (IsDjinnHouse())
				return;

			if(remove){
				OfflineModeManager.Instance.OnSetAnonymous -= _OnSetAnonymous;
			}else{
				OfflineModeManager.Instance.OnSetAnonymous += _OnSetAnonymous;
			}
		}

		public static void SetOffline(bool value = true)
		{
			if(OfflineModeManager.Instance == null){
				return;
			}
			Instance.offline = value;
			// Going offline outside a game also turns training on, so OnSetTraining listeners fire
			// before OnSetOffline listeners.
			if (value == true && !Instance.inGame) {
				SetTraining (true);
			} 
			if(Instance.OnSetOffline != null){
				Instance.OnSetOffline();
			}
		}
		
		public static bool IsAnonymous()
		{
			if(OfflineModeManager.Instance != null){
				return OfflineModeManager.Instance.anonymous;
			}
			
			return false;
		}
		
		public static void SetAnonymous(bool value = true)
		{
			if(OfflineModeManager.Instance == null){
				return;
			}			
			Instance.anonymous = value;		
			if(Instance.OnSetAnonymous != null){
				Instance.OnSetAnonymous();
			}
		}

		public static void SetInGame(bool value = true)
		{
			if(OfflineModeManager.Instance == null){
				return;
			}

			Instance.inGame = value;
		}

		public static bool IsInGame()
		{
			if(OfflineModeManager.Instance != null){
				return Instance.inGame;
			}
			
			return false;
		}
		
		public static bool IsTraining()
		{
			if(OfflineModeManager.Instance != null){
				return OfflineModeManager.Instance.training;
			}
			
			return false;
		}

		/// <summary>
		/// Fires OnSetTraining listeners without changing the stored training flag.
		/// </summary>
		public static void ForceSetTraining(bool value = true)
		{
			if(OfflineModeManager.Instance == null){
				return;
			}			

			if(Instance.OnSetTraining != null){
				Instance.OnSetTraining();
			}
		}

		public static void SetTraining(bool value = true)
		{
			if(OfflineModeManager.Instance == null){
				return;
			}			
			Instance.training = value;

			if(Instance.OnSetTraining != null){
				Instance.OnSetTraining();
			}
		}
		
		// PING (Connexion au serveur)

		public static void Ping()
		{
			if(Instance == null){
				return;
			}

			Instance.StartPing();
		}

		public void TestPing(SuccessDelegate pOnSuccess, ErrorDelegate pOnError)
		{
			m_connexionChecker.Ping (pOnSuccess,pOnError);
		}

		public void StartPingAddCallback(EventDelegate.Callback callback)
		{
			EventDelegate.Add(OnPingComplete, callback);
		}
		
		public void StartPingRemoveCallback(EventDelegate.Callback callback)
		{
			EventDelegate.Remove(OnPingComplete, callback);
		}
		
		public void StartPing(bool loop = false){

			// Non-loop pings within 0.5 seconds of the previous one are dropped; loop pings are
			// never throttled.
			if(!loop && Time.time - lastPing <= 0.500f)
				return;

			lastPing = Time.time;

			CreateConnexionCheckerIfNull();

			m_connexionChecker.Ping(OnPingSuccess, OnPingError);

			if(loop)
			{
				// PingLoop calls StartPing(true) again, so each loop ping schedules the next one
				// pingLoop seconds later; non-loop pings schedule nothing.
				Invoke("PingLoop", pingLoop);
			}	
		}

		public void PingLoop()
		{
			this.StartPing(true);
		}

		private void CreateConnexionCheckerIfNull()
		{
			if(m_connexionChecker != null)
				return;

			m_connexionChecker = (new GameObject("ConnexionChecker")).AddComponent<ConnexionChecker>();
		}
		
		private void OnPingSuccess(){

			if(firstPing == -1)
				firstPing = 1;
			
			// Anonymous players only get offline cleared and listeners notified, with no popup or
			// lost-connection handling.
			if(IsAnonymous())	
			{
				if(IsOffline())
					SetOffline(false);
				nbOfflinePing = 0;
				EventDelegate.Execute(OnPingComplete);
				return;
			}

			if(IsOffline()){
				SetOffline(false);
				// The reconnection popup appears only for a logged-in player in training outside a
				// game; its Yes button turns training off.
				if(IsTraining() && !inGame && AccountManager.Instance.IsLoggedIn){
					ShowPopupOnlineDetected();
				}
			}
			
			EventDelegate.Execute(OnPingComplete);
			
			nbOfflinePing = 0;
			
			// hasLostConnection is set only for logged-in, non-anonymous players, so only they get
			// the indicator restored and the regeneration check.
			if((bool)hasLostConnection)
			{
				hasLostConnection = false;
				if((bool)ping_label)
					ping_label.GetComponent<Tweener>().Hide(false);
				
				if((bool)ping_sprite)
					ping_sprite.GetComponent<Tweener>().Show(false);
				
				//if the player has lost connection, who knows how much enerdjinns he should have
				AccountManager.Instance.CheckEnerdjinnsRegen();
				
			}
			
			float ping = m_connexionChecker.ping;
			if(ping_sprite != null)
			{
				// Thresholds 0.12 and 0.5 pick the sprite, so a ping of 0.3 selects ping_middle
				// and 0.6 selects ping_bad.
				if(ping < 0.120f)//120
					ping_sprite.spriteName = ping_good;
				else if(ping < 0.5f)//500
					ping_sprite.spriteName = ping_middle;
				else
					ping_sprite.spriteName = ping_bad;
			}
		}
		
		private void OnPingError(string pErrorMessage){

			if(firstPing == -1)
				firstPing = 0;

			// Failures are counted only while still online; once offline or marked as lost, an
			// error only notifies the ping listeners.
			if(!(bool)hasLostConnection && !(bool)offline)
			{
				nbOfflinePing++;
				// The third consecutive failure switches to offline mode; the first two retry at
				// once instead.
				if((int)nbOfflinePing > 2)
				{
					nbOfflinePing = 0;

					if(AccountManager.Instance.IsLoggedIn && !anonymous)
					{
						hasLostConnection = true;
						if (!Instance.inGame)
							ShowPopupOfflineDetected();
					}
					
					SetOffline(true);
					EventDelegate.Execute(OnPingComplete);
					if(ping_sprite != null)
					{
						ping_sprite.spriteName = ping_none;
					}
				}
				else
				{
					// Resetting lastPing lets StartPing(false) pass the throttle, so the retry is
					// immediate and does not start another loop.
					lastPing = -50f;
					StartPing(false);
				}
			}else
				EventDelegate.Execute(OnPingComplete);
		}

		public void ShowPopupOfflineDetected(){

			PopUp deconnectionPopup = PopUpTools.CreateHelpBox(LocalizationManager.Get(Singleton<LoginFormManager>.Instance.localizationKeys.ModeEntrainementPopupDeconnectionTitle), string.Empty, true);
			PopUpTools.SetTextWithTexture( deconnectionPopup , LocalizationManager.Get(localizationKeys.PopupDeconnectionMessage), texture_not_connected);			
		}

		private void ShowPopupOnlineDetected()
		{
			PopUp reconnectionPopup = PopUpTools.CreateErrorActionBox(
				LocalizationManager.Get(Singleton<LoginFormManager>.Instance.localizationKeys.ModeEntrainementPopupReconnectionTitle), 
				string.Empty, 
				new List<EventDelegate>() { 
					new EventDelegate(() =>{
						SetTraining(false);
					}) 
				}, 
			    LocalizationManager.Get(AccountManager.Instance.localizationKeys.Yes), null);


			PopUpTools.SetTextWithTexture(reconnectionPopup, LocalizationManager.Get(localizationKeys.PopupReconnectionMessage), texture_connected);

		}

		void OnLevelWasLoaded(int level)
		{
			// Every scene except "MenuScene" counts as in game, and djinnHouse is set only for the
			// scene "HUB_DjinnHouse_GamePlay".
			inGame = !(Application.loadedLevelName == "MenuScene");
			djinnHouse = Application.loadedLevelName == "HUB_DjinnHouse_GamePlay";

			if(!inGame)
			{
				AddPanel();
			}
		}

	}
}
