// Stand-in for Steamworks.NET (Steam client API): one local signed-in user, auth session tickets, callbacks pumped by
// SteamAPI.RunCallbacks, achievements kept in a JSON file under UnityEngine.Application.persistentDataPath,
// microtransactions that the user never authorizes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1, k_EResultFail = 2, k_EResultLoggedInElsewhere = 6, k_EResultAlreadyLoggedInElsewhere = 61
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket(0);
        public uint m_HAuthTicket;
        public HAuthTicket(uint value) { m_HAuthTicket = value; }
    }

    public struct SteamServersDisconnected_t { public EResult m_eResult; }
    public struct GetAuthSessionTicketResponse_t { public HAuthTicket m_hAuthTicket; public EResult m_eResult; }
    public struct UserStatsReceived_t { public EResult m_eResult; }
    public struct MicroTxnAuthorizationResponse_t { public ulong m_ulOrderID; public byte m_bAuthorized; }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            var cb = new Callback<T> { func = func };
            SteamClientStandIn.Register(typeof(T), cb);
            return cb;
        }

        public void Unregister() { SteamClientStandIn.Unregister(typeof(T), this); }

        internal void Dispatch(T param) { func(param); }
    }

    /// <summary>Settings and test hooks of the Steam client stand-in (not part of Steamworks.NET).</summary>
    public static class SteamClientStandIn
    {
        /// <summary>False makes SteamAPI.Init fail as when the Steam client is not running. Env STEAM_NOT_RUNNING=1 sets it false.</summary>
        public static bool Running = Environment.GetEnvironmentVariable("STEAM_NOT_RUNNING") != "1";
        /// <summary>Env STEAM_LOGGED_IN_ELSEWHERE_AFTER=SECONDS: once that much game time has passed, the next SteamAPI.RunCallbacks raises a logged-in-elsewhere disconnect.</summary>
        static string loggedInElsewhereAfter = Environment.GetEnvironmentVariable("STEAM_LOGGED_IN_ELSEWHERE_AFTER");
        public static ulong SteamId = 76561190000000001UL;
        public static string PersonaName = "SteamPlayer";
        internal static string StatsFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "steam-stats.json"); } }

        internal static bool initialized;
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly Dictionary<Type, List<object>> callbacks = new Dictionary<Type, List<object>>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static readonly Dictionary<uint, string> tickets = new Dictionary<uint, string>();
        static uint nextTicket = 1;
        static readonly Random random = new Random();

        static SteamClientStandIn()
        {
            UnityEngine.Engine.Resetting += Reset;
        }

        /// <summary>Achievements of the local user as stored on Steam (after StoreStats).</summary>
        public static IReadOnlyDictionary<string, bool> Achievements { get { return achievements; } }

        public static void Reset()
        {
            Running = Environment.GetEnvironmentVariable("STEAM_NOT_RUNNING") != "1";
            loggedInElsewhereAfter = Environment.GetEnvironmentVariable("STEAM_LOGGED_IN_ELSEWHERE_AFTER");
            initialized = false;
            achievements.Clear(); callbacks.Clear(); pending.Clear(); tickets.Clear();
        }

        /// <summary>Raises SteamServersDisconnected_t at the next SteamAPI.RunCallbacks (e.g. k_EResultLoggedInElsewhere).</summary>
        public static void RaiseServersDisconnected(EResult result)
        {
            Queue(new SteamServersDisconnected_t { m_eResult = result });
        }

        /// <summary>Steam Web API AuthenticateUserTicket: the Steam id of a live ticket, or false.</summary>
        public static bool AuthenticateUserTicket(string hexTicket, out ulong steamId)
        {
            steamId = 0;
            if (hexTicket == null) return false;
            foreach (var kv in tickets)
            {
                if (string.Equals(kv.Value, hexTicket, StringComparison.OrdinalIgnoreCase)) { steamId = SteamId; return true; }
            }
            return false;
        }

        /// <summary>Steam Web API InitTxn: shows the purchase to the user, who does not pay.</summary>
        public static void InitTxn(ulong orderId)
        {
            Queue(new MicroTxnAuthorizationResponse_t { m_ulOrderID = orderId, m_bAuthorized = 0 });
        }

        internal static void Queue<T>(T param)
        {
            pending.Enqueue(() =>
            {
                List<object> list;
                if (!callbacks.TryGetValue(typeof(T), out list)) return;
                foreach (var cb in list.ToArray()) ((Callback<T>)cb).Dispatch(param);
            });
        }

        internal static void Register(Type t, object cb)
        {
            List<object> list;
            if (!callbacks.TryGetValue(t, out list)) callbacks[t] = list = new List<object>();
            list.Add(cb);
        }

        internal static void Unregister(Type t, object cb)
        {
            List<object> list;
            if (callbacks.TryGetValue(t, out list)) list.Remove(cb);
        }

        internal static void RunCallbacks()
        {
            if (loggedInElsewhereAfter != null && UnityEngine.Time.time >= float.Parse(loggedInElsewhereAfter, CultureInfo.InvariantCulture))
            {
                loggedInElsewhereAfter = null;
                RaiseServersDisconnected(EResult.k_EResultLoggedInElsewhere);
            }
            int n = pending.Count;
            for (int i = 0; i < n && pending.Count > 0; i++) pending.Dequeue()();
        }

        internal static HAuthTicket NewTicket(byte[] buffer, int max, out uint size)
        {
            var bytes = new byte[Math.Min(max, 24)];
            BitConverter.GetBytes(SteamId).CopyTo(bytes, 0);
            var rnd = new byte[bytes.Length - 8];
            random.NextBytes(rnd);
            rnd.CopyTo(bytes, 8);
            bytes.CopyTo(buffer, 0);
            size = (uint)bytes.Length;
            var handle = new HAuthTicket(nextTicket++);
            tickets[handle.m_HAuthTicket] = Convert.ToHexString(bytes);
            Queue(new GetAuthSessionTicketResponse_t { m_hAuthTicket = handle, m_eResult = EResult.k_EResultOK });
            return handle;
        }
    }

    public static class SteamAPI
    {
        public static bool Init()
        {
            SteamClientStandIn.initialized = SteamClientStandIn.Running;
            return SteamClientStandIn.initialized;
        }

        public static void RunCallbacks()
        {
            if (SteamClientStandIn.initialized) SteamClientStandIn.RunCallbacks();
        }

        public static void Shutdown() { SteamClientStandIn.initialized = false; }
    }

    public static class SteamUser
    {
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            Check();
            return SteamClientStandIn.NewTicket(pTicket, cbMaxTicket, out pcbTicket);
        }

        internal static void Check()
        {
            if (!SteamClientStandIn.initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { SteamUser.Check(); return SteamClientStandIn.PersonaName; }
    }

    public static class SteamUserStats
    {
        // Achievements changed since the last StoreStats, as the client keeps them.
        static readonly Dictionary<string, bool> localAchievements = new Dictionary<string, bool>();
        static bool received;

        static SteamUserStats() { UnityEngine.Engine.Resetting += () => { localAchievements.Clear(); received = false; }; }

        public static bool RequestCurrentStats()
        {
            if (!SteamClientStandIn.initialized) return false;
            if (File.Exists(SteamClientStandIn.StatsFile))
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, bool>>(File.ReadAllText(SteamClientStandIn.StatsFile))) SteamClientStandIn.achievements[kv.Key] = kv.Value;
            localAchievements.Clear();
            foreach (var kv in SteamClientStandIn.achievements) localAchievements[kv.Key] = kv.Value;
            received = true;
            SteamClientStandIn.Queue(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!received) return false;
            localAchievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!received) return false;
            localAchievements[pchName] = true;
            return true;
        }

        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            return received && nCurProgress < nMaxProgress;
        }

        public static bool StoreStats()
        {
            if (!received) return false;
            foreach (var kv in localAchievements) SteamClientStandIn.achievements[kv.Key] = kv.Value;
            File.WriteAllText(SteamClientStandIn.StatsFile, JsonSerializer.Serialize(SteamClientStandIn.achievements));
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!received) return false;
            if (bAchievementsToo)
            {
                foreach (var n in new List<string>(localAchievements.Keys)) localAchievements[n] = false;
                SteamClientStandIn.achievements.Clear();
            }
            return true;
        }
    }
}
