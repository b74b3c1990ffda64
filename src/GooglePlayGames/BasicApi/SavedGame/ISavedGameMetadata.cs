/*
 * Describes a saved game by its open flag, filename, description, cover image URL, total play time
 * and last modification time, and lists request statuses where success is one and every failure is
 * negative.
 */
using UnityEngine;
using System;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }

        string Filename { get; }

        string Description { get; }

        string CoverImageURL { get; }

        TimeSpan TotalTimePlayed { get; }

        DateTime LastModifiedTimestamp { get; }
    }

    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
