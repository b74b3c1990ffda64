/*
 * Enumerates the reasons a click can fail, numbered zero through three.
 */
using UnityEngine;
using MiniJSON;

namespace ChartboostSDK
{
    public enum CBClickError
    {
        UriInvalid = 0,
        UriUnrecognized = 1,
        AgeGateFailure = 2,
        Internal = 3
    };
}
