/*
 * Chartboost enums for click error kinds, level types numbered 1 to 5, and status bar behaviors
 * numbered 0 to 2.
 */
using UnityEngine;

namespace ChartboostSDK {
    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }

    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED  = 1,
        CURRENT_AREA           = 2,
        CHARACTER_LEVEL        = 3,
        OTHER_SEQUENTIAL       = 4,
        OTHER_NONSEQUENTIAL    = 5,
    }

    public enum CBStatusBarBehavior{
        Ignore          = 0,
        RespectButtons  = 1,
        Respect         = 2,
    }

}
