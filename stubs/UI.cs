// Stand-in for Unity: UI (Graphic, Text, Image, Button). Nothing is drawn; the components keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		/// <summary>False lets taps pass through: a Graphic so on the button's own GameObject stops its clicks.</summary>
		public bool raycastTarget = true;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : MonoBehaviour
	{
		/// <summary>Instantiate copies the listeners (as it would ones set in the editor), targets in the clone remapped.</summary>
		public class ButtonClickedEvent
		{
			List<Action> listeners = new List<Action>();

			public void AddListener(Action call) { listeners.Add(call); }

			public void Invoke()
			{
				// As in Unity, a listener's exception is logged and the other listeners still run.
				foreach (Action call in listeners.ToArray())
					try { call(); }
					catch (Exception e) { Console.Error.WriteLine(e); }
			}
		}

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Stand-in's own: a click. Only when the GameObject is active in the hierarchy, the button
		/// interactable and its Graphic (if any) a raycast target: the onClick listeners, then the
		/// "Pressed" trigger on an Animator of this GameObject, as the button's animation transition
		/// does. Returns whether it clicked.
		/// </summary>
		public bool Click()
		{
			Graphic graphic = GetComponent<Graphic>();
			if (!gameObject.activeInHierarchy || !interactable || (graphic != null && !graphic.raycastTarget)) return false;
			onClick.Invoke();
			Animator animator = GetComponent<Animator>();
			if (animator != null) animator.SetTrigger("Pressed");
			return true;
		}
	}
}
