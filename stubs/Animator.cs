// Stand-in for Unity's engine: Animator. There are no clips: it keeps the float parameters and a current state ("Default",
// then the last trigger set or state played). AddClipEvent is the stand-in's own: the host gives states their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public int shortNameHash { get { return Animator.StringToHash(name); } }
		public bool IsName(string name) { return name == this.name || name == "Base Layer." + this.name; }
	}

	public class Animator : Behaviour
	{
		class ClipEvent
		{
			public string state, function, speedParameter;
			public float time, repeat;
			public object argument;
			public float clock, next;
		}

		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		List<ClipEvent> events = new List<ClipEvent>();
		[NonSerialized] string state = "Default";
		[NonSerialized] float stateTime;
		[NonSerialized] int entries;

		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (char ch in name) h = h * 31 + ch;
			names[h] = name;
			return h;
		}

		public void SetTrigger(string name) { Enter(name, 0f); }
		public void SetFloat(string name, float value) { floats[name] = value; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(stateName, float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(names.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime);
		}
		public int GetLayerIndex(string layerName) { return 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state, normalizedTime = stateTime }; }

		/// <summary>Stand-in only: while in <paramref name="state"/>, at <paramref name="time"/> s (then every <paramref name="repeat"/> s
		/// if > 0; times divided by the float parameter <paramref name="speedParameter"/> if given) send function(argument) to this
		/// GameObject, or where that has no receiver, to its parents.</summary>
		public void AddClipEvent(string state, string function, float time, object argument = null, float repeat = 0f, string speedParameter = null)
		{
			events.Add(new ClipEvent { state = state, function = function, time = time, argument = argument, repeat = repeat, speedParameter = speedParameter, next = time });
		}

		void Enter(string name, float time)
		{
			state = name;
			stateTime = time;
			entries++;
			foreach (ClipEvent e in events) { e.clock = 0f; e.next = e.time; }
		}

		// reactivating (or re-enabling) returns it to the default state
		internal override void OnRun(bool on)
		{
			if (!on) return;
			Enter("Default", 0f);
		}

		internal void Step(float dt)
		{
			if (!running || destroyed) return;
			stateTime += dt;
			int at = entries;
			foreach (ClipEvent e in events.ToArray())
			{
				if (e.state != state) continue;
				float rate = 1f;
				if (e.speedParameter != null && floats.TryGetValue(e.speedParameter, out float f)) rate = f;
				e.clock += dt * rate;
				while (e.clock >= e.next - 1e-5f && at == entries && running)
				{
					e.next = e.repeat > 0f ? e.next + e.repeat : float.PositiveInfinity;
					Fire(e);
				}
				if (at != entries) return;
			}
		}

		void Fire(ClipEvent e)
		{
			for (Transform t = transform; t != null; t = t.parentT)
				if (Engine.SendAll(t.go, e.function, e.argument)) return;
			Console.Error.WriteLine("AnimationEvent '" + e.function + "' on " + name + " has no receiver!");
		}
	}
}
