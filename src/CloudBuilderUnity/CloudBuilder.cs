/*
 * Callback signatures for CloudBuilder results. Each receives an error code and a JSON string.
 * Variants add an opaque string, a native buffer given as a pointer plus a size, or a match.
 */
using System;
using AOT;
using LitJson;
using UnityEngine;
using CloudBuilderUnity;

namespace CloudBuilderUnity
{
    // *** delegate ***
    public delegate void CloudBuilderDelegate(eErrorCode aErrorCode, string aJSONResult);
    // delegate with opaque user data
    public delegate void CloudBuilderDelegateWithString(eErrorCode aErrorCode, string aJSONResult, string aParam);
    // same with a pointer and a size
    public delegate void CloudBuilderDelegateBinary(eErrorCode aErrorCode, string aJSONResult, IntPtr aPointer, UInt32 aSize);
    public delegate void CloudBuilderDelegateBinaryWithString(eErrorCode aErrorCode, string aJSONResult, IntPtr aPointer, UInt32 aSize, string aParam);

    public delegate void MatchResultDelegate(eErrorCode aErrorCode, string aJSONResult, CMatch aMatch);
    /// <summary>
    /// Receives the match as a raw IntPtr rather than as a CMatch.
    /// </summary>
    public delegate void MatchResultInternalDelegate(eErrorCode aErrorCode, string aJSONResult, IntPtr aMatch);
}
