/*
 * Works out how many seconds are left on the starter bundle and stores that in
 * PlayerModel.StarterBundleTimeRemaining before calling the handler. Normally it asks
 * PlayerService for the stored expiry. A failed fetch or a reply of -1 writes a new expiry of now
 * plus two days, while forceExpiry writes 0 without fetching. Each pair of handlers is removed as
 * soon as either one fires, so only one path continues.
 */
using System;
using DIFramework;
using Net.Services.Player;
using Player;

namespace Player.Commands {
	/**
	 *	StarterBundleData needs to check and then set a stored timestamp
	 **/
	public class UpdateStarterBundleExpiryCMD {
		/// <summary>
		/// 2 * 3600 * 24 = 172800 seconds.
		/// </summary>
		const int STARTER_BUNDLE_TIME_SEC = 2 * (60 * 60) * 24; // 2 days of time.

		private Action onCompleteHandler;
		private bool forceExpiry;
		private PlayerModel playerModel;
		private PlayerService playerService;
		private int newExpiryTimeStamp;

		public UpdateStarterBundleExpiryCMD (Action onCompleteHandler, bool forceExpiry = false) {
			this.onCompleteHandler = onCompleteHandler;
			this.forceExpiry = forceExpiry;

			// PlayerModel must already be registered when this command is constructed.
			this.playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
			this.playerService = AppContext.Container.GetRegisteredInstance<PlayerService>();
		}

		public void Execute () {
			if (this.forceExpiry) {
				this.setNewExpiry();
			}
			else {
				this.playerService.StarterBundleExpiryReceived += this.onStarterBundleExpReceived;
				this.playerService.StarterBundleExpGetFailed += this.onStarterBundleExpGetFailed;
				this.playerService.GetStarterBundleExpiryTime();
			}
		}

		void onStarterBundleExpGetFailed () {
			this.playerService.StarterBundleExpiryReceived -= this.onStarterBundleExpReceived;
			this.playerService.StarterBundleExpGetFailed -= this.onStarterBundleExpGetFailed;

			this.setNewExpiry();
		}

		void onStarterBundleExpReceived (Int32 expiryTimeStamp) {
			this.playerService.StarterBundleExpiryReceived -= this.onStarterBundleExpReceived;
			this.playerService.StarterBundleExpGetFailed -= this.onStarterBundleExpGetFailed;

			// A reply of -1 is treated as having no stored expiry, so a new two-day window starts.
			if (expiryTimeStamp == -1) {
				this.setNewExpiry();
			}
			else {
				this.completed(expiryTimeStamp);
			}
		}

		void setNewExpiry () {
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Unix seconds; for example, now = 1,000,000 gives 1,172,800. A forced expiry stores
			// 0, which makes the remaining time 0.
			this.newExpiryTimeStamp = this.forceExpiry ? 0 : ((Int32)(DateTime.UtcNow - epoch).TotalSeconds) + STARTER_BUNDLE_TIME_SEC;

			// Success and failure share one handler, so completion uses the locally computed value
			// even if saving it fails.
			this.playerService.StarterBundleExpiryUpdated += this.onExpiryUpdateFailedOrUpdated;
			this.playerService.StartBundleExpUpdateFailed += this.onExpiryUpdateFailedOrUpdated;
			this.playerService.SetStarterBundleExpiryTime(this.newExpiryTimeStamp);
		}

		void onExpiryUpdateFailedOrUpdated () {
			this.playerService.StarterBundleExpiryUpdated -= this.onExpiryUpdateFailedOrUpdated;
			this.playerService.StartBundleExpUpdateFailed -= this.onExpiryUpdateFailedOrUpdated;

			this.completed(this.newExpiryTimeStamp);
		}

		void completed (Int32 expiryTimeStamp) {
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			Int32 currentTimeStamp = ((Int32)(DateTime.UtcNow - epoch).TotalSeconds);
			// Clamped at 0. For example, expiry 1,172,800 and now 1,100,000 give 72,800, while an
			// expiry of 0 gives 0.
			this.playerModel.StarterBundleTimeRemaining = (currentTimeStamp > expiryTimeStamp) ? 0 : expiryTimeStamp - currentTimeStamp;

			this.onCompleteHandler();
		}
	}
}
