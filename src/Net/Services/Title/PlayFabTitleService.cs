/*
 * Reads one title-data key holding a version string from PlayFab and raises TitleVersionReceived
 * with it, or raises TitleVersionError with a message on failure.
 */
using System;
using PlayFab;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Net.Services.Title
{
	public class PlayFabTitleService
	{
		// Constants //
		private const string GAME_VERSION_TITLE_DATA_KEY = "TITLE_DATA_VERSION";

		// Instance Methods //
		public PlayFabTitleService()
		{
			// No-Op
		}

		// Events //
		public event Action<string> TitleVersionReceived;
		public event Action<string> TitleVersionError;

		// Public Methods //
		public void GetTitleVersion()
		{
			GetTitleDataRequest request = new GetTitleDataRequest();
			request.Keys = new List<string>
			{
				GAME_VERSION_TITLE_DATA_KEY
			};

			PlayFabClientAPI.GetTitleData(request, this.onTitleDataRetreived, this.onTitleDataFailed);
		}

		private void onTitleDataRetreived(GetTitleDataResult getTitleDataResult)
		{
			// A missing key is routed through onTitleDataFailed with a constructed error, so
			// listeners see request failures and absent keys through the same TitleVersionError
			// event.
			if (!getTitleDataResult.Data.ContainsKey(GAME_VERSION_TITLE_DATA_KEY))
			{
				this.onTitleDataFailed(new PlayFabError { ErrorMessage = "Title data has no " + GAME_VERSION_TITLE_DATA_KEY });
			}
			else if (this.TitleVersionReceived != null)
			{
				this.TitleVersionReceived(getTitleDataResult.Data[GAME_VERSION_TITLE_DATA_KEY]);
			}
		}

		private void onTitleDataFailed(PlayFabError playFabError)
		{
			if (this.TitleVersionError != null)
			{
				this.TitleVersionError(playFabError.ErrorMessage);
			}
		}
	}
}
