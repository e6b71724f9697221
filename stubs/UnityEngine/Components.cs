// Stand-in for the Unity engine: camera, sound, physics, animation, rendering and asset components.
// Plain replacement written for this project: nothing is drawn or heard, the state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along its forward axis; screen points are in pixels, origin bottom left.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5.0f;

		public static Camera main
		{
			get
			{
				GameObject go = Engine.objects.Find(o => o.tag == "MainCamera" && o.active && !o.destroyed && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			return new Vector3(local.x / (2.0f * halfWidth) + 0.5f, local.y / (2.0f * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.TransformPoint(new Vector3((position.x - 0.5f) * 2.0f * halfWidth, (position.y - 0.5f) * 2.0f * orthographicSize, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 0.0f));
			return new Ray(origin, transform.forward);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1.0f;
		[NonSerialized] public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000.0f;
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	/// <summary>Moves by its velocity every frame; no gravity, no collisions, mass 1.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			Vector3 change = transform.rotation * force;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
				change = change * Time.deltaTime;
			velocity += change;
		}
	}

	public class Animation : Behaviour
	{
		string playing;
		public void Play(string animation) { playing = animation; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	/// <summary>A blank image known by its name.</summary>
	public class Texture2D : Object { }
}
