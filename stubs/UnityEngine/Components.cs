// Stand-in for the Unity engine's renderer, audio, particle, animation and 3D collider
// components: they hold what the scripts set and read; nothing is drawn, played or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material[] m_materials = new Material[0];

		public bool enabled = true;
		public int sortingOrder;
		public bool castShadows;
		public bool receiveShadows;
		public bool useLightProbes;
		public Transform lightProbeAnchor;

		public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }

		public Material material
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null)
					material = new Material();
				return m_materials[0];
			}
			set
			{
				if (m_materials.Length == 0)
					m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		// The world box of what is drawn; a plain renderer draws a point at its position.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Bounds local = sprite.bounds;
				return new Bounds(transform.position + Vector3.Scale(local.center, transform.lossyScale), Vector3.Scale(local.size, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public static class AudioSettings
	{
		// The audio clock, in seconds of real time.
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
	}

	// A source plays for its clip's length (always when looping), on the real-time clock.
	public class AudioSource : Behaviour
	{
		bool m_playing;
		double m_startTime;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float pan;
		public int priority = 128;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;

		public bool isPlaying
		{
			get
			{
				if (!m_playing || clip == null)
					return false;
				double elapsed = AudioSettings.dspTime - m_startTime;
				return loop || elapsed < clip.length;
			}
		}

		public void Play() { PlayScheduled(AudioSettings.dspTime); }

		public void PlayScheduled(double time)
		{
			m_playing = true;
			m_startTime = time;
		}

		public void Stop() { m_playing = false; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public bool isPlaying;
		public int particleCount;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
	}

	public class ParticleEmitter : Component
	{
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;

		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	// Holds one state per clip; Play marks a state as playing until Stop.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_playing;

		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_states.TryGetValue(name, out state) && clip != null && clip.name == name)
				{
					state = new AnimationState();
					state.name = name;
					state.clip = clip;
					m_states[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying { get { return m_playing != null; } }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			m_playing = this[animation];
			return m_playing != null;
		}

		// Fades the animation in: here it simply becomes the playing one.
		public void Blend(string animation)
		{
			Play(animation);
		}

		public void Stop() { m_playing = null; }
	}

	public class Animator : Behaviour
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}
