// Stand-in for Unity's engine: the frame loop, messages, destroys, coroutines, Invoke, scenes and Time.
// Host (below) is the stand-in's own API for the host program and tests; it is not part of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The stand-in's own host API (not Unity's): scenes, frames, input, quit/pause, reset.</summary>
	public static class Host
	{
		/// <summary>Fresh world: every object gone without messages, scenes cleared, time/input/random/prefs/services reset.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Engine.objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.destroys.Clear();
			Engine.asyncOps.Clear();
			Engine.loadingOps.Clear();
			Engine.scenes.Clear();
			Engine.pendingScene = null;
			Engine.sceneName = "";
			Engine.sceneIndex = -1;
			Engine.time = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.deltaTime = Time.fixedDeltaTime = 0.02f;
			Physics2D.gravity = new Vector2(0f, -9.81f);
			Physics2D.overlaps.Clear();
			Input.Clear();
			Random.InitState(0);
			PlayerPrefs.Reload();
			Advertisements.Advertisement.Reset();
			Purchasing.StandInStore.Reset();
		}

		public static void RegisterScene(string name, int buildIndex, Action build) { Engine.scenes[name] = (buildIndex, build); }

		/// <summary>Builds that scene at once, as the first scene of a player build (no OnLevelWasLoaded).</summary>
		public static void StartAt(string sceneName)
		{
			Engine.sceneName = sceneName;
			Engine.sceneIndex = Engine.scenes[sceneName].index;
			Engine.scenes[sceneName].build();
			Engine.DueDestroys();
		}

		/// <summary>Runs n frames of 0.02 s game time times Time.timeScale each.</summary>
		public static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

		public static void Quit() { Engine.SendToAll("OnApplicationQuit", null); }
		public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }

		/// <summary>Every live GameObject, active or not, in scene order.</summary>
		public static List<GameObject> Objects() { return Engine.objects.FindAll(g => !g.destroyed); }

		public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else Input.keys.Remove(key); }
		public static void SetMouse(bool held, Vector3 screenPosition) { Input.mouseHeld = held; Input.mousePosition = screenPosition; }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }
	}

	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<(Object obj, double at)> destroys = new List<(Object, double)>();
		internal static List<AsyncOperation> asyncOps = new List<AsyncOperation>();
		internal static Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		internal static string pendingScene, sceneName = "";
		internal static int sceneIndex = -1;
		internal static double time;

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double at; internal int frame; }

		internal static void Frame()
		{
			Time.frameCount++;
			// Every frame advances a fixed 0.02 s scaled by Time.timeScale, unlike Unity, where
			// deltaTime follows the real frame duration.
			float dt = 0.02f * Time.timeScale;
			time += dt;
			Time.deltaTime = dt;
			DueDestroys();
			foreach (MonoBehaviour b in Behaviours())
				if (b.running && !b.started) { b.started = true; Messages.Call(b, "Start"); }
			// Exactly one FixedUpdate pass and one physics step run per frame, and none at
			// timeScale 0; Unity instead runs as many fixed steps as the elapsed time calls for,
			// which may be zero or several.
			if (Time.timeScale > 0f)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) if (b.running && b.started) Messages.Call(b, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Time.deltaTime = dt;
			}
			foreach (MonoBehaviour b in Behaviours()) if (b.running && b.started) Messages.Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
				else if (c.Ready()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation inv in invokes.ToArray())
				if (inv.owner.destroyed) invokes.Remove(inv);
				else if (time >= inv.at - 1e-6 && inv.frame != Time.frameCount) { invokes.Remove(inv); Messages.Call(inv.owner, inv.method); }
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray()) if (c is Animator a) a.Step(dt);
			SpriteRenderer.Visibility();
			DueDestroys();
			// Progress here climbs 0.3 a frame (0, 0.3, 0.6, then capped at 0.9 by Math.Min)
			// whatever the scene, unlike Unity, where it follows the real loading; a load held
			// back by allowSceneActivation then waits at 0.9, as in Unity.
			foreach (AsyncOperation op in asyncOps.ToArray())
				if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
				else if (op.allowSceneActivation) { pendingScene = op.scene; asyncOps.Remove(op); loadingOps.Add(op); }
			if (pendingScene != null) LoadNow();
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) yield return b;
		}

		// activation changes of a subtree: Awake/OnEnable on the way in, OnDisable (and coroutines stopped) on the way out
		internal static void Propagate(GameObject root, bool on, bool destroying = false)
		{
			var nodes = new List<GameObject>();
			Gather(root, nodes);
			foreach (GameObject g in nodes)
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed || (g.activeInHierarchy != on && !destroying)) continue;
					if (on) c.Activate();
					else
					{
						c.Deactivate();
						foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
					}
				}
		}
		static void Gather(GameObject g, List<GameObject> nodes)
		{
			nodes.Add(g);
			foreach (Transform t in g.transform.children) if (t.go.selfActive) Gather(t.go, nodes);
		}

		internal static void DueDestroys()
		{
			for (;;)
			{
				var due = destroys.FindAll(d => d.at <= time + 1e-6);
				if (due.Count == 0) break;
				destroys.RemoveAll(d => d.at <= time + 1e-6);
				foreach (var d in due) DestroyNow(d.obj);
			}
			objects.RemoveAll(g => g.destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Propagate(g, false, true);
				var nodes = new List<GameObject>();
				All(g, nodes);
				foreach (GameObject n in nodes)
					foreach (Component c in n.components.ToArray())
						if (c is Behaviour b && b.awakened && !b.destroyed) Messages.Call(b, "OnDestroy");
				foreach (GameObject n in nodes)
				{
					n.destroyed = true;
					foreach (Component c in n.components) c.destroyed = true;
				}
				g.transform.Attach(null);
			}
			else if (o is Component c)
			{
				// A Transform is skipped silently in this stub, whereas Unity refuses to destroy
				// it and logs an error.
				if (c is Transform) return;
				c.Deactivate();
				if (c is Behaviour b && b.awakened) Messages.Call(b, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}
		static void All(GameObject g, List<GameObject> nodes)
		{
			nodes.Add(g);
			foreach (Transform t in g.transform.children.ToArray()) All(t.go, nodes);
		}

		static void LoadNow()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.keep) DestroyNow(g);
			objects.RemoveAll(g => g.destroyed);
			sceneName = name;
			sceneIndex = scenes[name].index;
			scenes[name].build();
			DueDestroys();
			loadingOps.ForEach(op => { op.isDone = true; op.progress = 1f; });
			loadingOps.Clear();
			SendToAll("OnLevelWasLoaded", sceneIndex);
		}
		internal static List<AsyncOperation> loadingOps = new List<AsyncOperation>();

		internal static void SendToAll(string message, object arg)
		{
			foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) SendAll(g, message, arg);
		}

		internal static bool SendAll(GameObject g, string message, object arg)
		{
			bool any = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) any |= Messages.Call(b, message, arg);
			return any;
		}
	}

	// Unity's messages: found by name through reflection, private ones included, the most derived declaration winning.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			return cache[(type, name)] = m;
		}

		/// <summary>Calls the message if the target has it (exceptions go to standard error); returns whether it had it.</summary>
		internal static bool Call(object target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (pt.IsEnum && !(arg.GetType().IsEnum)) arg = arg is string s ? Enum.Parse(pt, s) : Enum.ToObject(pt, arg);
				else if (pt.IsPrimitive && arg is IConvertible && arg.GetType() != pt) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
			return true;
		}
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get; internal set; } = 0.02f;
		/// <summary>Every frame here lasts 0.02 s of real time, whatever timeScale.</summary>
		public static float unscaledDeltaTime { get { return 0.02f; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame: everything not kept by DontDestroyOnLoad goes, the builder runs, OnLevelWasLoaded follows.</summary>
		public static void LoadScene(string sceneName)
		{
			if (Known(sceneName)) Engine.pendingScene = sceneName;
		}
		public static void LoadScene(int sceneBuildIndex)
		{
			foreach (var s in Engine.scenes) if (s.Value.index == sceneBuildIndex) { Engine.pendingScene = s.Key; return; }
			Console.Error.WriteLine("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
		}
		static bool Known(string sceneName)
		{
			if (Engine.scenes.ContainsKey(sceneName)) return true;
			Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			return false;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Known(sceneName)) return null;
			var op = new AsyncOperation { scene = sceneName };
			Engine.asyncOps.Add(op);
			return op;
		}
		public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName, buildIndex = Engine.sceneIndex }; }
	}
}
