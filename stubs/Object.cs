// Stand-in for Unity's engine: Object, Component, Behaviour, MonoBehaviour, ScriptableObject, coroutines, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: equality that treats destroyed objects as null, components
	/// and behaviours that send Awake, OnEnable and OnDisable through Messages, coroutines that the
	/// engine loop resumes, and Instantiate, which copies a GameObject hierarchy, copies fields by
	/// reflection and points references to the originals at their copies.
	/// </summary>
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroyed at the end of the frame, or after t seconds of scaled time.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj != null) Engine.destroys.Add((obj, Engine.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This sets keep on a child GameObject too, while Unity applies DontDestroyOnLoad only
			// to root GameObjects and logs a warning for others.
			if ((object)go != null) go.keep = true;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Cloner.Clone(original, parent, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Cloner.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Cloner.Clone(original, parent, true, position, rotation); }

		internal static GameObject Root(Object o) { return o as GameObject ?? ((Component)o).gameObject; }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		// the engine's own hooks when the GameObject becomes active / inactive in the hierarchy
		internal virtual void Activate() { }
		internal virtual void Deactivate() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awakened, running, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (value && awakened && !destroyed && go.activeInHierarchy) Run(true);
				else if (!value) Run(false);
			}
		}

		internal override void Activate()
		{
			if (!awakened) { awakened = true; Messages.Call(this, "Awake"); }
			if (isEnabled && !destroyed && go.activeInHierarchy) Run(true);
		}
		internal override void Deactivate() { Run(false); }

		void Run(bool on)
		{
			if (running == on) return;
			running = on;
			OnRun(on);
			Messages.Call(this, on ? "OnEnable" : "OnDisable");
		}
		internal virtual void OnRun(bool on) { }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			co.Step();
			if (!co.done) Engine.coroutines.Add(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) { routine.done = true; }
		public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.time + time, frame = Time.frameCount }); }

		/// <summary>
		/// This writes to standard error, while Unity's print goes through Debug.Log to the
		/// console.
		/// </summary>
		public static void print(object message) { Console.Error.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = Activator.CreateInstance<T>();
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object wait;
		double resumeAt;
		int frame;

		internal void Step()
		{
			frame = Time.frameCount;
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e) { Console.Error.WriteLine(e); done = true; return; }
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Engine.time + w.seconds;
		}

		internal bool Ready()
		{
			if (frame == Time.frameCount) return false;
			if (wait is WaitForSeconds) return Engine.time >= resumeAt - 1e-6;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation op) return op.isDone;
			return true;
		}
	}

	// Instantiate: clones the hierarchy, copies serialized fields, remaps references into the copy.
	static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static T Clone<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject src = Object.Root(original);
			GameObject root = Copy(src, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
			Transform t = root.transform;
			if (parent != null) t.Attach(parent);
			if (world) { t.position = position; t.rotation = rotation; }
			if (root.activeInHierarchy) Engine.Propagate(root, true);
			return (T)map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, src.transform.GetType());
			go.tag = src.tag;
			go.selfActive = src.activeSelf;
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { n.go = go; go.components.Add(n); }
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = Copy(child.gameObject, map, pairs);
				cc.transform.parentT = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Assembly != engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
					f.SetValue(to, Value(f.GetValue(from), map, depth));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == engine) return t.IsValueType;
			return UserSerializable(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}
		static bool UserSerializable(Type t)
		{
			return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Value(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (depth > 8) return v;
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (Delegate one in d.GetInvocationList())
					r = Delegate.Combine(r, one.Target != null && map.TryGetValue(one.Target, out object tgt) ? Delegate.CreateDelegate(one.GetType(), tgt, one.Method) : one);
				return r;
			}
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			Type t = v.GetType();
			if (v is IList l && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(Value(e, map, depth + 1));
				return n;
			}
			if (v is IDictionary dict)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) n[e.Key] = Value(e.Value, map, depth + 1);
				return n;
			}
			if (t.IsValueType && t.Assembly == engine) return v;
			if (t.Assembly == engine || UserSerializable(t))
			{
				object n = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
