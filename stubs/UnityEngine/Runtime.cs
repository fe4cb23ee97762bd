// Stand-in for the Unity engine: the console log, time, scenes, the screen, PlayerPrefs, and the plain value and asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		/// <summary>
		/// Errors go to the console exactly like plain messages here, while Unity marks them as
		/// errors in its log.
		/// </summary>
		public static void LogError(object message)
		{
			Log(message);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>
	/// The operation is empty here: it has none of Unity's isDone or progress to poll.
	/// </summary>
	public class AsyncOperation
	{
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name)
		{
			Engine.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Engine.LoadScene(levelName);
			return new AsyncOperation();
		}
	}

	public enum ScreenOrientation
	{
		Portrait,
		Landscape
	}

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; }
	}

	// kept in a file of key=value lines: PlayerPrefs.txt in the working folder, or where PLAYERPREFS points
	public static class PlayerPrefs
	{
		static string Path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
		}

		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(Path))
				foreach (string line in File.ReadAllLines(Path))
					if (line.Contains('='))
						prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			return prefs;
		}

		static void Save(Dictionary<string, string> prefs)
		{
			File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
		}

		/// <summary>
		/// Each Set here writes the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value ?? "";
			Save(prefs);
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static string GetString(string key)
		{
			string value;
			return Load().TryGetValue(key, out value) ? value : "";
		}

		public static int GetInt(string key)
		{
			int value;
			return int.TryParse(GetString(key), out value) ? value : 0;
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Save(new Dictionary<string, string>());
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Color(Vector4 v)
		{
			return new Color(v.x, v.y, v.z, v.w);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return Math.Clamp(value, min, max);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f, MidpointRounding.ToEven);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color a, Color b)
		{
			return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	// no rotation here: a rotation is kept as its angles
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	// no animation here: triggers and states are taken and forgotten
	public class Animator : Behaviour
	{
		public void SetTrigger(string name)
		{
		}

		public void Play(string stateName)
		{
		}

		public void SetBool(string name, bool value)
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	// no sound here: a source keeps the clip it was last given to play
	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public AudioClip clip { get; set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		// the max is excluded
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}

		/// <summary>
		/// The max can never be returned here, because NextDouble is below 1. Unity's float Range
		/// can return its max.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// raised once a scene has loaded, for the player to create that scene's objects
		public static event Action<string> sceneLoaded;

		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}

		internal static void Loaded(string name)
		{
			if (sceneLoaded != null)
				sceneLoaded(name);
		}
	}
}
