// Stand-in for Unity: Application, PlayerPrefs, Debug, UnityException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		LinuxPlayer = 13
	}

	public static class Application
	{
		/// <summary>Environment variable PERSISTENT_DATA_PATH, else save/ in the working directory; created on demand.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		/// <summary>No browser here: the URL goes to standard error.</summary>
		public static void OpenURL(string url) { Console.Error.WriteLine("OpenURL: " + url); }
	}

	/// <summary>Ints only (what the scripts store), kept in playerprefs.json in persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, int> Data
		{
			get
			{
				if (store == null)
				{
					string file = FilePath;
					store = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) : new Dictionary<string, int>();
				}
				return store;
			}
		}

		/// <summary>Stand-in's own: forget what is in memory, so the next access reads the file again.</summary>
		public static void Reload() { store = null; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		public static void SetInt(string key, int value) { Data[key] = value; Save(); }
		public static int GetInt(string key) { return Data.TryGetValue(key, out int v) ? v : 0; }
		public static void DeleteAll() { store = new Dictionary<string, int>(); Save(); }
	}

	/// <summary>Everything goes to standard error.</summary>
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.Error.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
