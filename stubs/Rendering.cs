// Stand-in for Unity's engine: Screen, Camera, Renderer/SpriteRenderer and Sprite. Nothing is drawn; bounds and
// visibility to the main camera (OnBecameVisible/OnBecameInvisible) are worked out.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
					{
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var local = new Vector3((p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		[NonSerialized] internal bool visible;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public SpriteMaskInteraction maskInteraction;

		/// <summary>The sprite's bounds, scaled and placed by the transform (rotation left out).</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				Bounds b = sprite.bounds;
				Vector3 size = Vector3.Scale(b.size, s);
				return new Bounds(transform.position + Vector3.Scale(b.center, s), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			}
		}

		// an enabled renderer with a sprite on an active object is seen when its bounds meet the main camera's view
		internal static void Visibility()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 c = cam.transform.position;
			float hw = cam.orthographicSize * cam.aspect, hh = cam.orthographicSize;
			foreach (GameObject g in Engine.objects.ToArray())
				foreach (Component comp in g.components.ToArray())
				{
					if (!(comp is SpriteRenderer r) || r.destroyed) continue;
					bool active = g.activeInHierarchy;
					bool seen = false;
					if (active && r.enabled && r.sprite != null)
					{
						Bounds b = r.bounds;
						seen = b.min.x <= c.x + hw && b.max.x >= c.x - hw && b.min.y <= c.y + hh && b.max.y >= c.y - hh;
					}
					if (seen == r.visible) continue;
					r.visible = seen;
					if (active) Engine.SendAll(g, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
		}
	}

	/// <summary>Stand-in asset: a named blank sprite; bounds 1×1 units unless set.</summary>
	public class Sprite : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}
}
