// Stand-in for the Unity engine (not rebuilt): assets and the renderer, audio and animation
// components. Nothing is drawn or played; the components keep the values the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Always a unit box at the origin in this stub; Unity derives it from the sprite's size.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, Vector3.one);
	}

	public class AudioClip : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
		// Empty while the renderer is disabled or its object inactive.
		public Bounds bounds => enabled && gameObject.activeInHierarchy ? new Bounds(transform.position, transform.lossyScale) : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public string lastTrigger;
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
		public void SetTrigger(string name) { lastTrigger = name; }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class AudioSource : Behaviour
	{
		public float spatialBlend, volume = 1f;
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// Stays true until Stop or Pause here, unlike Unity, where it drops once a non-looping
		/// clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot;
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
	}
}
