// Stand-in for UnityEngine.Application, Debug and PlayerPrefs (Unity engine): a desktop player build, log lines on standard output, preferences in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		// The folder named by GAME_DATA_DIR, else ~/.guildgame.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".guildgame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// Stand-in: set by Quit for the host to read.
		public static bool QuitRequested { get; internal set; }

		public static void Quit() { QuitRequested = true; }
	}

	public static class Debug
	{
		private static void Write(string prefix, object message)
		{
			Console.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' '));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			var site = exception.TargetSite;
			Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (site != null ? " (at " + site.DeclaringType?.FullName + "." + site.Name + ")" : ""));
		}
	}

	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		private static Store store;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; Save(); }

		private static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		// Written at each change, so the file always holds what the game set.
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }

		internal static void Clear() { store = null; }
	}
}
