using System;
using PlayFab;
using PlayFab.ClientModels;

namespace Net.Services.Title
{
	public class PlayFabTimeService
	{
		public PlayFabTimeService()
		{
		}

		// Events //
		public event Action<DateTime> TimestampReceived;
		public event Action<string> TimestampError;

		// Public Methods //
		public void GetTimestamp()
		{
			GetTimeRequest request = new GetTimeRequest();
			PlayFabClientAPI.GetTime(request, this.onTitleDataReceived, this.onTitleDataFailed);
		}

		private void onTitleDataReceived(GetTimeResult getTimeResult)
		{
			if (this.TimestampReceived != null)
			{
				this.TimestampReceived(getTimeResult.Time);
			}
		}

		private void onTitleDataFailed(PlayFabError playFabError)
		{
			if (this.TimestampError != null)
			{
				this.TimestampError(playFabError.ErrorMessage);
			}
		}
	}
}
