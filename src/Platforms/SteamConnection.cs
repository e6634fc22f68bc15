/*
 * The Steam client session of PlatformSteam: pumps Steam callbacks every frame through a
 * persistent GameObject and turns auth session tickets into hex strings that PlayFab accepts.
 */
using System;
using Steamworks;
using UnityEngine;

namespace Platforms {
    public class SteamConnection {
        GameObject callbackRunner;

        public SteamConnection() {
            callbackRunner = new GameObject("SteamCallbackRunner");
            callbackRunner.AddComponent<SteamCallbackRunner>();
            UnityEngine.Object.DontDestroyOnLoad(callbackRunner);
        }

        /// <summary>
        /// Asks Steam for a new auth session ticket. onTicket gets it as hex once Steam reports it
        /// valid; onError gets Steam's result otherwise.
        /// </summary>
        public void GetAuthSessionTicket(Action<string> onTicket, Action<EResult> onError) {
            byte[] ticket = new byte[1024];
            uint ticketSize;
            HAuthTicket handle = SteamUser.GetAuthSessionTicket(ticket, ticket.Length, out ticketSize);
            if (handle.m_HAuthTicket == HAuthTicket.Invalid.m_HAuthTicket) {
                onError(EResult.k_EResultFail);
                return;
            }

            Callback<GetAuthSessionTicketResponse_t> callback = null;
            callback = Callback<GetAuthSessionTicketResponse_t>.Create(response => {
                if (response.m_hAuthTicket.m_HAuthTicket != handle.m_HAuthTicket) return;
                callback.Unregister();
                if (response.m_eResult == EResult.k_EResultOK) {
                    onTicket(BitConverter.ToString(ticket, 0, (int)ticketSize).Replace("-", string.Empty));
                } else {
                    onError(response.m_eResult);
                }
            });
        }

        public void Dispose() {
            UnityEngine.Object.Destroy(callbackRunner);
            SteamAPI.Shutdown();
        }
    }

    public class SteamCallbackRunner : MonoBehaviour {
        void Update() {
            SteamAPI.RunCallbacks();
        }
    }
}
