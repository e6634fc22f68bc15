/*
 * PlayFab backend that writes each event as a player event with the event's data and three fixed
 * fields added.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

namespace GuildQuestAnalytics
{
    public class GuildQuestPlayfabAnalytics : BaseAnalytics
    {
        public override void Setup()
        {
            
        }
        /// <summary>
        /// The event's data is copied before the fixed keys are added; an event that already uses
        /// one of those keys makes Dictionary.Add throw.
        /// </summary>
        public override void SendAnalytics(AnalyticEvent analytics, string playfabID, string version)
        {
            WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest();
            request.EventName = analytics.label;
            request.Body = new Dictionary<string, object>();
            foreach(string s in analytics.additionalInformation.Keys)
            {
                request.Body.Add(s, analytics.additionalInformation[s]);
            }
            request.Body.Add("PlayerUniquePlayfabID", playfabID);
            request.Body.Add("Version", version);
            request.Body.Add("GameOriginSource", "WebGL");
            // No success callback is given; failures only log a warning.
            PlayFabClientAPI.WritePlayerEvent(request, null, PlayfabAnalyticsError);
        }
        void PlayfabAnalyticsError(PlayFabError error)
        {
            Debug.LogWarning("We had a Playfab Analytics Error:" + error.ErrorMessage);
            return;
        }
    }
}
