/*
 * Declares a conflict callback that receives a resolver plus the original and unmerged saves with
 * their bytes, the strategies for automatic resolution, and the resolver through which one
 * metadata is chosen.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public delegate void ConflictCallback(IConflictResolver resolver,
        ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged,
        byte[] unmergedData);

    public enum ConflictResolutionStrategy {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
