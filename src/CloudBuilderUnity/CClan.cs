using System.Runtime.InteropServices;
using AOT;

namespace CloudBuilderUnity
{
	// C# Wrapper for CClan
	public class CClan
	{
		#region CClanDelegates
		const string CloudBuilderDllName = "CloudBuilder";

		static bool sInitDone = false;
		static CloudBuilderDelegate SetupDone;
		static CloudBuilderDelegate PingDone;
		static CloudBuilderDelegate sSetupDoneNative = CClan_SetupDone;
		static CloudBuilderDelegate sPingDoneNative = CClan_PingDone;

		// -- Internals methods --
		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_ProcessIdleTasks")]
		static extern void CClan_ProcessIdleTasks();

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_Setup")]
		static extern void CClan_Setup(string aJSONConfig);

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_Suspend")]
		static extern void CClan_Suspend();

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_Resume")]
		static extern void CClan_Resume();

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_isSetup")]
		static extern bool CClan_isSetup();

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_isUserLogged")]
		static extern bool CClan_isUserLogged();

		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_Terminate")]
		static extern void CClan_Terminate();

		// Ping
		[DllImport(CloudBuilderDllName, EntryPoint = "CClan_Ping")]
		static extern void CClan_Ping();
		// <-- Internals methods --

		// -- Registered methods --

		[DllImport(CloudBuilderDllName, EntryPoint = "Register_CClan_SetupDone")]
		static extern void Register_CClan_SetupDone(CloudBuilderDelegate aCallback);

		[DllImport(CloudBuilderDllName, EntryPoint = "Register_CClan_PingDone")]
		static extern void Register_CClan_PingDone(CloudBuilderDelegate aCallback);
		// <-- Registered methods --
		#endregion

		static CClan()
		{
			Register_CClan_SetupDone(sSetupDoneNative);
			Register_CClan_PingDone(sPingDoneNative);
		}

		/// <summary>
		/// Updates the coroutine for Native library.
		/// </summary>
		public static void ProcessIdleTasks()
		{
			CClan_ProcessIdleTasks();
		}

		/// <summary>
		/// Setup the specified aJSONConfig and aCallback.
		/// </summary>
		/// <param name="aJSONConfig">Json configuration.</param>
		/// <param name="aCallback">Callback delegate.</param>
		public static void Setup(string aJSONConfig, CloudBuilderDelegate aCallback)
		{
			SetupDone = aCallback;
			sInitDone = true;
			CClan_Setup(aJSONConfig);
		}

		/// <summary>
		/// Stops all coroutines, callbacks and close AWS connection.
		/// </summary>
		public static void Terminate()
		{
			if (sInitDone)
			{
				CClan_Terminate();
				sInitDone = false;
			}
		}

		/// <summary>
		/// Stops the updated coroutine wthout closing AWS connection.
		/// IMPORTANT: Will make all HTTP requests unavailable.
		/// </summary>
		public static void Suspend()
		{
			if (sInitDone)
				CClan_Suspend();
		}

		/// <summary>
		/// Resumes the updated coroutine.
		/// </summary>
		public static void Resume()
		{
			if (sInitDone)
				CClan_Resume();
		}

		/// <summary>
		/// Determines if the class is setup successful.
		/// </summary>
		/// <returns><c>true</c> if is setup; otherwise, <c>false</c>.</returns>
		public static bool isSetup()
		{
			return CClan_isSetup();
		}

		/// <summary>
		/// Determines if any user is logged.
		/// </summary>
		/// <returns><c>true</c> if is user logged; otherwise, <c>false</c>.</returns>
		public static bool isUserLogged()
		{
			return CClan_isUserLogged();
		}

		/// <summary>
		///  Ping back end
		/// </summary>
		/// <param name="aCallback">CloudBuilderDelegate</param>
		/// <remarks>Returns 200 always</remarks>
		public static void Ping(CloudBuilderDelegate aCallback)
		{
			PingDone = aCallback;
			CClan_Ping();
		}

		// Those functions must be static. Other caller will not be able to find them.
		// Also, they must be called "CClan_" to avoid confusion (duplication entry point).

		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		static void CClan_SetupDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (SetupDone != null)
				SetupDone(aErrorCode, aJSONResult);
		}

		[MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
		static void CClan_PingDone(eErrorCode aErrorCode, string aJSONResult)
		{
			if (PingDone != null)
				PingDone(aErrorCode, aJSONResult);
		}
	}
}
