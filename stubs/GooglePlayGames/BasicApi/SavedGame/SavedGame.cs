// Stand-in for the Play Games saved-game API. A saved game is a file named after it in the
// savedgames folder under Application.persistentDataPath; opening one that does not exist yet gives
// an empty game. Every call answers at once, and only while the player is signed in.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        BadInputError,
        InternalError
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    // The played time and description go with a commit; the stand-in keeps only the data.
    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { return this; }

            public Builder WithUpdatedDescription(string description) { return this; }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void Delete(ISavedGameMetadata metadata);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public SavedGameMetadata(string filename) { Filename = filename; }

        public string Filename { get; private set; }

        public string FilePath { get { return Path.Combine(PlayGamesPlatform.Folder, Filename); } }
    }

    internal class SavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesPlatform mPlatform;

        public SavedGameClient(PlayGamesPlatform platform) { mPlatform = platform; }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and conflict strategy are ignored here, unlike the Play Games
            // plugin, which uses them to pick cached or network data and to settle conflicting
            // copies. The name records.json is refused so that the stub's own records file cannot
            // be opened as a game.
            if (!mPlatform.IsAuthenticated())
                callback(SavedGameRequestStatus.AuthenticationError, null);
            else if (string.IsNullOrEmpty(filename) || filename != Path.GetFileName(filename) || filename == "records.json")
                callback(SavedGameRequestStatus.BadInputError, null);
            else
                callback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(metadata);
            if (status == SavedGameRequestStatus.Success)
            {
                try
                {
                    File.WriteAllBytes(((SavedGameMetadata)metadata).FilePath, updatedBinaryData ?? new byte[0]);
                }
                catch (IOException e)
                {
                    Debug.LogWarning("Saved game not written: " + e.Message);
                    status = SavedGameRequestStatus.InternalError;
                }
            }
            callback(status, status == SavedGameRequestStatus.Success ? metadata : null);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameRequestStatus status = Check(metadata);
            byte[] data = null;
            if (status == SavedGameRequestStatus.Success)
            {
                string path = ((SavedGameMetadata)metadata).FilePath;
                try
                {
                    data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
                }
                catch (IOException e)
                {
                    Debug.LogWarning("Saved game not read: " + e.Message);
                    status = SavedGameRequestStatus.InternalError;
                }
            }
            completedCallback(status, data);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            if (Check(metadata) == SavedGameRequestStatus.Success)
            {
                File.Delete(((SavedGameMetadata)metadata).FilePath);
            }
        }

        private SavedGameRequestStatus Check(ISavedGameMetadata metadata)
        {
            if (!mPlatform.IsAuthenticated()) return SavedGameRequestStatus.AuthenticationError;
            if (!(metadata is SavedGameMetadata)) return SavedGameRequestStatus.BadInputError;
            return SavedGameRequestStatus.Success;
        }
    }
}
