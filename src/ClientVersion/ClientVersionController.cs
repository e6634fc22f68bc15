/*
 * Polls the title version from the PlayFab title service and compares it with the running client's
 * version. Startup makes the first request. A match schedules another check five minutes later,
 * while a mismatch shows a reload warning and stops polling. An error is logged and retried after
 * the same delay. Results, but not errors, are reported through TitleVersionChecked.
 */
using System;
using System.Collections;
using CoRoutine;
using DIFramework;
using Net.Services.Title;
using UI.Commands;
using UnityEngine;

namespace ClientVersion
{
    public class ClientVersionController
    {
        private CoRoutineRunner coRoutineRunner;
        private PlayFabTitleService playFabTitleService;

        public string currentTitleVersion;

        /// <summary>
        /// Starts true, so code that reads it before the first check treats the client as current.
        /// </summary>
        public bool IsUpToDate = true;

        const string RELOAD_GAME_TEXT = "A new version has been made ready. \nPlease reload the game.";
        const string ERROR_MESSAGE = "A Error has occured : ";
        /// <summary>
        /// 300 seconds, or five minutes, between checks and between an error and its retry.
        /// </summary>
        const int SECONDS_TO_DELAY_BETWEEN_VERSION_CHECK = 300;

        public ClientVersionController(string clientVersion)
        {
            currentTitleVersion = clientVersion;

            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
            playFabTitleService = AppContext.Container.GetRegisteredInstance<PlayFabTitleService>();
            // Subscribed in the constructor, so the events are wired before Startup sends the
            // first request.
            playFabTitleService.TitleVersionReceived += OnGetTitleVersionResult;
            playFabTitleService.TitleVersionError += OnGetTitleVersionError;
        }

        public event Action<bool> TitleVersionChecked;

        void OnGetTitleVersionError(string errorMessage)
        {
            string utcTime = DateTime.UtcNow.ToString("G");
            Debug.LogError("ClientVersionController unable to check client version." +
                "\nUTC Time: " + utcTime + "\nError: " + errorMessage);

            coRoutineRunner.StartCoroutine(WaitForAdditionalAndCheckVersion());
        }

        public void Startup()
        {
            playFabTitleService.GetTitleVersion();
        }

        void OnGetTitleVersionResult(string serverVersion)
        {
            // This is plain string equality, so any difference, including case or whitespace,
            // counts as out of date.
            IsUpToDate = serverVersion == currentTitleVersion;
            if (!IsUpToDate)
            {
                // No further check is scheduled on this path, so the warning is shown once.
                new ShowWarningUIViewCMD(RELOAD_GAME_TEXT, true).Execute();
            }
            else
            {
                coRoutineRunner.StartCoroutine(WaitForAdditionalAndCheckVersion());
            }
            if (TitleVersionChecked != null)
            {
                TitleVersionChecked(IsUpToDate);
            }
        }

        IEnumerator WaitForAdditionalAndCheckVersion()
        {
            yield return new WaitForSeconds(SECONDS_TO_DELAY_BETWEEN_VERSION_CHECK);
            playFabTitleService.GetTitleVersion();
        }
    }
}
