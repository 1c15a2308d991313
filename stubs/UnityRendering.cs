// Stand-in for Unity's sprites, renderers, camera and audio. Sprites and clips are blank placeholders
// with a name (and a size); nothing is drawn, and a source that plays prints the clip's name.
using System;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Bounds bounds { get; }
		public Sprite(string name, float width, float height)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(((SpriteRenderer)this).sprite.bounds.size, transform.lossyScale));
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width - 0.5f) * width, c.y + (position.y / Screen.height - 0.5f) * height, c.z + position.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			PlayOneShot(clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && !mute)
				Console.WriteLine("[audio] " + clip.name);
		}
	}
}
