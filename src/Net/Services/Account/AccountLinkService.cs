/*
 * Wraps PlayFab client calls for custom-ID login and for linking or unlinking devices and store
 * accounts, turning each callback into a parameterless event. Callers subscribe to the events and
 * then call a method. Results and error details are dropped, except that link failures are logged.
 * All three link methods share the LinkSucceeded and LinkFailed events, so a subscriber cannot
 * tell from the event alone which link finished.
 */
using System;
using Net.Connection;
using PlayFab;
using PlayFab.Internal;
using PlayFab.ClientModels;
using UnityEngine;

namespace Net.Services.Account
{
    public class AccountLinkService
    {
        private PlayFabConnection connection;

        public event Action LoginWithCustomIDSucceeded;
        public event Action LoginWithCustomIDFailed;
        public event Action UnlinkSucceeded;
        public event Action UnlinkFailed;
        public event Action LinkSucceeded;
        public event Action LinkFailed;

        public AccountLinkService(PlayFabConnection playFabConnection)
        {
            connection = playFabConnection;
        }

        public void LoginWithCustomID(string customID)
        {
            // CreateAccount is false, so this only signs in to an existing account with that
            // custom ID and reports failure otherwise.
            var request = new LoginWithCustomIDRequest { CustomId = customID, CreateAccount = false, TitleId = connection.TitleID };
            PlayFabClientAPI.LoginWithCustomID(request, onLoginWithCustomIDSucceeded, onLoginWithCustomIDFailed, null);
        }

        private void onLoginWithCustomIDSucceeded(LoginResult result)
        {
            if (LoginWithCustomIDSucceeded != null) LoginWithCustomIDSucceeded();
        }

        private void onLoginWithCustomIDFailed(PlayFabError error)
        {
            if (LoginWithCustomIDFailed != null) LoginWithCustomIDFailed();
        }

        public void UnlinkFromKongregate()
        {
            UnlinkKongregateAccountRequest request = new UnlinkKongregateAccountRequest();
            // Reports through UnlinkSucceeded and UnlinkFailed, the only unlink call in this
            // class.
            PlayFabClientAPI.UnlinkKongregate(request, onUnlinkKongSucceeded, onUnlinkFailed);
        }

        private void onUnlinkKongSucceeded(UnlinkKongregateAccountResult result)
        {
            if (UnlinkSucceeded != null) UnlinkSucceeded();
        }

        private void onUnlinkFailed(PlayFabError error)
        {
            if (UnlinkFailed != null) UnlinkFailed();
        }

        public void LinkAndroidDeviceID(string androidDeviceID, bool force)
        {
            LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest();
            Debug.Log("----LINK ANDROID DEVICE ID");
            request.AndroidDeviceId = androidDeviceID;
            // force is passed as ForceLink, which lets PlayFab move the device ID from another
            // account to this one; the iOS and Steam links below do the same.
            request.ForceLink = force;
            PlayFabClientAPI.LinkAndroidDeviceID(request, onAndroidLinkSucceeded, onLinkFailed);
        }

        private void onAndroidLinkSucceeded(LinkAndroidDeviceIDResult result)
        {
            if (LinkSucceeded != null) LinkSucceeded();
        }

        public void LinkIosDeviceID(string iosDeviceID, bool force)
        {
            var request = new LinkIOSDeviceIDRequest { DeviceId = iosDeviceID, ForceLink = force };
            PlayFabClientAPI.LinkIOSDeviceID(request, onIosLinkSucceeded, onLinkFailed);
        }

        private void onIosLinkSucceeded(LinkIOSDeviceIDResult result)
        {
            if (LinkSucceeded != null) LinkSucceeded();
        }

        public void LinkSteamAccount(string steamticket, bool force)
        {
            var request = new LinkSteamAccountRequest { SteamTicket = steamticket, ForceLink = force };
            PlayFabClientAPI.LinkSteamAccount(request, onSteamLinkSucceeded, onLinkFailed);
        }

        private void onSteamLinkSucceeded(LinkSteamAccountResult result)
        {
            if (LinkSucceeded != null) LinkSucceeded();
        }

        private void onLinkFailed(PlayFabError error)
        {
            // Logs the message, error code and HTTP status before raising an event that carries
            // none of them.
            Debug.Log("--- LINK FAILED: " + error.ErrorMessage + "\n\n" + error.Error.ToString() + " :: " + error.HttpCode);

            if (LinkFailed != null) LinkFailed();
        }
    }
}
