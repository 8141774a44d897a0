/*
 * Callback delegate types for success and error results, each carrying one typed value, several
 * optional strings, or nothing.
 */
using UnityEngine;

namespace TELVOVIO
{
    public delegate void SuccessDelegate();
    public delegate void SuccessBoolDelegate(bool _boolValue);
    public delegate void SuccessIntDelegate(int _intValue);
    public delegate void SuccessLongDelegate(long _longValue);
    /// <summary>
    /// The optional parameter lets callers invoke it with no argument, which passes null.
    /// </summary>
    public delegate void SuccessStringDelegate(string _stringValue = null);
    public delegate void SuccessDateTimeDelegate(System.DateTime _dateTime);
    public delegate void SuccessFloatDelegate(float _floatValue);
    public delegate void SuccessObjectDelegate(object _value);
    public delegate void ErrorDelegate(string _errorMessage = null);
    public delegate void ErrorBoolDelegate(bool _boolValue);
    /// <summary>
    /// All five login fields default to null, so a caller may pass only the leading ones.
    /// </summary>
    public delegate void SuccessLoginDelegate(string _gamerId = null, string _gamerSecret = null, string _email = null, string _firstName = null, string _lastName = null);
    public delegate void SuccessEndGameMultiplierDelegate(TELVOVIO.ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson _crystalsWonBase);
}
