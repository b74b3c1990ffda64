/*
 * Declares the handler signature for a turn-based match with an auto-launch flag.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
