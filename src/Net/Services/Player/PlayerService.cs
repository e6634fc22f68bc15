/*
 * Stores and reads one player-data entry, the starter bundle expiry timestamp, in PlayFab user
 * data under a fixed key, and reports each outcome through events. The value is written as an
 * int's decimal string and parsed back with Int32.Parse. The set and get calls are independent and
 * asynchronous.
 */
using System;
using System.Collections.Generic;
using Inventory;
using PlayFab;
using PlayFab.ClientModels;

namespace Net.Services.Player
{
	public class PlayerService
	{
		private const string STARTER_BUNDLE_EXPIRY_KEY = "StarterBundleExpiryUTC";

		// Events //
		public event Action StarterBundleExpiryUpdated;
		public event Action StartBundleExpUpdateFailed;
		public event Action<int> StarterBundleExpiryReceived;
		public event Action StarterBundleExpGetFailed;

		// Instance Fields //
		private Net.Connection.PlayFabConnection connection = null;

		// Init //
		public PlayerService(Net.Connection.PlayFabConnection connection)
		{
			this.connection = connection;
		}

		// Public Methods //
		public void SetStarterBundleExpiryTime(int expiryTimeStampUTC)
		{
			UpdateUserDataRequest request = new UpdateUserDataRequest();
			// Only the expiry key is sent, encoded as the int's decimal text.
			request.Data = new Dictionary<string, string>
			{
				{ PlayerService.STARTER_BUNDLE_EXPIRY_KEY, expiryTimeStampUTC.ToString() }
			};

			PlayFabClientAPI.UpdateUserData(request, this.onUpdateStartBundExpTimeSuccess, this.onUpdateStartBundExpTimeFail);
		}

		private void onUpdateStartBundExpTimeFail(PlayFabError error)
		{
			// Failure events carry no detail; the PlayFabError is discarded.
			if (this.StartBundleExpUpdateFailed != null)
			{
				this.StartBundleExpUpdateFailed();
			}
		}

		private void onUpdateStartBundExpTimeSuccess(UpdateUserDataResult result)
		{
			if (this.StarterBundleExpiryUpdated != null)
			{
				this.StarterBundleExpiryUpdated();
			}
		}

		public void GetStarterBundleExpiryTime()
		{
			GetUserDataRequest request = new GetUserDataRequest();
			request.Keys = new List<string>
			{
				PlayerService.STARTER_BUNDLE_EXPIRY_KEY
			};

			PlayFabClientAPI.GetUserData(request, this.onStarterBundleExpReceived, this.onStartBundleExpFailed);
		}

		private void onStartBundleExpFailed(PlayFabError error)
		{
			if (this.StarterBundleExpGetFailed != null)
			{
				this.StarterBundleExpGetFailed();
			}
		}

		private void onStarterBundleExpReceived(GetUserDataResult result)
		{
			if (this.StarterBundleExpiryReceived != null)
			{
				// A missing key yields -1, so listeners get -1 when no expiry was ever stored; a
				// stored value that is not an int string makes Int32.Parse throw.
				string timestampString = result.Data.ContainsKey(STARTER_BUNDLE_EXPIRY_KEY) ? result.Data[STARTER_BUNDLE_EXPIRY_KEY].Value : "-1";
				this.StarterBundleExpiryReceived(Int32.Parse(timestampString));
			}
		}
	}
}
