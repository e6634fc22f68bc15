/*
 * Requests the server time from PlayFab and raises TimestampReceived with the returned DateTime,
 * unchanged, or raises TimestampError with PlayFab's error message.
 */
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
			PlayFabClientAPI.GetTime(request, this.onTimeReceived, this.onTimeFailed);
		}

		private void onTimeReceived(GetTimeResult getTimeResult)
		{
			if (this.TimestampReceived != null)
			{
				this.TimestampReceived(getTimeResult.Time);
			}
		}

		private void onTimeFailed(PlayFabError playFabError)
		{
			if (this.TimestampError != null)
			{
				this.TimestampError(playFabError.ErrorMessage);
			}
		}
	}
}
