/*
 * Lists initialization outcomes: success as zero, then version update and internal error.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi.Nearby
{
    public enum InitializationStatus
    {
        Success = 0,
        VersionUpdateRequired = 1,
        InternalError = 2
    }
}
