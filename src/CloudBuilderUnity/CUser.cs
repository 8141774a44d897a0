/*
 * Wraps the native CloudBuilder library in static calls for login, profile, properties, currency,
 * key-value and binary storage, events, godfather codes, achievements and batches. Most public
 * methods store the caller's callback, either in one static field per operation or in a dictionary
 * keyed by the JSON configuration string, then start the native call and return. When native code
 * finishes, it invokes one of the private handlers registered in the static constructor. That
 * handler finds the stored callback and passes on the error code and JSON result. Domain events go
 * to per-domain listeners instead, and three getters read session strings synchronously.
 */
namespace CloudBuilderUnity
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	using AOT;	// Needed for the MonoPInvokeCallback attribute

	using TELVOVIO.ClanOfTheCloud;

	/// <summary>
	/// All state is static, so every caller in the process shares one set of callback slots. For
	/// the single-field operations, starting the same operation again before its result arrives
	/// replaces the stored callback, and the first caller's callback is not invoked for it.
	/// </summary>
	public class CUser
	{
		/// <summary>
		/// Library name shared by every DllImport below; the runtime resolves it to the platform's
		/// native library file the first time each import is called.
		/// </summary>
		private const string CloudBuilderDllName = "CloudBuilder";

		#region Platform calls

		/// <summary>
		/// Request functions return nothing. Each only starts an operation whose outcome comes back
		/// later through the matching handler registered in the static constructor.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_LoginAnonymous();

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_LoginNetwork(string aNetwork);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_ResumeSession(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Logout();

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Link(string aNetwork);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Unlink(string aNetwork);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Convert(string aNetwork);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_UserExist(string aIdent, string aNetwork);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_MailPassword(string aJSONEmail);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_ChangePassword(string aNewPassword);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_ChangeEmail(string aNewEmail);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_SetProfile(string aJSONProfile);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetProfile();

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_SetProperties(string aJSONProperties, string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetProperties(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_SetProperty(string aJSONProperty, string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetProperty(string aField, string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_DeleteProperty(string aField, string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Balance(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Transaction(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_TxHistory(string aDomain, string aJSONCurrency);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_KeyValueRead(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_KeyValueWrite(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_KeyValueDelete(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_BinaryRead(string aJSONConfiguration);

		/// <summary>
		/// The pointer and byte count are handed to native code unchanged; the caller supplies the
		/// memory block the native side reads from.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_BinaryWrite(string aJSONConfiguration, System.IntPtr aPointer, uint aSize);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_BinaryDelete(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_RegisterEventListener(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_UnregisterEventListener(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_PushEvent(string aDomain, string aGamerID, string aJSONEvent, string aJSONNotification);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Publish(string aNetwork, string aJSONMessage);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetGodfatherCode(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetGodfather(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_SetGodfather(string aCode, string aJSONOptions);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_GetGodchildren(string aDomain);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Outline();

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_RegisterForNotification();

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_ListAchievements(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_EarnAchievement(string aUnit, int aIncrement, string aJSONGamerData);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_TransactionExtended(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_SetAchievementData(string aJSONConfiguration);

		[DllImport(CloudBuilderDllName)]
		private static extern void CUser_Batch(string aJSONConfiguration, string aJSONParameters);

		/// <summary>
		/// These three return a pointer to a native ANSI string instead of reporting through a
		/// callback; the public getters copy it into a managed string.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern System.IntPtr CUser_GetDisplayName();

		[DllImport(CloudBuilderDllName)]
		private static extern System.IntPtr CUser_GetGamerID();

		[DllImport(CloudBuilderDllName)]
		private static extern System.IntPtr CUser_GetMail();

		#endregion

		#region Delegate setup

		/// <summary>
		/// Each Register_ import passes a managed delegate to native code, which turns it into a
		/// function pointer and keeps it for later calls. The delegate object must stay reachable
		/// for as long as that pointer may be used, which Keep ensures.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_LoginAnonymousDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_LoginNetworkDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_ResumeSessionDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_LogoutDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_LinkDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_UnlinkDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_ConvertDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_UserExistDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_MailPasswordDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_ChangePasswordDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_ChangeEmailDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_SetProfileDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetProfileDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_SetPropertiesDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetPropertiesDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_SetPropertyDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetPropertyDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_DeletePropertyDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_BalanceDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_TransactionDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_TxHistoryDone(CloudBuilderDelegate aCallback);

		/// <summary>
		/// Handlers registered with the WithString delegate type get one extra string back, which
		/// they use as the key into their callback dictionary.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_KeyValueReadDone(CloudBuilderDelegateWithString aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_KeyValueWriteDone(CloudBuilderDelegateWithString aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_KeyValueDeleteDone(CloudBuilderDelegate aCallback);

		/// <summary>
		/// The binary read handler also receives a pointer and size for the data read, besides the
		/// key string.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_BinaryReadDone(CloudBuilderDelegateBinaryWithString aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_BinaryWriteDone(CloudBuilderDelegateWithString aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_BinaryDeleteDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_PushEventDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_PublishDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetGodfatherCodeDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetGodfatherDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_SetGodfatherDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_GetGodchildrenDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_OutlineDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_ListAchievementsDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_EarnAchievementDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_TransactionExtendedDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_SetAchievementDataDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_BatchDone(CloudBuilderDelegateWithString aCallback);

		/// <summary>
		/// Events and event errors use their own delegate types, which carry the domain so the
		/// handlers can find the listener registered for it.
		/// </summary>
		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_EventReceived(EventReceivedDelegate aCallback);

		[DllImport(CloudBuilderDllName)]
		private static extern void Register_CUser_EventError(EventErrorDelegate aCallback);

		#endregion
		
		
		#region Delegate

		/// <summary>
		/// Signature native code uses to deliver an event for a domain; it is declared here so the
		/// runtime can marshal the function pointer passed to Register_CUser_EventReceived.
		/// </summary>
		public delegate void EventReceivedDelegate(string aDomain, string aJSONEvent);
		/// <summary>
		/// Counterpart for event errors, with the error code placed first.
		/// </summary>
		public delegate void EventErrorDelegate(eErrorCode aErrorCode, string aDomain, string aJSONResult);

		#endregion
		
		#region Delegate Handling

		/// <summary>
		/// One slot per operation: the public method writes the caller's callback here and the
		/// matching handler reads it. A null slot means results are dropped without notice.
		/// </summary>
		private static CloudBuilderDelegate LoginAnonymousDone;
		private static CloudBuilderDelegate LoginNetworkDone;
		private static CloudBuilderDelegate ResumeSessionDone;
		private static CloudBuilderDelegate LogoutDone;
		private static CloudBuilderDelegate LinkDone;
		private static CloudBuilderDelegate UnlinkDone;
		private static CloudBuilderDelegate ConvertDone;
		private static CloudBuilderDelegate UserExistDone;
		private static CloudBuilderDelegate MailPasswordDone;
		private static CloudBuilderDelegate ChangePasswordDone;
		private static CloudBuilderDelegate ChangeEmailDone;
		private static CloudBuilderDelegate SetProfileDone;
		private static CloudBuilderDelegate GetProfileDone;
		private static CloudBuilderDelegate SetPropertiesDone;
		private static CloudBuilderDelegate GetPropertiesDone;
		private static CloudBuilderDelegate SetPropertyDone;
		private static CloudBuilderDelegate GetPropertyDone;
		private static CloudBuilderDelegate DeletePropertyDone;
		private static CloudBuilderDelegate BalanceDone;
		private static CloudBuilderDelegate TransactionDone;
		private static CloudBuilderDelegate TxHistoryDone;
		/// <summary>
		/// Keyed by the JSON configuration string the read was started with; the native side
		/// returns that string as its extra parameter, so reads with different configurations can
		/// be pending at once without overwriting each other. Entries are never removed, so a later
		/// call with an identical string overwrites the earlier callback.
		/// </summary>
		private static Dictionary<string, CloudBuilderDelegate> KeyValueReadDoneMap;
		private static Dictionary<string, CloudBuilderDelegate> KeyValueWriteDoneMap;
		private static CloudBuilderDelegate KeyValueDeleteDone;
		/// <summary>
		/// Same keying as the key-value maps, but it stores the binary delegate type so the handler
		/// can pass on the data pointer and size.
		/// </summary>
		private static Dictionary<string, CloudBuilderDelegateBinary> BinaryReadDoneMap;
		private static Dictionary<string, CloudBuilderDelegate> BinaryWriteDoneMap;
		private static CloudBuilderDelegate BinaryDeleteDone;
		private static CloudBuilderDelegate PushEventDone;
		private static CloudBuilderDelegate PublishDone;
		private static CloudBuilderDelegate GetGodfatherCodeDone;
		private static CloudBuilderDelegate GetGodfatherDone;
		private static CloudBuilderDelegate SetGodfatherDone;
		private static CloudBuilderDelegate GetGodchildrenDone;
		private static CloudBuilderDelegate OutlineDone;
		private static CloudBuilderDelegate ListAchievementsDone;
		private static CloudBuilderDelegate EarnAchievementDone;
		private static CloudBuilderDelegate TransactionExtendedDone;
		private static CloudBuilderDelegate SetAchievementDataDone;
		/// <summary>
		/// Batch callbacks are keyed by the configuration string only, not by the parameters
		/// string, so two batches with the same configuration and different parameters share one
		/// entry.
		/// </summary>
		private static Dictionary<string, CloudBuilderDelegate> BatchDoneMap;
		/// <summary>
		/// Holds at most one listener per domain; registering again for a domain replaces the
		/// earlier listener.
		/// </summary>
		private static Dictionary<string, CEventListener> EventListenerMap;
		/// <summary>
		/// Holds a strong reference to every delegate passed to native code, so the garbage
		/// collector cannot reclaim it while native code still holds its function pointer. Its
		/// initializer runs before the static constructor body, so the list exists when Keep is
		/// first called.
		/// </summary>
		private static List<System.Delegate> NativeCallbacks = new List<System.Delegate>();

		/// <summary>
		/// Records the delegate in NativeCallbacks and hands back the same object, so registration
		/// and retention happen in one expression. Nothing is ever taken out of the list.
		/// </summary>
		internal static T Keep<T>(T aCallback) where T : class
		{
			NativeCallbacks.Add(aCallback as System.Delegate);
			return aCallback;
		}
		
		#endregion
		
		/// <summary>
		/// Runs once, before the first use of CUser, and registers every native completion handler
		/// before any public method can start a request. The dictionaries are created only after
		/// all registrations.
		/// </summary>
		static CUser()
		{
			// Init all delegates
			Register_CUser_LoginAnonymousDone(Keep<CloudBuilderDelegate>(CUser_LoginAnonymousDone));
			Register_CUser_LoginNetworkDone(Keep<CloudBuilderDelegate>(CUser_LoginNetworkDone));
			Register_CUser_ResumeSessionDone(Keep<CloudBuilderDelegate>(CUser_ResumeSessionDone));
			Register_CUser_LogoutDone(Keep<CloudBuilderDelegate>(CUser_LogoutDone));
			Register_CUser_LinkDone(Keep<CloudBuilderDelegate>(CUser_LinkDone));
			Register_CUser_UnlinkDone(Keep<CloudBuilderDelegate>(CUser_UnlinkDone));
			Register_CUser_ConvertDone(Keep<CloudBuilderDelegate>(CUser_ConvertDone));
			Register_CUser_UserExistDone(Keep<CloudBuilderDelegate>(CUser_UserExistDone));
			Register_CUser_MailPasswordDone(Keep<CloudBuilderDelegate>(CUser_MailPasswordDone));
			Register_CUser_ChangePasswordDone(Keep<CloudBuilderDelegate>(CUser_ChangePasswordDone));
			Register_CUser_ChangeEmailDone(Keep<CloudBuilderDelegate>(CUser_ChangeEmailDone));
			Register_CUser_SetProfileDone(Keep<CloudBuilderDelegate>(CUser_SetProfileDone));
			Register_CUser_GetProfileDone(Keep<CloudBuilderDelegate>(CUser_GetProfileDone));
			Register_CUser_SetPropertiesDone (Keep<CloudBuilderDelegate>(CUser_SetPropertiesDone));
			Register_CUser_GetPropertiesDone (Keep<CloudBuilderDelegate>(CUser_GetPropertiesDone));
			Register_CUser_SetPropertyDone(Keep<CloudBuilderDelegate>(CUser_SetPropertyDone));
			Register_CUser_GetPropertyDone(Keep<CloudBuilderDelegate>(CUser_GetPropertyDone));
			Register_CUser_DeletePropertyDone(Keep<CloudBuilderDelegate>(CUser_DeletePropertyDone));
			Register_CUser_BalanceDone(Keep<CloudBuilderDelegate>(CUser_BalanceDone));
			Register_CUser_TransactionDone(Keep<CloudBuilderDelegate>(CUser_TransactionDone));
			Register_CUser_TxHistoryDone(Keep<CloudBuilderDelegate>(CUser_TxHistoryDone));
			// Key-value read and write completions carry the key string back, so they register the
			// WithString type. Delete uses the plain type and a single slot.
			Register_CUser_KeyValueReadDone (Keep<CloudBuilderDelegateWithString>(CUser_KeyValueReadDone));
			Register_CUser_KeyValueWriteDone (Keep<CloudBuilderDelegateWithString>(CUser_KeyValueWriteDone));
			Register_CUser_KeyValueDeleteDone (Keep<CloudBuilderDelegate>(CUser_KeyValueDeleteDone));
			// Binary read needs the type with pointer, size and key; binary write only needs the
			// key.
			Register_CUser_BinaryReadDone (Keep<CloudBuilderDelegateBinaryWithString>(CUser_BinaryReadDone));
			Register_CUser_BinaryWriteDone (Keep<CloudBuilderDelegateWithString>(CUser_BinaryWriteDone));
			Register_CUser_BinaryDeleteDone (Keep<CloudBuilderDelegate>(CUser_BinaryDeleteDone));
			Register_CUser_PushEventDone (Keep<CloudBuilderDelegate>(CUser_PushEventDone));
			Register_CUser_PublishDone (Keep<CloudBuilderDelegate>(CUser_PublishDone));
			Register_CUser_GetGodfatherCodeDone(Keep<CloudBuilderDelegate>(CUser_GetGodfatherCodeDone));
			Register_CUser_GetGodfatherDone(Keep<CloudBuilderDelegate>(CUser_GetGodfatherDone));
			Register_CUser_SetGodfatherDone(Keep<CloudBuilderDelegate>(CUser_SetGodfatherDone));
			Register_CUser_GetGodchildrenDone(Keep<CloudBuilderDelegate>(CUser_GetGodchildrenDone));
			Register_CUser_OutlineDone(Keep<CloudBuilderDelegate>(CUser_OutlineDone));
			Register_CUser_ListAchievementsDone (Keep<CloudBuilderDelegate>(CUser_ListAchievementsDone));
			Register_CUser_EarnAchievementDone (Keep<CloudBuilderDelegate>(CUser_EarnAchievementDone));
			Register_CUser_TransactionExtendedDone (Keep<CloudBuilderDelegate>(CUser_TransactionExtendedDone));
			Register_CUser_SetAchievementDataDone (Keep<CloudBuilderDelegate>(CUser_SetAchievementDataDone));
			Register_CUser_BatchDone(Keep<CloudBuilderDelegateWithString>(CUser_BatchDone));
			// Event handlers are registered with their own delegate types and dispatch by domain
			// through EventListenerMap.
			Register_CUser_EventReceived(Keep<EventReceivedDelegate>(CUser_EventReceived));
			Register_CUser_EventError(Keep<EventErrorDelegate>(CUser_EventError));
			// Handle map initializations
			KeyValueReadDoneMap = new Dictionary<string, CloudBuilderDelegate>();
			KeyValueWriteDoneMap = new Dictionary<string, CloudBuilderDelegate>();
			BinaryReadDoneMap = new Dictionary<string, CloudBuilderDelegateBinary>();
			BinaryWriteDoneMap = new Dictionary<string, CloudBuilderDelegate>();
			BatchDoneMap = new Dictionary<string, CloudBuilderDelegate>();
			EventListenerMap = new Dictionary<string, CEventListener>();
		}

		#region Public methods

		/// <summary>
		/// The callback is stored before the native call, so the slot is already filled when the
		/// native side reports.
		/// </summary>
		public static void LoginAnonymous(CloudBuilderDelegate aCallback)
		{
			LoginAnonymousDone = aCallback;
			CUser_LoginAnonymous();
		}
		
		/// <summary>
		/// The string is passed to the native login function as is; its expected format is decided
		/// on the native side.
		/// </summary>
		public static void LoginNetwork(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			LoginNetworkDone = aCallback;
			CUser_LoginNetwork(aJSONConfiguration);
		}
		
		public static void ResumeSession(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			ResumeSessionDone = aCallback;
			CUser_ResumeSession(aJSONConfiguration);
		}
		
		public static void Logout(CloudBuilderDelegate aCallback)
		{
			LogoutDone = aCallback;
			CUser_Logout();
		}
		
		public static void Link(string aNetwork, CloudBuilderDelegate aCallback)
		{
			LinkDone = aCallback;
			CUser_Link(aNetwork);
		}
		
		public static void Unlink(string aNetwork, CloudBuilderDelegate aCallback)
		{
			UnlinkDone = aCallback;
			CUser_Unlink(aNetwork);
		}
		
		public static void Convert(string aNetwork, CloudBuilderDelegate aCallback)
		{
			ConvertDone = aCallback;
			CUser_Convert(aNetwork);
		}
		
		public static void UserExist(string aIdent, string aNetwork, CloudBuilderDelegate aCallback)
		{
			UserExistDone = aCallback;
			CUser_UserExist(aIdent, aNetwork);
		}
		
		public static void MailPassword(string aJSONEmail, CloudBuilderDelegate aCallback)
		{
			MailPasswordDone = aCallback;
			CUser_MailPassword(aJSONEmail);
		}
		
		public static void ChangePassword(string aNewPassword, CloudBuilderDelegate aCallback)
		{
			ChangePasswordDone = aCallback;
			CUser_ChangePassword(aNewPassword);
		}
		
		public static void ChangeEmail(string aNewEmail, CloudBuilderDelegate aCallback)
		{
			ChangeEmailDone = aCallback;
			CUser_ChangeEmail(aNewEmail);
		}
		
		public static void SetProfile(string aJSONProfile, CloudBuilderDelegate aCallback)
		{
			SetProfileDone = aCallback;
			CUser_SetProfile(aJSONProfile);
		}
		
		public static void GetProfile(CloudBuilderDelegate aCallback)
		{
			GetProfileDone = aCallback;
			CUser_GetProfile();
		}
		
		/// <summary>
		/// This overload always targets the "private" domain. The other overload takes the domain
		/// explicitly and puts the callback first.
		/// </summary>
		public static void SetProperties(string aJSONProperties, CloudBuilderDelegate aCallback)
		{
			SetPropertiesDone = aCallback;
			CUser_SetProperties(aJSONProperties, "private");
		}
		
		public static void SetProperties(CloudBuilderDelegate aCallback, string aJSONProperties, string aDomain)
		{
			SetPropertiesDone = aCallback;
			CUser_SetProperties(aJSONProperties, aDomain);
		}
		
		/// <summary>
		/// Uses the same default "private" domain as SetProperties.
		/// </summary>
		public static void GetProperties(CloudBuilderDelegate aCallback)
		{
			GetPropertiesDone = aCallback;
			CUser_GetProperties("private");
		}
		
		public static void GetProperties(CloudBuilderDelegate aCallback, string aDomain)
		{
			GetPropertiesDone = aCallback;
			CUser_GetProperties(aDomain);
		}
		
		public static void SetProperty(CloudBuilderDelegate aCallback, string aJSONProperty, string aDomain)
		{
			SetPropertyDone = aCallback;
			CUser_SetProperty(aJSONProperty, aDomain);
		}

		public static void GetProperty(CloudBuilderDelegate aCallback, string aField, string aDomain)
		{
			GetPropertyDone = aCallback;
			CUser_GetProperty(aField, aDomain);
		}
		
		public static void DeleteProperty(CloudBuilderDelegate aCallback, string aField, string aDomain)
		{
			DeletePropertyDone = aCallback;
			CUser_DeleteProperty(aField, aDomain);
		}
		
		public static void Balance(string aDomain, CloudBuilderDelegate aCallback)
		{
			BalanceDone = aCallback;
			CUser_Balance(aDomain);
		}
		
		public static void Transaction(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			TransactionDone = aCallback;
			CUser_Transaction(aJSONConfiguration);
		}
		
		public static void TxHistory(string aDomain, string aJSONCurrency, CloudBuilderDelegate aCallback)
		{
			TxHistoryDone = aCallback;
			CUser_TxHistory(aDomain, aJSONCurrency);
		}
		
		/// <summary>
		/// Two reads started with the same configuration string share one dictionary entry. The
		/// second callback replaces the first, so any completion carrying that string goes to the
		/// second.
		/// </summary>
		public static void KeyValueRead(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			KeyValueReadDoneMap[aJSONConfiguration] = aCallback;
			CUser_KeyValueRead(aJSONConfiguration);
		}
		
		public static void KeyValueWrite(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			KeyValueWriteDoneMap[aJSONConfiguration] = aCallback;
			CUser_KeyValueWrite(aJSONConfiguration);
		}
		
		/// <summary>
		/// Unlike read and write, delete keeps a single slot, so overlapping deletes report to the
		/// most recently supplied callback.
		/// </summary>
		public static void KeyValueDelete(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			KeyValueDeleteDone = aCallback;
			CUser_KeyValueDelete(aJSONConfiguration);
		}

		/// <summary>
		/// The callback receives the native pointer and size directly; no copy of the bytes is made
		/// here.
		/// </summary>
		public static void BinaryRead(string aJSONConfiguration, CloudBuilderDelegateBinary aCallback)
		{
			BinaryReadDoneMap[aJSONConfiguration] = aCallback;
			CUser_BinaryRead(aJSONConfiguration);
		}

		/// <summary>
		/// The data pointer and size go straight to native code; nothing here copies or pins the
		/// data.
		/// </summary>
		public static void BinaryWrite(string aJSONConfiguration, System.IntPtr aPointer, uint aSize, CloudBuilderDelegate aCallback)
		{
			BinaryWriteDoneMap[aJSONConfiguration] = aCallback;
			CUser_BinaryWrite(aJSONConfiguration, aPointer, aSize);
		}

		public static void BinaryDelete(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			BinaryDeleteDone = aCallback;
			CUser_BinaryDelete(aJSONConfiguration);
		}
		
		/// <summary>
		/// The listener is stored before the native registration, so events arriving right
		/// afterwards already find it.
		/// </summary>
		public static void RegisterEventListener(string aDomain, CEventListener aEventListener)
		{
			EventListenerMap[aDomain] = aEventListener;
			CUser_RegisterEventListener(aDomain);
		}
		
		/// <summary>
		/// The domain's entry is removed before native code is told to stop. Any events for that
		/// domain that still arrive are dropped by CUser_EventReceived.
		/// </summary>
		public static void UnregisterEventListener(string aDomain, CEventListener aEventListener)
		{
			EventListenerMap.Remove(aDomain);
			CUser_UnregisterEventListener(aDomain);
		}
		
		/// <summary>
		/// The event and notification are forwarded as JSON strings for the given domain and gamer
		/// ID; the single PushEventDone slot receives the outcome.
		/// </summary>
		public static void PushEvent(string aDomain, string aGamerID, string aJSONEvent, string aJSONNotification, CloudBuilderDelegate aCallback)
		{
			PushEventDone = aCallback;
			CUser_PushEvent(aDomain, aGamerID, aJSONEvent, aJSONNotification);
		}
		
		public static void Publish(string aNetwork, string aJSONMessage, CloudBuilderDelegate aCallback)
		{
			PublishDone = aCallback;
			CUser_Publish(aNetwork, aJSONMessage);
		}
		
		/// <summary>
		/// The overloads of the godfather code, godfather and godchildren getters that take no
		/// domain all use the "private" domain.
		/// </summary>
		public static void GetGodfatherCode(CloudBuilderDelegate aCallback)
		{
			GetGodfatherCodeDone = aCallback;
			CUser_GetGodfatherCode("private");
		}
		
		public static void GetGodfatherCode(CloudBuilderDelegate aCallback, string aDomain)
		{
			GetGodfatherCodeDone = aCallback;
			CUser_GetGodfatherCode(aDomain);
		}
		
		public static void GetGodfather(CloudBuilderDelegate aCallback)
		{
			GetGodfatherDone = aCallback;
			CUser_GetGodfather("private");
		}
		
		public static void GetGodfather(CloudBuilderDelegate aCallback, string aDomain)
		{
			GetGodfatherDone = aCallback;
			CUser_GetGodfather(aDomain);
		}
		
		public static void SetGodfather(string aCode, string aJSONOptions, CloudBuilderDelegate aCallback)
		{
			SetGodfatherDone = aCallback;
			CUser_SetGodfather(aCode, aJSONOptions);
		}
		
		public static void GetGodchildren(CloudBuilderDelegate aCallback)
		{
			GetGodchildrenDone = aCallback;
			CUser_GetGodchildren("private");
		}
		
		public static void GetGodchildren(CloudBuilderDelegate aCallback, string aDomain)
		{
			GetGodchildrenDone = aCallback;
			CUser_GetGodchildren(aDomain);
		}
		
		public static void Outline(CloudBuilderDelegate aCallback)
		{
			OutlineDone = aCallback;
			CUser_Outline();
		}
		
		/// <summary>
		/// Takes no callback, so nothing in this class reports whether the registration succeeded.
		/// </summary>
		public static void RegisterForNotification()
		{
			CUser_RegisterForNotification();
		}

		public static void ListAchievements(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			ListAchievementsDone = aCallback;
			CUser_ListAchievements(aJSONConfiguration);
		}
		
		/// <summary>
		/// aIncrement is passed unchanged as a signed 32-bit int; no range check is done here.
		/// </summary>
		public static void EarnAchievement(string aUnit, int aIncrement, string aJSONGamerData, CloudBuilderDelegate aCallback)
		{
			EarnAchievementDone = aCallback;
			CUser_EarnAchievement(aUnit, aIncrement, aJSONGamerData);
		}
		
		public static void TransactionExtended(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			TransactionExtendedDone = aCallback;
			CUser_TransactionExtended(aJSONConfiguration);
		}
		
		public static void SetAchievementData(string aJSONConfiguration, CloudBuilderDelegate aCallback)
		{
			SetAchievementDataDone = aCallback;
			CUser_SetAchievementData(aJSONConfiguration);
		}
		
		/// <summary>
		/// The callback is filed under the configuration string alone before the native call.
		/// CUser_BatchDone later finds it using the string the native side returns.
		/// </summary>
		public static void Batch(CloudBuilderDelegate aCallback, string aJSONConfiguration, string aJSONParameters)
		{
			BatchDoneMap[aJSONConfiguration] = aCallback;
			CUser_Batch(aJSONConfiguration, aJSONParameters);
		}
		
		/// <summary>
		/// Synchronous, unlike the request methods. PtrToStringAnsi copies the native characters up
		/// to the terminating zero into a new managed string, and returns null if the pointer is
		/// zero.
		/// </summary>
		public static string GetDisplayName()
		{
			return Marshal.PtrToStringAnsi(CUser_GetDisplayName());
		}
		
		public static string GetGamerID()
		{
			return Marshal.PtrToStringAnsi(CUser_GetGamerID());
		}
		
		public static string GetMail()
		{
			return Marshal.PtrToStringAnsi(CUser_GetMail());
		}
		
		#endregion
		
		#region Callback

		/// <summary>
		/// The attribute lets the Mono ahead-of-time compiler generate the entry point native code
		/// needs to call this static method. Each handler below has one, naming the delegate type
		/// it was registered with.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_LoginAnonymousDone(eErrorCode aErrorCode, string aJSONResult)
		{
			// With no stored callback the result is discarded. The slot is not cleared after the
			// call, so a repeated completion would reach the same callback again.
			if (LoginAnonymousDone != null)
			{
				LoginAnonymousDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_LoginNetworkDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (LoginNetworkDone != null)
			{
				LoginNetworkDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_ResumeSessionDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (ResumeSessionDone != null)
			{
				ResumeSessionDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_LogoutDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (LogoutDone != null)
			{
				LogoutDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_LinkDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (LinkDone != null)
			{
				LinkDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_UnlinkDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (UnlinkDone != null)
			{
				UnlinkDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_ConvertDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (ConvertDone != null)
			{
				ConvertDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_UserExistDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (UserExistDone != null)
			{
				UserExistDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_MailPasswordDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (MailPasswordDone != null)
			{
				MailPasswordDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_ChangePasswordDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (ChangePasswordDone != null)
			{
				ChangePasswordDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_ChangeEmailDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (ChangeEmailDone != null)
			{
				ChangeEmailDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_SetProfileDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetProfileDone != null)
			{
				SetProfileDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetProfileDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetProfileDone != null)
			{
				GetProfileDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_SetPropertiesDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetPropertiesDone != null)
			{
				SetPropertiesDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetPropertiesDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetPropertiesDone != null)
			{
				GetPropertiesDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_SetPropertyDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetPropertyDone != null)
			{
				SetPropertyDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetPropertyDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetPropertyDone != null)
			{
				GetPropertyDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_DeletePropertyDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (DeletePropertyDone != null)
			{
				DeletePropertyDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_BalanceDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (BalanceDone != null)
			{
				BalanceDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_TransactionDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (TransactionDone != null)
			{
				TransactionDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_TxHistoryDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (TxHistoryDone != null)
			{
				TxHistoryDone(aErrorCode, aJSONResult);
			}
		}
		
		/// <summary>
		/// Looks up the callback by aParam, which the native side sets to the configuration string
		/// KeyValueRead stored it under. For example, KeyValueRead(cfg, cb) stores cb at cfg, and a
		/// completion carrying cfg then calls cb.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
		private static void CUser_KeyValueReadDone(eErrorCode aErrorCode, string aJSONResult, string aParam)
		{
			// The check avoids the KeyNotFoundException the indexer would throw for an unknown
			// key; such a completion is logged as an error instead.
			if (KeyValueReadDoneMap.ContainsKey (aParam))
			{
				// A null entry arises when KeyValueRead was given a null callback; it is logged
				// rather than invoked.
				if (KeyValueReadDoneMap[aParam] != null)
				{
					KeyValueReadDoneMap[aParam](aErrorCode, aJSONResult);
				}
				else
				{
					CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_KeyValueReadDone, null in dictionary");
				}
			}
			else
			{
				CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_KeyValueReadDone, key not found in dictionary");
			}
		}
		
		/// <summary>
		/// Indexes the map without a ContainsKey check, so aParam must be a key that KeyValueWrite
		/// has stored. Otherwise the Dictionary indexer throws KeyNotFoundException out of this
		/// handler.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
		private static void CUser_KeyValueWriteDone(eErrorCode aErrorCode, string aJSONResult, string aParam)
		{
			if (KeyValueWriteDoneMap[aParam] != null)
			{
				KeyValueWriteDoneMap[aParam](aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_KeyValueDeleteDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (KeyValueDeleteDone != null)
			{
				KeyValueDeleteDone(aErrorCode, aJSONResult);
			}
		}

		/// <summary>
		/// Uses the same lookup as the key-value read handler. The pointer and size are forwarded
		/// untouched, so the callback sees the native memory directly.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegateBinaryWithString))]
		private static void CUser_BinaryReadDone(eErrorCode aErrorCode, string aJSONResult, System.IntPtr aPointer, uint aSize, string aParam)
		{
			if (BinaryReadDoneMap.ContainsKey (aParam))
			{
				if (BinaryReadDoneMap[aParam] != null)
				{
					BinaryReadDoneMap[aParam](aErrorCode, aJSONResult, aPointer, aSize);
				}
				else
				{
					CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_BinaryReadDone, null in dictionary");
				}
			}
			else
			{
				CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_BinaryReadDone, key not found in dictionary");
			}
		}

		/// <summary>
		/// Mirrors the read handler; the key is the configuration string that was passed to
		/// BinaryWrite.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
		private static void CUser_BinaryWriteDone(eErrorCode aErrorCode, string aJSONResult, string aParam)
		{
			if (BinaryWriteDoneMap.ContainsKey (aParam))
			{
				if (BinaryWriteDoneMap[aParam] != null)
				{
					BinaryWriteDoneMap[aParam](aErrorCode, aJSONResult);
				}
				else
				{
					CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_BinaryWriteDone, null in dictionary");
				}
			}
			else
			{
				CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CUser_BinaryWriteDone, key not found in dictionary");
			}
		}

		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_BinaryDeleteDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (BinaryDeleteDone != null)
			{
				BinaryDeleteDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_PushEventDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (PushEventDone != null)
			{
				PushEventDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_PublishDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (PublishDone != null)
			{
				PublishDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetGodfatherCodeDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetGodfatherCodeDone != null)
			{
				GetGodfatherCodeDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetGodfatherDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetGodfatherDone != null)
			{
				GetGodfatherDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_SetGodfatherDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetGodfatherDone != null)
			{
				SetGodfatherDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_GetGodchildrenDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (GetGodchildrenDone != null)
			{
				GetGodchildrenDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_OutlineDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (OutlineDone != null)
			{
				OutlineDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_ListAchievementsDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (ListAchievementsDone != null)
			{
				ListAchievementsDone(aErrorCode, aJSONResult);
			}
		}

		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_EarnAchievementDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (EarnAchievementDone != null)
			{
				EarnAchievementDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_TransactionExtendedDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (TransactionExtendedDone != null)
			{
				TransactionExtendedDone(aErrorCode, aJSONResult);
			}
		}
		
		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		private static void CUser_SetAchievementDataDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetAchievementDataDone != null)
			{
				SetAchievementDataDone(aErrorCode, aJSONResult);
			}
		}
		
		/// <summary>
		/// Completion for Batch, keyed by the configuration string returned in aParam. Unknown keys
		/// and null entries are logged as errors, and no callback runs.
		/// </summary>
		[MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
		private static void CUser_BatchDone(eErrorCode aErrorCode, string aJSONResult, string aParam)
		{
			if (BatchDoneMap.ContainsKey (aParam))
			{
				if (BatchDoneMap[aParam] != null)
				{
					BatchDoneMap[aParam](aErrorCode, aJSONResult);
				}
				else
				{
					CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] BatchDoneMap, null in dictionary");
				}
			}
			else
			{
				CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] BatchDoneMap, key not found in dictionary");
			}
		}

		/// <summary>
		/// Routes a pushed event to the listener registered for its domain. Events for a domain
		/// with no listener, or whose listener was removed by UnregisterEventListener, are dropped
		/// without logging.
		/// </summary>
		[MonoPInvokeCallback(typeof(EventReceivedDelegate))]
		private static void CUser_EventReceived(string aDomain, string aJSONEvent)
		{
			// ContainsKey is checked first because the indexer throws for missing keys; the null
			// check covers a null listener passed to RegisterEventListener.
			if (EventListenerMap.ContainsKey(aDomain) && EventListenerMap[aDomain] != null)
			{
				EventListenerMap[aDomain].onEventReceived(aDomain, aJSONEvent);
			}
		}
		
		/// <summary>
		/// Error counterpart of CUser_EventReceived. It uses the same domain lookup and forwards
		/// the error code and JSON result to onEventError.
		/// </summary>
		[MonoPInvokeCallback(typeof(EventErrorDelegate))]
		private static void CUser_EventError(eErrorCode aErrorCode, string aDomain, string aJSONResult)
		{
			if (EventListenerMap.ContainsKey(aDomain) && EventListenerMap[aDomain] != null)
			{
				EventListenerMap[aDomain].onEventError(aErrorCode, aDomain, aJSONResult);
			}
		}

		#endregion
		
		#region Public abstract

		/// <summary>
		/// Base class for per-domain event receivers; subclasses implement both methods and are
		/// passed to RegisterEventListener.
		/// </summary>
		public abstract class CEventListener
		{
			/// <summary>
			/// Called from CUser_EventReceived with the domain and the event as a JSON string.
			/// </summary>
			public abstract void onEventReceived(string aDomain, string aJSONEvent);
			/// <summary>
			/// Called from CUser_EventError when native code reports a failure for the domain.
			/// </summary>
			public abstract void onEventError(eErrorCode aErrorCode, string aDomain, string aJSONResult);
		}
		
		#endregion
	}
}
