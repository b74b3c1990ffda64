using UnityEngine;
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        /// <summary>
        /// The data source that reads a value from the network if it is
        /// available or otherwise reads the data from the cache.
        /// </summary>
        ReadCacheOrNetwork,
        /// <summary>
        /// The data source that reads from the network.
        /// </summary>
        ReadNetworkOnly
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only the Open methods take a filename. The other operations take metadata or a data source
    /// instead.
    /// </summary>
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Unlike the automatic variant, conflicts go to conflictCallback rather than a fixed
        /// strategy.
        /// </summary>
        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// maxDisplayedSavedGames is unsigned, so negative counts cannot be passed.
        /// </summary>
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        void Delete(ISavedGameMetadata metadata);
    }
}
