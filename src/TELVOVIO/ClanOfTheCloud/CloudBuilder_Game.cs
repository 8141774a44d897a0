/*
 * Wraps the native game calls for leaderboards, key-value reads and score posting. Each public
 * method passes the offline check where it has one, then nests the native request inside callbacks
 * given to CheckSetup and, for the score calls, CheckUserLogged, with onError as the failure path
 * at every level. When the native reply arrives, CheckError splits it into a success branch, which
 * rewrites and deserializes the JSON before calling onSuccess, and an error branch, which passes a
 * few known codes through unchanged and wraps the rest in a localized message. Two private helpers
 * read and write offline values under a language-suffixed key.
 */
using System;
using System.Collections.Generic;
using TELVOVIO.Engine;
using LitJson;
using UnityEngine;

namespace TELVOVIO.ClanOfTheCloud
{
    public static class CloudBuilder_Game
    {
        /// <summary>
        /// Fetches one page of a leaderboard and returns the scores with each player's profile
        /// attached; _scoresAmount, _pageNumber, _gameMode and _domain are forwarded to the native
        /// call as they are.
        /// </summary>
        public static void BestHighScore(int _scoresAmount, int _pageNumber, string _gameMode, string _domain, CloudBuilder_GameDelegates.SuccessBestHighScore onSuccess, ErrorDelegate onError)
        {
            OfflineModeManager.Ping();

            // Uses the same three flags as CenteredScore, while Score passes true for the first
            // one.
            if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
            {
                return;
            }

            string methodName = "CGame.BestHighScore()";
            bool needSetup = true;
            bool needUserLogged = true;

			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
				CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    CloudBuilderUnity.CGame.BestHighScore (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);

                                // Replaces the first occurrence of the contest leaderboard name
                                // with LB so that leaderboard's object maps onto the LB field. For
                                // example, with a name of contest, {"contest":{"scores":[]}}
                                // becomes {"LB":{"scores":[]}}. If the name is absent, IndexOf
                                // gives -1, Substring throws and the catch sends the exception to
                                // onError.
                                _jsonResult = _jsonResult.Substring(0, _jsonResult.IndexOf(AccountManager.ContestLeaderboardName)) + "LB" + _jsonResult.Substring(_jsonResult.IndexOf(AccountManager.ContestLeaderboardName) + AccountManager.ContestLeaderboardName.Length);
                                CloudBuilder_GameObjects.BestHighScoreResult _bestHighScoreResult = JsonMapper.ToObject<CloudBuilder_GameObjects.BestHighScoreResult> (_jsonResult);

								// Maps gamer_id to the profile parsed from each custom-data entry;
								// entries with null properties are skipped, and a repeated
								// gamer_id keeps the last profile seen.
								Dictionary<string, CloudBuilder_Models.ProfileProperty> dic = new Dictionary<string, CloudBuilder_Models.ProfileProperty>();
                                // customData has to be present in the reply; a null list makes
                                // foreach throw, which ends in CatchExceptionError.
                                foreach (CloudBuilder_BatchObjects.CustomDataProfileJson _customDataProfileJson in _bestHighScoreResult.customData)
                                {
                                    if (_customDataProfileJson.properties != null)
                                    {
                                        dic[_customDataProfileJson.gamer_id] = JsonMapper.ToObject<CloudBuilder_Models.ProfileProperty>(_customDataProfileJson.properties.profile);
                                    }
								}

                                // Attaches the matching profile to each score by gamer_id; scores
                                // whose player has no profile entry keep whatever profileProperty
                                // deserialization gave them.
                                foreach (CloudBuilder_Objects.ScoreJson _scoreJson in _bestHighScoreResult.LB.scores)
                                {
                                    if (dic.ContainsKey(_scoreJson.gamer_id))
                                    {
                                        _scoreJson.profileProperty = dic[_scoreJson.gamer_id];
                                    }
                                }

                                // Cleared after the merge so callers read profiles only through
                                // the score entries.
                                _bestHighScoreResult.customData = null;

                                onSuccess(_bestHighScoreResult);
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
                            // MissingScore is passed through as the bare code so callers can
                            // compare against it; every other message goes into a localized
                            // template.
                            if (_errorMessage == "MissingScore")
                                onError("MissingScore");
                            else
							    onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcCheckErrorMissingScore), _errorMessage));
							return;
						});
						return;
					}, _scoresAmount, _pageNumber, _gameMode, _domain);
					return;
				}, onError);
				return;
			}, onError);
		}

        /// <summary>
        /// Same flow as BestHighScore without a page number, and its errors use their own
        /// localization key.
        /// </summary>
        public static void CenteredScore(int _scoresAmount, string _gameMode, string _domain, CloudBuilder_GameDelegates.SuccessCenteredScore onSuccess, ErrorDelegate onError)
        {
            OfflineModeManager.Ping();

            if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
            {
                return;
            }

            string methodName = "CGame.CenteredScore()";
			bool needSetup = true;
			bool needUserLogged = true;

			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
				CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    CloudBuilderUnity.CGame.CenteredScore (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);

                                // Same leaderboard-name-to-LB rewrite as in BestHighScore, with
                                // the same exception path when the name is missing.
                                _jsonResult = _jsonResult.Substring(0, _jsonResult.IndexOf(AccountManager.ContestLeaderboardName)) + "LB" + _jsonResult.Substring(_jsonResult.IndexOf(AccountManager.ContestLeaderboardName) + AccountManager.ContestLeaderboardName.Length);
								CloudBuilder_GameObjects.CenteredScoreResult _centeredScoreResult = JsonMapper.ToObject<CloudBuilder_GameObjects.CenteredScoreResult> (_jsonResult);

								Dictionary<string, CloudBuilder_Models.ProfileProperty> dic = new Dictionary<string, CloudBuilder_Models.ProfileProperty>();
								foreach (CloudBuilder_BatchObjects.CustomDataProfileJson _customDataProfileJson in _centeredScoreResult.customData)
								{
									if (_customDataProfileJson.properties != null)
									{
										dic[_customDataProfileJson.gamer_id] = JsonMapper.ToObject<CloudBuilder_Models.ProfileProperty>(_customDataProfileJson.properties.profile);
									}
								}
								
								foreach (CloudBuilder_Objects.ScoreJson _scoreJson in _centeredScoreResult.LB.scores)
								{
									if (dic.ContainsKey(_scoreJson.gamer_id))
									{
										_scoreJson.profileProperty = dic[_scoreJson.gamer_id];
									}
                                }
                                _centeredScoreResult.customData = null;
								onSuccess(_centeredScoreResult);
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
                            // As in BestHighScore, the MissingScore code reaches onError
                            // unchanged.
                            if (_errorMessage == "MissingScore")
                                onError("MissingScore");
                            else 
							    onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcGameCenteredScoreError), _errorMessage));
							return;
						});
						return;
					}, _scoresAmount, _gameMode, _domain);
					return;
				}, onError);
				return;
			}, onError);
		}

		/// <summary>
		/// Reads a stored value by domain and key. Only CheckSetup guards it: there is no offline
		/// check and no CheckUserLogged step.
		/// </summary>
		public static void KeyValueRead(string _domain, string _key, CloudBuilder_GameDelegates.SuccessKeyValueRead onSuccess, ErrorDelegate onError)
		{
			string methodName = "CGame.KeyValueRead()";
			bool needSetup = true;
			
			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
                // Domain and key are sent to the native call as one JSON object with domain and
                // key members.
                Dictionary<string, object> _jsonDic = new Dictionary<string, object>();
                _jsonDic["domain"] = _domain;
                _jsonDic["key"] = _key;

                CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
                CloudBuilderUnity.CGame.KeyValueRead (JsonMapper.ToJson (_jsonDic), delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                    CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
							    CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _key + " ::: " + _jsonResult);

                                // For keys containing the social dream count key, the number after
                                // "value": is wrapped in quotes so it deserializes as a string.
                                // Trace: for {"value":12,"x":1} the marker starts at 1, startValue
                                // is 1 + 8 = 9 (8 being the length of "value":), the next comma is
                                // at 11, so completeValueSize is 2 and the text becomes
                                // {"value":"12","x":1}. A value with no comma after it gives a
                                // negative size, and Substring throws into the catch.
                                if (_key.Contains(CloudBuilderManager.Instance.keyValuesKeys.socialDreamCount))
                                {
                                    int startValue = _jsonResult.IndexOf("\"value\":") + 8;
                                    int completeValueSize = _jsonResult.IndexOf(',', startValue) - startValue;
                                    _jsonResult = _jsonResult.Substring(0, startValue) + "\"" + _jsonResult.Substring(startValue, completeValueSize) + "\"" + _jsonResult.Substring(startValue + completeValueSize);
                                }

								CloudBuilder_GameObjects.KeyValueReadResult _gameKeyValueReadResult = JsonMapper.ToObject<CloudBuilder_GameObjects.KeyValueReadResult> (_jsonResult);
					            onSuccess(_gameKeyValueReadResult);
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
                            // KeyNotFound is logged with the domain and key and then passed to
                            // onError as the bare code; other messages go through the localized
                            // template.
                            if (_errorMessage == "KeyNotFound")
                            {
                                UnityEngine.Debug.LogError("KEY NOT FOUND >> " + _domain + " : " + _key);
                                onError("KeyNotFound");
                            }
                            else
							    onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcGameKeyValueReadError), _errorMessage));
							return;
						});
						return;
					});
					return;
				}, onError);
		}

        /// <summary>
        /// Posts a score. _scoreInfo is serialized to JSON before it reaches the native call, and
        /// the other arguments, including _sortMethod and _replaceIfNotHigherScore, are passed on
        /// unchanged.
        /// </summary>
        public static void Score(long _score, string _gameMode, string _sortMethod, Dictionary<string, object> _scoreInfo, bool _replaceIfNotHigherScore, string _domain, CloudBuilder_GameDelegates.SuccessScore onSuccess, ErrorDelegate onError)
        {
            OfflineModeManager.Ping();

            // Unlike the leaderboard reads, this passes true as the first flag to
            // CheckOfflineModeError.
            if (OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
            {
                return;
            }

            string methodName = "CGame.Score()";
			bool needSetup = true;
			bool needUserLogged = true;
			
			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
				CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    CloudBuilderUnity.CGame.Score (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
								// ScoreResult is parsed straight from the reply, without the LB
								// rewrite the leaderboard calls apply.
								onSuccess(JsonMapper.ToObject<CloudBuilder_GameObjects.ScoreResult> (_jsonResult));
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
							onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcGameScoreError), _errorMessage));
							return;
						});
						return;
					}, _score, _gameMode, _sortMethod, JsonMapper.ToJson (_scoreInfo), _replaceIfNotHigherScore, _domain);
					return;
				}, onError);
				return;
			}, onError);
        }

        #region Offline Mode

        /// <summary>
        /// Looks up an offline value whose key is the given key with the current language appended,
        /// so each language keeps its own entry; for key news and language fr the lookup key is
        /// newsfr.
        /// </summary>
        private static OfflineModeManager.Result OfflineKeyValueRead(string _domain, string _key)
        {
            string _finalKey = _key + Singleton<LocalizationManager>.Instance.Language;
            return OfflineModeManager.GetStringFromFile(_domain, _finalKey);
        }

        /// <summary>
        /// Writes under the same language-suffixed key that OfflineKeyValueRead reads, so a value
        /// written under one language is not found once the language changes.
        /// </summary>
        private static OfflineModeManager.Result OfflineKeyValueWrite(string _domain, string _key, string _value)
        {
            string _finalKey = _key + Singleton<LocalizationManager>.Instance.Language;
            return OfflineModeManager.SetStringToFile(_domain, _finalKey, _value);
        }

        #endregion
    }
}
