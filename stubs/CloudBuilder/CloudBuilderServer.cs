/*
 * Stand-in for the game's backend server, reached through libCloudBuilder.so (CloudBuilder.c).
 * This file is the bridge and the storage: the shim forwards each native call here by name, the
 * answers are queued and handed to the registered callbacks on the caller's thread when
 * CClan_ProcessIdleTasks runs, and the state (users, sessions' data, key-values, scores) is kept
 * as JSON in CloudBuilderState.json of the data directory given to Start. The answers themselves
 * are in CloudBuilderRequests.cs.
 *
 * Seed (CloudBuilderSeed.json of the data directory, else the one beside this assembly), applied
 * over the state at every start:
 *   "global": { domain: { key: value } }  the key-values the game reads with CGame_KeyValueRead;
 *       an object or array value is stored as its JSON text (the game parses the string it reads),
 *       a number or string as it is; a string "@days:N" anywhere in it becomes the ISO date of
 *       today (UTC midnight, at start) plus N days, so that the running contest covers now; a string
 *       "@file:NAME" becomes the file:// URL of the file NAME beside this assembly (the art the server hosts).
 *   "store": { "products": [ { productId, internalProductId, price, currency, reward: { currency: amount } } ] }
 *   "hooks": { "EndGameMultiplier": { "multipliers": [...], "bonusSeconds": N } }
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using LitJson;

namespace CloudBuilderStub
{
	public static unsafe partial class CloudBuilderServer
	{
		[DllImport("CloudBuilder")]
		static extern void CloudBuilderStub_SetForward(delegate* unmanaged<IntPtr, int, IntPtr*, IntPtr> forward);

		/// <summary>For tests only: when true, CStoreManager_LaunchPurchase answers paid instead of cancelled.</summary>
		public static bool PurchasesArePaid = false;

		/// <summary>When true (the host's "backend off"), CClan_Ping fails as it does when the server cannot be reached.</summary>
		public static bool PingsUnanswered = false;

		/// <summary>The state file of the running server.</summary>
		public static string StatePath { get; private set; }

		const int ErrorCode = 1;	// any eErrorCode but 0 (no error): the callers read the error's name from the JSON

		static bool forwardSet;
		static JsonData state;
		static JsonData seed;
		static string session;	// gamer_id of the logged user
		static bool setup;
		static DateTime startDay;

		// Function pointer and original delegate of each registered callback, by name ("CUser_LoginAnonymousDone").
		// Keeping the delegate keeps alive the thunk the game marshalled from a temporary delegate.
		static readonly Dictionary<string, IntPtr> callbacks = new Dictionary<string, IntPtr>();
		static readonly Dictionary<string, Delegate> registered = new Dictionary<string, Delegate>();
		static readonly Queue<Action> answers = new Queue<Action>();
		static readonly Dictionary<string, IntPtr> returnedStrings = new Dictionary<string, IntPtr>();
		static readonly Random random = new Random();
		static readonly HashSet<string> readOnly = new HashSet<string> { "CClan_isSetup", "CClan_isUserLogged", "CClan_Ping", "CGame_KeyValueRead", "CGame_BestHighScore", "CGame_CenteredScore", "CGame_GetRank", "CUser_GetGamerID", "CUser_GetDisplayName", "CUser_GetMail", "CUser_KeyValueRead" };

		/// <summary>
		/// Starts (or restarts) the server on a data directory, before the game's first backend call:
		/// loads CloudBuilderState.json from it, or makes it, and applies the seed.
		/// </summary>
		public static void Start(string dataDirectory)
		{
			Directory.CreateDirectory(dataDirectory);
			PingsUnanswered = false;
			StatePath = Path.Combine(dataDirectory, "CloudBuilderState.json");
			state = File.Exists(StatePath) ? JsonMapper.ToObject(File.ReadAllText(StatePath)) : Obj();
			foreach (string part in new[] { "users", "global", "scores" })
				Child(state, part);
			if (!state.ContainsKey("purchases"))
				state["purchases"] = Arr();
			startDay = DateTime.UtcNow.Date;
			string seedPath = Path.Combine(dataDirectory, "CloudBuilderSeed.json");
			if (!File.Exists(seedPath))
				seedPath = Path.Combine(Path.GetDirectoryName(typeof(CloudBuilderServer).Assembly.Location), "CloudBuilderSeed.json");
			seed = Dates(JsonMapper.ToObject(File.ReadAllText(seedPath)));
			JsonData global = Get(seed, "global");
			foreach (string domain in global.Keys)
				foreach (string key in global[domain].Keys)
				{
					JsonData value = global[domain][key];
					Child(state["global"], domain)[key] = value.IsObject || value.IsArray ? new JsonData(value.ToJson()) : value;
				}
			// A new server knows no session; the library's setup (CClan_Setup) is the client's and stays.
			answers.Clear();
			session = null;
			Save();
			if (!forwardSet)
			{
				forwardSet = true;
				CloudBuilderStub_SetForward(&Forward);
			}
		}

		static JsonData Dates(JsonData value)
		{
			if (value == null)
				return null;
			if (value.IsString && ((string)value).StartsWith("@days:"))
				return new JsonData(Iso(startDay.AddDays(int.Parse(((string)value).Substring(6), CultureInfo.InvariantCulture))));
			if (value.IsString && ((string)value).StartsWith("@file:"))
				return new JsonData(new Uri(Path.Combine(Path.GetDirectoryName(typeof(CloudBuilderServer).Assembly.Location), ((string)value).Substring(6))).AbsoluteUri);
			if (value.IsArray)
				for (int i = 0; i < value.Count; i++)
					value[i] = Dates(value[i]);
			if (value.IsObject)
				foreach (string key in new List<string>(value.Keys))
					value[key] = Dates(value[key]);
			return value;
		}

		[UnmanagedCallersOnly]
		static IntPtr Forward(IntPtr namePointer, int argc, IntPtr* args)
		{
			string name = Marshal.PtrToStringUTF8(namePointer);
			try
			{
				if (name.StartsWith("Register_"))
				{
					string done = name.Substring("Register_".Length);
					callbacks[done] = args[0];
					registered[done] = Marshal.GetDelegateForFunctionPointer(args[0], typeof(Action));
					return IntPtr.Zero;
				}
				if (name == "CClan_ProcessIdleTasks")
				{
					// Answers queued while these run wait for the next call, as a network answer would.
					for (int count = answers.Count; count > 0 && answers.Count > 0; count--)
					{
						Action answer = answers.Dequeue();
						try
						{
							answer();
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("[CloudBuilder stand-in] exception in a callback: " + e);
						}
					}
					return IntPtr.Zero;
				}
				IntPtr result = Handle(name, new Args(args, argc));
				if (!readOnly.Contains(name))
					Save();
				return result;
			}
			catch (Exception e)
			{
				// The caller still gets an answer, with the parameter that its callback map is keyed on.
				Console.Error.WriteLine("[CloudBuilder stand-in] " + name + ": " + e);
				Delegate callback;
				if (registered.TryGetValue(name + "Done", out callback))
				{
					var parameters = callback.Method.GetParameters();
					bool keyed = parameters[parameters.Length - 1].ParameterType == typeof(string) && parameters.Length > 2;
					Error(name, "ServerError", e.Message, keyed ? Marshal.PtrToStringUTF8(args[0]) : null);
				}
				return IntPtr.Zero;
			}
		}

		struct Args
		{
			readonly IntPtr* values;
			public readonly int Count;
			public Args(IntPtr* values, int count) { this.values = values; Count = count; }
			public string S(int i) { return Marshal.PtrToStringUTF8(values[i]); }
			public long L(int i) { return values[i]; }
			public int I(int i) { return (int)(long)values[i]; }
			public bool B(int i) { return (int)(long)values[i] != 0; }
			public JsonData J(int i) { string s = S(i); return string.IsNullOrEmpty(s) ? Obj() : JsonMapper.ToObject(s); }
		}

		// ---- answers -------------------------------------------------------------------------

		static void Answer(string call, JsonData result, string param = null)
		{
			if (result.IsObject)
			{
				result["_error"] = 0;
				result["_httpcode"] = 200;
			}
			Queue(call + "Done", 0, result.ToJson(), param);
		}

		static void Error(string call, string name, string message, string param = null)
		{
			JsonData error = Obj();
			error["name"] = name;
			error["message"] = message;
			error["status"] = 400;
			error["_httpcode"] = 400;
			Queue(call + "Done", ErrorCode, error.ToJson(), param);
		}

		static void Queue(string done, int code, string json, string param)
		{
			answers.Enqueue(delegate { Deliver(done, code, json, param); });
		}

		// Calls the game's callback through the function pointer it registered, as the native library does.
		static void Deliver(string done, int code, string json, string param)
		{
			IntPtr function;
			if (!callbacks.TryGetValue(done, out function))
			{
				Console.Error.WriteLine("[CloudBuilder stand-in] no callback registered for " + done);
				return;
			}
			var parameters = registered[done].Method.GetParameters();
			IntPtr text = Marshal.StringToCoTaskMemUTF8(json);
			IntPtr extra = Marshal.StringToCoTaskMemUTF8(param ?? string.Empty);
			try
			{
				if (parameters.Length == 2)
					((delegate* unmanaged<int, IntPtr, void>)function)(code, text);
				else if (parameters.Length == 3 && parameters[2].ParameterType == typeof(string))
					((delegate* unmanaged<int, IntPtr, IntPtr, void>)function)(code, text, extra);
				else if (parameters.Length == 3)
					((delegate* unmanaged<int, IntPtr, IntPtr, void>)function)(code, text, IntPtr.Zero);
				else if (parameters.Length == 5)
					((delegate* unmanaged<int, IntPtr, IntPtr, uint, IntPtr, void>)function)(code, text, IntPtr.Zero, 0, extra);
			}
			finally
			{
				Marshal.FreeCoTaskMem(text);
				Marshal.FreeCoTaskMem(extra);
			}
		}

		// A string returned to native code stays valid until the same call returns another one.
		static IntPtr ReturnString(string call, string value)
		{
			IntPtr previous;
			if (returnedStrings.TryGetValue(call, out previous))
				Marshal.FreeCoTaskMem(previous);
			return returnedStrings[call] = Marshal.StringToCoTaskMemUTF8(value ?? string.Empty);
		}

		// ---- state ---------------------------------------------------------------------------

		static void Save()
		{
			var writer = new JsonWriter { PrettyPrint = true };
			state.ToJson(writer);
			File.WriteAllText(StatePath + ".tmp", writer.ToString());
			File.Move(StatePath + ".tmp", StatePath, true);
		}

		static JsonData User()
		{
			return session == null ? null : Get(state["users"], session);
		}

		static JsonData Domain(JsonData user, string domain)
		{
			return Child(Child(user, "domains"), domain ?? "private");
		}

		static JsonData GlobalValue(string domain, string key)
		{
			return Get(Get(state["global"], domain ?? string.Empty), key ?? string.Empty);
		}

		static string Now()
		{
			return Iso(DateTime.UtcNow);
		}

		static string Iso(DateTime time)
		{
			return time.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
		}

		static string NewId(int length)
		{
			return (Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N")).Substring(0, length);
		}

		// ---- JSON helpers --------------------------------------------------------------------

		static JsonData Obj()
		{
			var o = new JsonData();
			o.SetJsonType(JsonType.Object);
			return o;
		}

		static JsonData Arr()
		{
			var a = new JsonData();
			a.SetJsonType(JsonType.Array);
			return a;
		}

		static JsonData Get(JsonData o, string key)
		{
			return o != null && o.IsObject && o.ContainsKey(key) ? o[key] : null;
		}

		static JsonData Child(JsonData o, string key)
		{
			if (Get(o, key) == null)
				o[key] = Obj();
			return o[key];
		}

		static void Remove(JsonData o, string key)
		{
			if (o.IsObject && o.ContainsKey(key))
				o.Remove(key);
		}

		static string Str(JsonData v)
		{
			return v == null ? null : v.IsString ? (string)v : v.ToJson();
		}

		static long Long(JsonData v)
		{
			return v == null ? 0 : v.IsInt ? (int)v : v.IsLong ? (long)v : (long)Num(v);
		}

		static double Num(JsonData v)
		{
			double d;
			if (v == null) return 0;
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (long)v;
			if (v.IsDouble) return (double)v;
			return v.IsString && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		static JsonData Number(long n)
		{
			return n >= int.MinValue && n <= int.MaxValue ? new JsonData((int)n) : new JsonData(n);
		}
	}
}
