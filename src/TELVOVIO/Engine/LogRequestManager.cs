/*
 * Builds analytics and error logs as JSON and posts them to a logging URL that AccountManager
 * resolves. The typed helpers start from CreateLog's template of empty fields, set a message and
 * one specific field, and pass the result to SendLog(JsonData). SendLog skips offline or anonymous
 * sessions and stamps the game, id and date before calling Send. Send wraps the data under "lab"
 * in a form and posts it with WWW once the URL callback fires. ErrorHandler calls Send directly,
 * so its reports skip the offline check and the stamping.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

namespace TELVOVIO.Engine
{
    [Manager]
    public class LogRequestManager : Singleton<LogRequestManager>
    {
        public bool debug = false;

        /// <summary>
        /// Returns a new object with each common field preset to empty, so every helper's log
        /// carries the same key set. SendLog later fills in id, currentgame and date.
        /// </summary>
        public JsonData CreateLog()
        {
            JsonData _data = new JsonData();
            _data["id"] = string.Empty ;
            _data["currentgame"] = string.Empty;
            _data["message"] = string.Empty;
            _data["pageopen"] = string.Empty;
            _data["score"] = string.Empty;
            _data["jadscore"] = string.Empty;
            _data["boosters"] = string.Empty;
            _data["gameduration"] = string.Empty;
            _data["tutoduration"] = string.Empty;
            _data["date"] = string.Empty;
            _data["soundsettings"] = string.Empty;
            _data["cheating"] = string.Empty;
            return _data;
        }

        /// <summary>
        /// Writes the stamped fields into the caller's object itself, because the assignment below
        /// only copies the reference.
        /// </summary>
        public void SendLog(JsonData a_data)
        {
            if (OfflineModeManager.IsOffline() || OfflineModeManager.IsAnonymous())
            {
                return;
            }

            JsonData _data = a_data;
            _data["currentgame"] = Singleton<AccountManager>.Instance.gameVersionParameters.productName;
            string _id = (string)Singleton<AccountManager>.Instance.userAccount.gamerID;
            // A null or empty gamer ID is logged with the id "log".
            _data["id"] = string.IsNullOrEmpty(_id)? "log" : _id;
            _data["date"] = DateTime.UtcNow.ToString();

            Send(_data);
        }

        /// <summary>
        /// No request is made when the URL lookup reports an error or returns an empty URL. An
        /// ArgumentException thrown while building the request is caught, and nothing is sent.
        /// </summary>
        public void Send(JsonData dataLog)
        {
            JsonData _globaldata;

            try
            {
                _globaldata = new JsonData();
                // The whole log is nested under the key "lab" and then serialized into the
                // userData form field.
                _globaldata["lab"] = dataLog;

                WWWForm _form = new WWWForm();
                _form.headers["Content-Type"] = "application/json; charset=utf-8";
                _form.AddField("userData", _globaldata.ToJson());
                _form.AddField("email", "lab@logs.example");
                _form.AddField("password", "YOUR_LOG_PASSWORD");

                // The URL arrives through a callback, so the post happens whenever GetURL invokes
                // it. The form built above is captured by that callback.
                Singleton<AccountManager>.Instance.GetURL(AccountManager.eRalverexUrls.RalverexLogs, delegate (string url)
                {
                    if (!url.IsNullOrEmpty())
                    {
                        WWW _wwwTemp = new WWW(url, _form);
                        StartCoroutine(WaitForRequest(_wwwTemp));
                    }

                }, delegate(string _errorMessage)
                {
                });
            }
            catch(ArgumentException)
            {

            }
        }

        /// <summary>
        /// Only yields until the request finishes; the response is not read.
        /// </summary>
        IEnumerator WaitForRequest(WWW www)
        {
            // Wait for request to end
            yield return www;
        }

        /// <summary>
        /// Each helper below builds a new template, sets a fixed message plus one matching field,
        /// and sends it through SendLog(JsonData).
        /// </summary>
        public void SendLog( string a_message )
        {
            JsonData _data = CreateLog();
            _data["message"] = a_message;
            SendLog( _data );
        }

        public void SendLogPanelOpen( string page )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Panel Open";
            _data[ "pageopen" ] = page;
            SendLog( _data );
        }

        public void SendLogScore( string score , string jadscore )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "New Score";
            _data[ "score" ] = score;
            _data[ "jadscore" ] = jadscore;
            SendLog( _data );
        }

        public void SendLogGameDuration( string timeCount )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Game Duration";
            _data[ "gameduration" ] = timeCount;
            SendLog( _data );
        }

        public void SendLogBoosters( string boosters )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Boosters Used";
            _data[ "boosters" ] = boosters;
            SendLog( _data );
        }

        public void SendLogTutoDuration( string timeCount )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Tutorial Duration";
            _data[ "tutoduration" ] = timeCount;
            SendLog( _data );
        }

        public void SendLogSound( string soundValue )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Sound Settings Change";
            _data[ "soundsettings" ] = soundValue;
            SendLog( _data );
        }

        public void SendLogCheat( string cheatType )
        {
            JsonData _data = CreateLog( );
            _data[ "message" ] = "Cheating Detection";
            _data[ "cheating" ] = cheatType;
            SendLog( _data );
        }

        /// <summary>
        /// Adds "error" and "callstack" keys that the template does not have. The stack trace is
        /// taken inside this method, so it includes this frame.
        /// </summary>
        public void SendErrorWithCallstack( string errorMEssage )
        {
            JsonData _data = CreateLog();
            _data["message"] = "Exception Error";
            _data["error"] = errorMEssage;
            _data["callstack"] = StackTraceUtility.ExtractStackTrace();
            SendLog(_data);
        }
    }
}
