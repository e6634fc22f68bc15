/*
 * Persists SaveGameData in PlayFab user data as a Base64 string under a single key and restores
 * it. Save and load are independent asynchronous calls that report success through OnGameSaved and
 * OnSavedGameLoaded. When no saved entry exists, loading yields SaveGameData.GetDefaultSave()
 * instead of null.
 */
using System;
using PlayFab;
using System.Collections.Generic;
using PlayFab.Json;
using PlayFab.ClientModels;
using SaveGame;

namespace Net.Services.SaveGame
{
	public class SaveGameService
	{
		private const string SAVE_GAME_DATA_KEY = "SaveGameData";

		// Event //
		public event Action OnGameSaved;
		public event Action<SaveGameData> OnSavedGameLoaded;

		// Instance Fields //
		private Net.Connection.PlayFabConnection connection = null;

		// Init //
		public SaveGameService(Net.Connection.PlayFabConnection connection)
		{
			this.connection = connection;
		}

		// Public Methods //
		public void SaveGame(SaveGameData saveGameData)
		{
			// Convert the SaveGameData to a string of Base64.
			string saveGameDataAsEncodedString = Convert.ToBase64String(saveGameData.Bytes);

			// Save out thru the PlayFab Client API.
			UpdateUserDataRequest request = new UpdateUserDataRequest();
			// The whole save is written as one string value under SAVE_GAME_DATA_KEY, so each save
			// overwrites the previous one.
			request.Data = new Dictionary<string, string> { { SAVE_GAME_DATA_KEY, saveGameDataAsEncodedString } };

			// The trailing null is PlayFab's optional custom-data argument, which is passed back
			// to the callbacks.
			PlayFabClientAPI.UpdateUserData(
				request,
				onUserDataUpdated,
				onUserDataUpdateFailed,
				null
			);
		}

		private void onUserDataUpdated(UpdateUserDataResult updateUserDataResult)
		{
			if (this.OnGameSaved != null)
			{
				this.OnGameSaved();
			}
		}

		private void onUserDataUpdateFailed(PlayFabError playfabError)
		{
			throw new NotImplementedException("SaveGameService.onUserDataUpdateFailed not implemented.");
		}

		public void LoadSavedGame()
		{
			GetUserDataRequest request = new GetUserDataRequest();
			request.Keys = new List<string> { SAVE_GAME_DATA_KEY };

			PlayFabClientAPI.GetUserData(
				request, 
				onUserDataRetreived, 
				onUserDataFailed);
		}

		private void onUserDataRetreived(GetUserDataResult result)
		{
			// Decoding happens only when someone listens for OnSavedGameLoaded.
			if (this.OnSavedGameLoaded != null)
			{
				SaveGameData saveGameData = null;
				if (result.Data.ContainsKey(SAVE_GAME_DATA_KEY))
				{
					string actualData = result.Data[SAVE_GAME_DATA_KEY].Value;
					// Malformed Base64 in the stored value makes FromBase64String throw a
					// FormatException.
					byte[] actualBytes = Convert.FromBase64String(actualData);
					saveGameData = SaveGameData.FromBytes(actualBytes);
				}
				else
				{
					UnityEngine.Debug.LogWarning("Save Game Data does not exist.  Using Default.");
					// A player with no stored save receives the default save, so listeners never
					// get null here.
					saveGameData = SaveGameData.GetDefaultSave();
				}

				this.OnSavedGameLoaded(saveGameData);
			}
		}

		private void onUserDataFailed(PlayFabError error)
		{
			throw new NotImplementedException();
		}
	}
}
