/*
 * Wraps the user calls of the CloudBuilderUnity SDK in static methods that report back through
 * caller-supplied success and error delegates. Most methods follow the same path: an
 * OfflineModeManager gate, then CloudBuilderManager.Instance.CheckSetup, then CheckUserLogged,
 * then the CUser call. Its callback goes through CheckError, which picks a success branch or an
 * error branch. The success branch maps the JSON reply with LitJson into a typed result, sometimes
 * reshaping it, and passes it to onSuccess. The error branch usually fills a localized template
 * with the raw message, though a few server codes are passed through unchanged. Shared state comes
 * from CloudBuilderManager.Instance (localization keys, key-value keys, the events listener) and
 * from OfflineModeManager.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using TELVOVIO.Engine;
using CloudBuilderUnity;

namespace TELVOVIO.ClanOfTheCloud
{
	public static class CloudBuilder_User
	{
		/// <summary>
		/// Runs a named server hook and returns a result whose type depends on _cotcHookName. The
		/// hook is named by a JSON object {"domain","name"} built from the first two arguments.
		/// _batchParameters goes to the SDK unchanged, so it must already be the string the hook
		/// expects. onSuccess receives objects of different types, or null, depending on the name,
		/// so callers must know which type to expect for the hook they run.
		/// </summary>
		public static void Batch(string _cotcHookDomain, string _cotcHookName, string _batchParameters, CloudBuilder_UserDelegates.SuccessBatch onSuccess, ErrorDelegate onError)
		{
			// Ping runs before the offline gate here and in every method down to Logout. The
			// methods from MailPassword onward go straight to the gate without it.
			OfflineModeManager.Ping();
			// When the gate returns true, the method stops before any SDK work. onError is handed
			// to the gate, so any report to the caller comes from there. Batch and KeyValueWrite
			// pass (false, false, true), Transaction passes (true, true, true), and the other
			// gated methods pass (false, true, true). Editing these flags changes which calls are
			// blocked.
			if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
			{
				return;
			}

			// methodName is handed to CheckSetup, CheckUserLogged and CheckError, and it appears
			// in this method's debug lines. It is the label these calls receive for this
			// operation.
			string methodName = "CUser.Batch()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			// The checks nest. The request is built only inside the CheckSetup continuation, and
			// then only inside the CheckUserLogged continuation, so nothing below runs unless both
			// continuations are invoked. onError is given to each check for the case where it does
			// not pass.
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							// The hook descriptor is serialized with LitJson before sending. For
							// example, domain "dom" and name "EndGame" become
							// {"domain":"dom","name":"EndGame"}.
							Dictionary<string, object> cotcHookJson = new Dictionary<string, object>();
							cotcHookJson["domain"] = _cotcHookDomain;
							cotcHookJson["name"] = _cotcHookName;

							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							// Unlike most CUser calls here, the callback comes first, followed by
							// the serialized descriptor and then the batch parameters. Batch has
							// no return value, so results reach the caller only through this
							// callback.
							CloudBuilderUnity.CUser.Batch(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									// CheckError chooses between the two delegates below using
									// _errorCode and _jsonResult. The first receives nothing and
									// parses the reply. The second receives an error message
									// string.
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											// The try covers both the LitJson mapping and the call
											// into onSuccess. A malformed payload, or an exception
											// thrown inside the caller's own callback, therefore
											// ends in CatchExceptionError together with onError.
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												// The hook name selects the type the reply is mapped
												// to, using exact, case-sensitive string matching.
												// "EndGame" gives EndGameJson and
												// "EndGameMultiplier" gives EndGameMultiplierJson,
												// while "endgame" falls to the default branch.
												switch (_cotcHookName)
												{
													case "ContestChangeReward":
														onSuccess(JsonMapper.ToObject<CloudBuilder_BatchObjects.ContestChangeRewardJson>(_jsonResult));
														break;
													case "ContestOutline":
														onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.OutlineResult>(_jsonResult));
														break;
													case "ContestTransaction":
														onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.TransactionResult>(_jsonResult));
														break;
													// Both contest transaction hooks map to
													// TransactionResult, the type Transaction() also
													// returns, so both replies must fit that shape.
													case "ContestTransactionSocial":
														onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.TransactionResult>(_jsonResult));
														break;
													// This reply is mapped to KeyValueReadResult, the
													// type KeyValueRead uses. The "0" defaulting that
													// KeyValueRead applies to empty values does not
													// happen on this path.
													case "ContestUserDream":
														onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.KeyValueReadResult>(_jsonResult));
														break;
													case "EndGame":
														onSuccess(JsonMapper.ToObject<CloudBuilder_BatchObjects.EndGameJson>(_jsonResult));
														break;
													case "EndGameMultiplier":
														onSuccess(JsonMapper.ToObject<CloudBuilder_BatchObjects.EndGameMultiplierJson>(_jsonResult));
														break;
													// Any other hook name still counts as success, but
													// onSuccess receives null. The reply then survives
													// only in the debug log, so a new hook needs its own
													// case here before callers can read its result.
													default:
														onSuccess(null);
														break;
												}
											}
											catch (Exception e)
											{
												// CatchExceptionError receives both the exception
												// and onError, so a parse failure reaches the caller
												// through the same delegate as server errors.
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// The raw message is inserted into the localized
											// template through string.Format, landing where the
											// template has {0}. A template that uses a higher
											// placeholder index would make Format throw
											// FormatException inside this error branch.
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserBatchError), _errorMessage));
										});
								}, JsonMapper.ToJson(cotcHookJson), _batchParameters);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Sends a new email address for the logged-in user and maps the reply to
		/// ChangeEmailResult. It needs both setup and a logged-in user. Server errors go through
		/// the CotcUserChangeEmailError template.
		/// </summary>
		public static void ChangeEmail(String _newEmail, CloudBuilder_UserDelegates.SuccessChangeEmail onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.ChangeEmail()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							// Here the value comes first and the callback second. GetProperty,
							// SetProperty and the domain-based getters take the callback first, so
							// the argument order differs from call to call.
							CloudBuilderUnity.CUser.ChangeEmail(_newEmail,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												// Mapping and delivery share one try, so a reply
												// that does not fit ChangeEmailResult is reported
												// through onError, not onSuccess.
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.ChangeEmailResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserChangeEmailError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Sends a new password for the logged-in user and maps the reply to ChangePasswordResult.
		/// Its gates and error path match ChangeEmail, with the CotcUserChangePasswordError
		/// template.
		/// </summary>
		public static void ChangePassword(String _newPassword, CloudBuilder_UserDelegates.SuccessChangePassword onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.ChangePassword()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.ChangePassword(_newPassword,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.ChangePasswordResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserChangePasswordError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Fetches the godchildren for _domain. Each godchild's profile properties arrive in a
		/// separate customData list keyed by gamer_id. This method merges them into the matching
		/// godchild before the result reaches onSuccess.
		/// </summary>
		public static void GetGodchildren(String _domain, CloudBuilder_UserDelegates.SuccessGetGodchildren onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.GetGodchildren()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							// The callback goes first and _domain follows it, closing this call.
							CloudBuilderUnity.CUser.GetGodchildren(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												// The reply is mapped once into
												// GetGodchildrenResult. The loops below then rework
												// that object in place.
												CloudBuilder_UserObjects.GetGodchildrenResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.GetGodchildrenResult>(_jsonResult);

												// The lookup is built with indexer assignment, so a
												// duplicate gamer_id in customData replaces the
												// earlier entry instead of throwing: the last one
												// wins. Each properties.profile value is itself JSON
												// and is parsed a second time into ProfileProperty.
												Dictionary<string, CloudBuilder_Models.ProfileProperty> godchildrenProperties = new Dictionary<string, CloudBuilder_Models.ProfileProperty>();
												// If the reply has no customData and the field maps
												// to null, this foreach throws
												// NullReferenceException. The catch below turns that
												// into an onError call. The same applies to
												// godchildren in the next loop.
												foreach (CloudBuilder_BatchObjects.CustomDataProfileJson godsonProperties in result.customData)
												{
													godchildrenProperties[godsonProperties.gamer_id] = JsonMapper.ToObject<CloudBuilder_Models.ProfileProperty>(godsonProperties.properties.profile);
												}

												// Each godchild takes its entry from the lookup when
												// one exists. For example, with customData for "a"
												// and "c" and godchildren "a" and "b": "a" gets its
												// property, "b" keeps whatever the mapping left in
												// profileProperty, and "c" is ignored.
												foreach (CloudBuilder_Objects.UserProfileJson godchild in result.godchildren)
												{
													if (godchildrenProperties.ContainsKey(godchild.gamer_id))
													{
														godchild.profileProperty = godchildrenProperties[godchild.gamer_id];
													}
												}
												// customData is cleared after the merge, so callers
												// reach the properties only through each godchild's
												// profileProperty.
												result.customData = null;

												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserGetGodchildrenError), _errorMessage));
										});
								}, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Fetches the godfather for _domain and attaches the godfather's profile properties from
		/// the customData list, matched by gamer_id, before calling onSuccess.
		/// </summary>
		public static void GetGodfather(String _domain, CloudBuilder_UserDelegates.SuccessGetGodfather onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.GetGodfather()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.GetGodfather(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);

												CloudBuilder_UserObjects.GetGodfatherResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.GetGodfatherResult>(_jsonResult);
												// This is a linear scan comparing each customData
												// gamer_id with the godfather's. If several entries
												// match, the last one's profile wins. With an empty
												// list the godfather is never touched, even when it
												// is null. With a non-empty list, a null godfather
												// throws here and the error ends up in onError.
												foreach (CloudBuilder_BatchObjects.CustomDataProfileJson customData in result.customData)
												{
													if (customData.gamer_id == result.godfather.gamer_id)
													{
														// As in GetGodchildren, profile is a JSON string
														// that is parsed again into ProfileProperty.
														result.godfather.profileProperty = JsonMapper.ToObject<CloudBuilder_Models.ProfileProperty>(customData.properties.profile);
													}
												}
												// customData is dropped once merged, so the result
												// exposes the properties only through
												// godfather.profileProperty.
												result.customData = null;

												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserGetGodfatherError), _errorMessage));
										});
								}, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Reads the logged-in user's godfather code for _domain and maps it to
		/// GetGodfatherCodeResult. It has the same gates as the other logged-in calls and uses the
		/// CotcUserGetGodfatherCodeError template on server errors.
		/// </summary>
		public static void GetGodfatherCode(String _domain, CloudBuilder_UserDelegates.SuccessGetGodfatherCode onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.GetGodfatherCode()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.GetGodfatherCode(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.GetGodfatherCodeResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserGetGodfatherCodeError), _errorMessage));
										});
								}, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Reads all properties for _domain and maps the reply to GetPropertiesResult, with no
		/// reshaping of the parsed object.
		/// </summary>
		public static void GetProperties(String _domain, CloudBuilder_UserDelegates.SuccessGetProperties onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.GetProperties()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.GetProperties(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.GetPropertiesResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserGetPropertiesError), _errorMessage));
										});
								}, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Reads a single property in _domain and maps the reply to GetPropertyResult.
		/// </summary>
		public static void GetProperty(String _property, String _domain, CloudBuilder_UserDelegates.SuccessGetProperty onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.GetProperty()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.GetProperty(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.GetPropertyResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserGetPropertyError), _errorMessage));
										});
								}, _property, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Reads one stored key-value entry and returns it as KeyValueReadResult. Empty values for
		/// a few configured keys are replaced with "0". A missing key is reported as the bare
		/// string "KeyNotFound", not as a localized message.
		/// </summary>
		public static void KeyValueRead(String _domain, String _key, CloudBuilder_UserDelegates.SuccessKeyValueRead onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.KeyValueRead()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							// The request is a JSON object {"domain","key"} serialized by LitJson.
							// For example, domain "dom" and key "k" become
							// {"domain":"dom","key":"k"}.
							Dictionary<string, object> jsonRead = new Dictionary<string, object>();
							jsonRead["domain"] = _domain;
							jsonRead["key"] = _key;

							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.KeyValueRead(JsonMapper.ToJson(jsonRead),
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												// The key is logged next to the reply so that
												// several reads in flight can be told apart.
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _key + " ::: " + _jsonResult);
												CloudBuilder_UserObjects.KeyValueReadResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.KeyValueReadResult>(_jsonResult);

												// This key is matched with Contains, not equality,
												// so any key that contains the configured
												// chosenDream string, such as that string with a
												// suffix, gets "0" when its value is null or empty.
												// A null _key throws here, and the catch routes that
												// exception to onError.
												if (_key.Contains(CloudBuilderManager.Instance.keyValuesKeys.chosenDream) && string.IsNullOrEmpty(result.value))
												{
													result.value = "0";
												}
												// This key and gameXP use exact equality, so a key
												// with anything appended receives no default and may
												// still deliver null or an empty value.
												if (_key == CloudBuilderManager.Instance.keyValuesKeys.gamesPlayedToShowBoosters && string.IsNullOrEmpty(result.value))
												{
													result.value = "0";
												}
												if (_key == CloudBuilderManager.Instance.keyValuesKeys.gameXP && string.IsNullOrEmpty(result.value))
                                                {
													result.value = "0";
												}

												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// "KeyNotFound" is compared exactly and forwarded
											// unchanged, so callers can test for that literal
											// instead of parsing a localized text. It is also
											// logged as a Unity error with the domain and key.
											if (_errorMessage == "KeyNotFound")
											{
												Debug.LogError("KEY NOT FOUND >> " + _domain + " : " + _key);
												onError("KeyNotFound");
											}
											else
											{
												// Every other failure uses the
												// CotcUserKeyValueReadError template with the raw
												// message inserted.
												onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserKeyValueReadError), _errorMessage));
											}
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Writes one key-value entry and maps the reply to KeyValueWriteResult. Its offline flags
		/// match Batch, not the other gated calls.
		/// </summary>
		public static void KeyValueWrite(String _domain, String _key, String _value, CloudBuilder_UserDelegates.SuccessKeyValueWrite onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
			{
				return;
			}

			string methodName = "CUser.KeyValueWrite()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							// The request is {"domain","key","data"}. _value is a string, so it is
							// sent as a JSON string: "12" becomes "data":"12", not a number.
							// Structured data must therefore be serialized by the caller first.
							Dictionary<string, object> jsonWrite = new Dictionary<string, object>();
							jsonWrite["domain"] = _domain;
							jsonWrite["key"] = _key;
							jsonWrite["data"] = _value;

							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.KeyValueWrite(JsonMapper.ToJson(jsonWrite),
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												// The write is logged with its key, mirroring
												// KeyValueRead's log line.
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _key + " ::: " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.KeyValueWriteResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserKeyValueWriteError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Links the logged-in account to _network and maps the reply to LinkResult. _network is
		/// passed to the SDK as given.
		/// </summary>
		public static void Link(String _network, CloudBuilder_UserDelegates.SuccessLink onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.Link()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Link(_network,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												// Mapping happens inside the try, so an unexpected
												// reply shape is reported through onError.
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.LinkResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserLinkError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Logs in with _loginConfig, which is forwarded as given. Setup is required but a
		/// logged-in user is not. The reply's customData is moved into domains when present.
		/// </summary>
		public static void LoginNetwork(String _loginConfig, CloudBuilder_UserDelegates.SuccessLoginNetwork onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.LoginNetwork()";
			Boolean needSetup = true;
			// Passing false still sends the call through CheckUserLogged, but with no login
			// requirement, which lets a login start before any user is logged in.
			Boolean needUserLogged = false;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.LoginNetwork(_loginConfig,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												CloudBuilder_UserObjects.LoginNetworkResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.LoginNetworkResult>(_jsonResult);
												// The move happens only for a non-empty array. For
												// example, customData ["a","b"] becomes domains
												// ["a","b"] with customData set to null, while a
												// null or empty customData leaves both fields
												// exactly as LitJson mapped them.
												if (result.customData != null && result.customData.Length > 0)
												{
													result.domains = result.customData;
													result.customData = null;
												}
												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// "BadToken" is forwarded as a bare string so callers
											// can detect it by exact comparison. Any other message
											// is localized.
											if (_errorMessage == "BadToken")
											{
												onError("BadToken");
											}
											else
											{
												onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserLoginNetworkError), _errorMessage));
											}
										});
								});
						}, onError);
				}, onError);
		}
				
		/// <summary>
		/// This is the same flow as LoginNetwork but without a config argument. It returns the same
		/// LoginNetworkResult type through the same delegate type, reshapes customData in the same
		/// way, and reports errors with the same CotcUserLoginNetworkError template.
		/// </summary>
		public static void LoginAnonymous(CloudBuilder_UserDelegates.SuccessLoginNetwork onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.LoginAnonymous()";
			Boolean needSetup = true;
			Boolean needUserLogged = false;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.LoginAnonymous(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												CloudBuilder_UserObjects.LoginNetworkResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.LoginNetworkResult>(_jsonResult);
												// Anonymous login applies the same
												// customData-to-domains move as LoginNetwork, so
												// callers handle both results alike.
												if (result.customData != null && result.customData.Length > 0)
												{
													result.domains = result.customData;
													result.customData = null;
												}
												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											if (_errorMessage == "BadToken")
											{
												onError("BadToken");
											}
											else
											{
												onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserLoginNetworkError), _errorMessage));
											}
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Logs out. In anonymous or offline mode it completes locally without calling the server.
		/// Online, it calls the SDK and then clears the anonymous flag.
		/// </summary>
		public static void Logout(CloudBuilder_UserDelegates.SuccessLogout onSuccess, ErrorDelegate onError)
		{
			OfflineModeManager.Ping();
			// This local path runs no offline gate and no setup or login checks. onSuccess
			// receives a default LogoutResult, and only after it returns is the anonymous flag
			// cleared, so code inside onSuccess still sees IsAnonymous() as true.
			if (OfflineModeManager.IsAnonymous() || OfflineModeManager.IsOffline())
			{
				onSuccess(new CloudBuilder_UserObjects.LogoutResult());
				OfflineModeManager.SetAnonymous(false);
				return;
			}
			
			string methodName = "CUser.Logout()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Logout(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.LogoutResult>(_jsonResult));
												// On the server path the flag is cleared after
												// onSuccess, except when IsDjinnHouse() is true,
												// where it stays as it was. If onSuccess throws,
												// this step is skipped and the exception goes to
												// onError.
												if (!OfflineModeManager.IsDjinnHouse())
                                                {
													OfflineModeManager.SetAnonymous(false);
												}
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserLogoutError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Requests a password mail using _mailConfig, which is forwarded as given. It needs setup
		/// but no logged-in user, and it does not call Ping before the gate.
		/// </summary>
		public static void MailPassword(String _mailConfig, CloudBuilder_UserDelegates.SuccessMailPassword onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.MailPassword()";
			Boolean needSetup = true;
			Boolean needUserLogged = false;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.MailPassword(_mailConfig,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.MailPasswordResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// "BadGamerID" is forwarded as a bare string for exact
											// comparison by callers. Other messages are localized.
											if (_errorMessage == "BadGamerID")
											{
												onError("BadGamerID");
											}
											else
											{
												onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserMailPasswordError), _errorMessage));
											}
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Fetches the logged-in user's outline and maps it to OutlineResult, the same type the
		/// "ContestOutline" hook in Batch produces.
		/// </summary>
		public static void Outline(CloudBuilder_UserDelegates.SuccessOutline onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.Outline()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Outline(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.OutlineResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserOutlineError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Publishes _message on _network for the logged-in user and maps the reply to
		/// PublishResult. Both strings go to the SDK unchanged.
		/// </summary>
		public static void Publish(String _network, String _message, CloudBuilder_UserDelegates.SuccessPublish onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.Publish()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Publish(_network, _message,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.PublishResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserPublishError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Sends an event to another gamer: _domain, _gamerID and the two JSON strings are
		/// forwarded in that order. The reply is mapped to UserExistResult and delivered through
		/// the SuccessUserExist delegate type, the same one UserExist uses.
		/// </summary>
		public static void PushEvent(String _domain, String _gamerID, String _jsonEvent, String _jsonNotif, CloudBuilder_UserDelegates.SuccessUserExist onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.PushEvent()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.PushEvent(_domain, _gamerID, _jsonEvent, _jsonNotif,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												// Because the result type is UserExistResult, any
												// fields the reply carries outside that type's shape
												// are not available to the caller.
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.UserExistResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserPushEventError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Registers the manager's shared eventsListener for _domain. There is no offline gate, no
		/// login check and no success callback, so onError is reachable only through CheckSetup.
		/// UnregisterEventListener takes the same domain and listener.
		/// </summary>
		public static void RegisterEventListener(String _domain, ErrorDelegate onError)
		{
			string methodName = "CUser.RegisterEventListener()";
			Boolean needSetup = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
					// The same eventsListener instance is passed on every call, so all domains
					// registered here share one listener held by CloudBuilderManager.
					CloudBuilderUnity.CUser.RegisterEventListener(_domain, CloudBuilderManager.Instance.eventsListener);
				}, onError);
		}

		/// <summary>
		/// Resumes a stored session from _loginConfig, forwarded as given. It needs setup but no
		/// logged-in user, and it moves customData into domains as the login calls do.
		/// </summary>
		public static void ResumeSession(String _loginConfig, CloudBuilder_UserDelegates.SuccessResumeSession onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.ResumeSession()";
			Boolean needSetup = true;
			Boolean needUserLogged = false;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.ResumeSession(_loginConfig,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												CloudBuilder_UserObjects.ResumeSessionResult result = JsonMapper.ToObject<CloudBuilder_UserObjects.ResumeSessionResult>(_jsonResult);
												// This is the same rule as the login calls: a
												// non-empty customData array replaces domains and is
												// then set to null. Otherwise both fields keep their
												// mapped values.
												if (result.customData != null && result.customData.Length > 0)
												{
													result.domains = result.customData;
													result.customData = null;
												}
												onSuccess(result);
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// "BadGamerID" is forwarded unchanged so callers can
											// detect it by exact comparison.
											if (_errorMessage == "BadGamerID")
											{
												onError("BadGamerID");
											}
											else
											{
												// For any other failure, the raw message is recorded
												// with ErrorHandler under "autolog". The caller then
												// receives only the localized text: unlike the other
												// methods, the raw message is not inserted into it.
												ErrorHandler.AddErrorData("autolog", _errorMessage);
												onError(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserResumeSessionError));
											}
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Attaches a godfather to the logged-in user by code. _options is forwarded unchanged
		/// after the code, and the reply is mapped to SetGodfatherResult.
		/// </summary>
		public static void SetGodfather(String _godfatherCode, String _options, CloudBuilder_UserDelegates.SuccessSetGodfather onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.SetGodfather()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.SetGodfather(_godfatherCode, _options,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.SetGodfatherResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											// "unknownGodfatherCode" is forwarded unchanged, so
											// callers can test for that literal. Other messages
											// are localized.
											if (_errorMessage == "unknownGodfatherCode")
											{
												onError("unknownGodfatherCode");
											}
											else
											{
												onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserSetGodfatherError), _errorMessage));
											}
										});
								}
							);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Sends _profileFields, already a string, for the logged-in user and maps the reply to
		/// SetProfileResult. The caller is responsible for building that string.
		/// </summary>
		public static void SetProfile(String _profileFields, CloudBuilder_UserDelegates.SuccessSetProfile onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.SetProfile()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.SetProfile(_profileFields,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.SetProfileResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserSetProfileError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Writes properties for the logged-in user in _domain and maps the reply to
		/// SetPropertyResult.
		/// </summary>
		public static void SetProperty(String _propertyFields, String _domain, CloudBuilder_UserDelegates.SuccessSetProperty onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.SetProperty()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.SetProperty(
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.SetPropertyResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserSetPropertyError), _errorMessage));
										});
								}, _propertyFields, _domain);
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Submits a transaction: _transactionFields are embedded as an object and
		/// _transactionDescription as a JSON string. The reply is mapped to TransactionResult.
		/// </summary>
		public static void Transaction(String _domain, Dictionary<string, object> _transactionFields, Dictionary<string, object> _transactionDescription, CloudBuilder_UserDelegates.SuccessTransaction onSuccess, ErrorDelegate onError)
		{
			// This is the only gate in the class that passes true as its first flag, so
			// Transaction may be blocked in cases where the other calls are not.
			if (OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.Transaction()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							// The fields nest as a real JSON object, while the description is
							// serialized on its own first and travels as a string. For example,
							// fields {"coins":-10} and description {"reason":"shop"} yield
							// "transaction":{"coins":-10} and
							// "description":"{\"reason\":\"shop\"}" in the outer JSON.
							Dictionary<string, object> jsonTransaction = new Dictionary<string, object>();
							jsonTransaction["domain"] = _domain;
							jsonTransaction["transaction"] = _transactionFields;
							jsonTransaction["description"] = JsonMapper.ToJson(_transactionDescription);

							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Transaction(JsonMapper.ToJson(jsonTransaction),
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.TransactionResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserTransactionError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Unlinks the logged-in account from _network and maps the reply to UnlinkResult. It uses
		/// the same gates as Link.
		/// </summary>
		public static void Unlink(String _network, CloudBuilder_UserDelegates.SuccessUnlink onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.Unlink()";
			Boolean needSetup = true;
			Boolean needUserLogged = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.Instance.CheckUserLogged(needUserLogged, methodName,
						delegate ()
						{
							CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
							CloudBuilderUnity.CUser.Unlink(_network,
								delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
								{
									CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
										delegate ()
										{
											try
											{
												CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
												onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.UnlinkResult>(_jsonResult));
											}
											catch (Exception e)
											{
												CloudBuilderManager.CatchExceptionError(e, onError);
											}
										},
										delegate (String _errorMessage)
										{
											onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserUnlinkError), _errorMessage));
										});
								});
						}, onError);
				}, onError);
		}

		/// <summary>
		/// Removes the shared eventsListener from _domain. Like RegisterEventListener, it skips the
		/// offline gate and the login check and has no success callback.
		/// </summary>
		public static void UnregisterEventListener(String _domain, ErrorDelegate onError)
		{
			string methodName = "CUser.UnregisterEventListener()";
			Boolean needSetup = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
					CloudBuilderUnity.CUser.UnregisterEventListener(_domain, CloudBuilderManager.Instance.eventsListener);
				}, onError);
		}

		/// <summary>
		/// Asks whether an account exists for _identifier on _network. Only setup is checked, with
		/// no CheckUserLogged step, so it can run before anyone is logged in. The reply is mapped
		/// to UserExistResult.
		/// </summary>
		public static void UserExist(String _identifier, String _network, CloudBuilder_UserDelegates.SuccessUserExist onSuccess, ErrorDelegate onError)
		{
			if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
			{
				return;
			}

			string methodName = "CUser.UserExist()";
			Boolean needSetup = true;
			CloudBuilderManager.Instance.CheckSetup(needSetup, methodName,
				delegate ()
				{
					CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
					CloudBuilderUnity.CUser.UserExist(_identifier, _network,
						delegate (CloudBuilderUnity.eErrorCode _errorCode, String _jsonResult)
						{
							CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult,
								delegate ()
								{
									try
									{
										CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
										onSuccess(JsonMapper.ToObject<CloudBuilder_UserObjects.UserExistResult>(_jsonResult));
									}
									catch (Exception e)
									{
										CloudBuilderManager.CatchExceptionError(e, onError);
									}
								},
								delegate (String _errorMessage)
								{
									// "BadGamerID" is forwarded unchanged for exact comparison by
									// callers. Any other message goes through the
									// CotcUserUserExistError template.
									if (_errorMessage == "BadGamerID")
									{
										onError("BadGamerID");
									}
									else
									{
										onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcUserUserExistError), _errorMessage));
									}
								});
						});
				}, onError);
		}
	}
}
