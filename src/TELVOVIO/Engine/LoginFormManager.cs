/*
 * The login screen of the menu: a choice step (play as a guest, register, log in, Facebook,
 * training), an inscription step and a login step, each with an e-mail and a password input. When
 * the backend is set up it resumes the last session from the autologin prefs that AccountManager
 * reads, and it writes them after each login. The buttons of the steps call its public methods.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Each login path follows one order: StartLogin records the kind of login and opens a loading
	/// box, an AccountManager call runs, then OnLoginSuccess or OnLoginError closes that box.
	/// OnLoginSuccess saves the prefs that TryAutoLogin reads on the next start.
	/// </summary>
	public class LoginFormManager : Singleton<LoginFormManager>
	{
		[Serializable]
		public class LocalizationKeys
		{
			[LocalizationKey]
			public string ModeEntrainementPopupDeconnectionTitle = "ModeEntrainementPopupDeconnectionTitle";
			[LocalizationKey]
			public string ModeEntrainementPopupReconnectionTitle = "ModeEntrainementPopupReconnectionTitle";
			[LocalizationKey]
			public string CantLoginTitle = "CantLoginTitle";
			[LocalizationKey]
			public string EmailBadFormat = "EmailBadFormat";
			[LocalizationKey]
			public string EmailAlreadyExists = "EmailAlreadyExists";
			[LocalizationKey]
			public string PasswordMissing = "PasswordMissing";
		}

		public LocalizationKeys localizationKeys = new LocalizationKeys();

		public MenuActions menu;

		public GameObject choiceStep;
		public GameObject inscriptionStep1;
		public GameObject loginStep;

		public UIInput inscriptionEmail;
		public UIInput inscriptionPassword;
		public UIInput loginEmail;
		public UIInput loginPassword;

		// Set while the account that has just been created logs in for the first time.
		[HideInInspector]
		public bool hasJustRegistered = false;

		/// <summary>
		/// Holds the e-mail given to StartLogin. It stays empty for guest, training, Facebook and
		/// autologin, so those logins leave the saved login e-mail as it was.
		/// </summary>
		private string m_loginEmail = string.Empty;
		/// <summary>
		/// Holds the loading box opened by the last StartLogin. The success path, the error path
		/// and the taken-e-mail branch each close it.
		/// </summary>
		private PopUpToolsManager.CreateBoxCall m_popupCall;

		#region Steps
		/// <summary>
		/// Shows the choice step and logs in again from the autologin prefs once the backend is set up.
		/// </summary>
		public void ActivateLogin()
		{
			SwitchToChoice();
			if (AccountManager.Instance.IsReadyToLogin())
			{
				TryAutoLogin();
			}
			else
			{
				// OnSetupComplete unregisters itself before it runs, so one ActivateLogin tries
				// the autologin at most once.
				AccountManager.Instance.AddCallbackOnSetupComplete = OnSetupComplete;
			}
		}

		void OnSetupComplete()
		{
			AccountManager.Instance.RemoveCallbackOnSetupComplete = OnSetupComplete;
			TryAutoLogin();
		}

		public void SwitchToChoice()
		{
			ShowStep(choiceStep);
		}

		public void SwitchFromChoiceToInscriptionStep1()
		{
			inscriptionEmail.value = string.Empty;
			inscriptionPassword.value = string.Empty;
			ShowStep(inscriptionStep1);
		}

		public void SwitchFromChoiceToLogin()
		{
			// Prefills the e-mail saved by the last successful e-mail login. The password always
			// starts empty.
			loginEmail.value = ObscuredPrefs.GetString(AccountManager.Instance.playerPrefsLoginEmail);
			loginPassword.value = string.Empty;
			ShowStep(loginStep);
		}

		public void OnLogoutComplete()
		{
			hasJustRegistered = false;
			SwitchToChoice();
		}

		void ShowStep(GameObject _step)
		{
			// Exactly one step is active afterwards. A step that is not one of these three leaves
			// all three hidden.
			foreach (GameObject step in new GameObject[] { choiceStep, inscriptionStep1, loginStep })
			{
				step.SetActive(step == _step);
			}
		}
		#endregion Steps

		#region Login
		/// <summary>
		/// Resumes the session of the last account, a guest's too, until it logs out; else the player chooses.
		/// </summary>
		public void TryAutoLogin()
		{
			AccountManager accountManager = AccountManager.Instance;
			if (HasPlayerPrefs(accountManager.playerPrefsAutologinId, accountManager.playerPrefsAutologinSecret))
			{
				// The session counts as a guest's when the autologin id equals the saved guest id.
				// In that case OnLoginSuccess rewrites the guest keys too.
				StartLogin(ObscuredPrefs.GetString(accountManager.playerPrefsAutologinId) == ObscuredPrefs.GetString(accountManager.playerPrefsAnonymousId));
				// A failed resume goes through OnAutologinError, which records the error, shows it
				// and returns to the choice step.
				accountManager.Autologin(OnLoginSuccess, OnAutologinError);
			}
			else
			{
				SwitchToChoice();
			}
		}

		public void OnClickGuest()
		{
			AccountManager accountManager = AccountManager.Instance;
			StartLogin(true);
			// Resumes the saved guest account when both its id and secret are stored. Otherwise a
			// new guest account is created.
			if (HasPlayerPrefs(accountManager.playerPrefsAnonymousId, accountManager.playerPrefsAnonymousSecret))
			{
				accountManager.AutologinAnonymous(OnLoginSuccess, OnLoginError);
			}
			else
			{
				accountManager.LoginAnonymous(OnLoginSuccess, OnLoginError);
			}
		}

		public void OnClickTraining()
		{
			StartLogin(false);
			AccountManager.Instance.LoginEntrainement(OnLoginSuccess, OnLoginError);
		}

		public void OnClickFacebook()
		{
			StartLogin(false);
			AccountManager.Instance.LoginWithFacebook(false, OnLoginSuccess, OnLoginError);
		}

		public void OnClickLogin()
		{
			string email = loginEmail.value.Trim().ToLowerInvariant();
			string password = loginPassword.value;
			if (!CheckForm(email, password))
			{
				return;
			}

			StartLogin(false, email);
			AccountManager.Instance.LoginWithBasic(email, password, OnLoginSuccess, OnLoginError);
		}

		/// <summary>
		/// Creates the account of an e-mail that has none, logs it in and writes its profile.
		/// </summary>
		public void OnClickInscription()
		{
			string email = inscriptionEmail.value.Trim().ToLowerInvariant();
			string password = inscriptionPassword.value;
			if (!CheckForm(email, password))
			{
				return;
			}

			StartLogin(false, email);
			// If the e-mail is already taken, StartLogin has left hasJustRegistered false and only
			// a help box shows. Otherwise the account logs in and its profile gets the e-mail and
			// the system language before OnLoginSuccess runs.
			AccountManager.Instance.CheckUserEmailExists(email, delegate(bool _exists)
			{
				if (_exists)
				{
					PopUpToolsManager.Instance.CancelOrClosePopUp(m_popupCall);
					PopUpTools.CreateHelpBox(null, LocalizationManager.Get(localizationKeys.EmailAlreadyExists));
					return;
				}

				hasJustRegistered = true;
				AccountManager.Instance.LoginWithBasic(email, password, delegate(string _gamerId, string _gamerSecret, string _email, string _firstName, string _lastName)
				{
					AccountManager.Instance.SetProfilePropertyRegistering(email, string.Empty, string.Empty, string.Empty, string.Empty, LocalizationManager.GetLanguageCode(Application.systemLanguage), delegate()
					{
						OnLoginSuccess(_gamerId, _gamerSecret, _email, _firstName, _lastName);
					},
					OnLoginError);
				},
				OnLoginError);
			},
			OnLoginError);
		}

		public bool IsValidMailAddress(string _mailAddress)
		{
			return !string.IsNullOrEmpty(_mailAddress) && Regex.IsMatch(_mailAddress, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		/// <summary>
		/// The e-mail is checked first, so a form with both faults shows only the e-mail help box.
		/// </summary>
		bool CheckForm(string _email, string _password)
		{
			if (!IsValidMailAddress(_email))
			{
				PopUpTools.CreateHelpBox(null, LocalizationManager.Get(localizationKeys.EmailBadFormat));
				return false;
			}
			if (string.IsNullOrEmpty(_password))
			{
				PopUpTools.CreateHelpBox(null, LocalizationManager.Get(localizationKeys.PasswordMissing));
				return false;
			}
			return true;
		}

		bool HasPlayerPrefs(string _idKey, string _secretKey)
		{
			return !string.IsNullOrEmpty(ObscuredPrefs.GetString(_idKey)) && !string.IsNullOrEmpty(ObscuredPrefs.GetString(_secretKey));
		}

		void StartLogin(bool _anonymous, string _email = "")
		{
			// Sets the anonymous flag before the login call, because OnLoginSuccess reads it to
			// decide which keys to save. The flag also clears hasJustRegistered, which
			// OnClickInscription sets again after this call.
			AccountManager.Instance.isAnonymous = _anonymous;
			hasJustRegistered = false;
			m_loginEmail = _email;
			m_popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.LoginLoaderDefault));
		}

		void OnLoginSuccess(string _gamerId, string _gamerSecret, string _email, string _firstName, string _lastName)
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(m_popupCall);

			// A training session has no account on the server to resume.
			if (!OfflineModeManager.IsAnonymous())
			{
				AccountManager accountManager = AccountManager.Instance;
				// A guest's id and secret also go under the guest keys, which is how OnClickGuest
				// can resume the same guest account later.
				if (accountManager.isAnonymous)
				{
					ObscuredPrefs.SetString(accountManager.playerPrefsAnonymousId, _gamerId);
					ObscuredPrefs.SetString(accountManager.playerPrefsAnonymousSecret, _gamerSecret);
				}
				ObscuredPrefs.SetString(accountManager.playerPrefsAutologinId, _gamerId);
				ObscuredPrefs.SetString(accountManager.playerPrefsAutologinSecret, _gamerSecret);
				// Only an e-mail login overwrites the saved e-mail that SwitchFromChoiceToLogin
				// prefills.
				if (!string.IsNullOrEmpty(m_loginEmail))
				{
					ObscuredPrefs.SetString(accountManager.playerPrefsLoginEmail, m_loginEmail);
				}
				ObscuredPrefs.Save();
			}

			// Resets the form to the choice step before the menu opens, so the next login starts
			// from there.
			SwitchToChoice();
			if (menu != null)
			{
				menu.ShowMenu();
			}
		}

		void OnLoginError(string _errorMessage)
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(m_popupCall);
			// Clears the flag so that a failed guest attempt doesn't mark the next login as
			// anonymous.
			AccountManager.Instance.isAnonymous = false;
			ErrorHandler.AddErrorData("errmsg", _errorMessage);
			ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantLoginTitle), _errorMessage);
		}

		void OnAutologinError(string _errorMessage)
		{
			ErrorHandler.AddErrorData(ErrorHandler.ERROR_KEY_AUTO_CONNECT, _errorMessage);
			// OnLoginError closes the loading box opened by TryAutoLogin's StartLogin.
			OnLoginError(_errorMessage);
			SwitchToChoice();
		}
		#endregion Login
	}
}
