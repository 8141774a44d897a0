/*
 * Base of the game's sound components. It plays its clips on a rotation of channelCount
 * AudioSources, the ones set on it or, when none are, new ones added to its GameObject, and
 * registers each played source with the AudioSourceManager so that it follows the sound mute.
 * Play plays the first clip, Play(index) a given one, PlaySound is the form for UI events.
 * Disabling the component stops its sources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class SoundElement : MonoBehaviour
	{
		public List<AudioClip> clips = new List<AudioClip>();
		public bool _PlayOnAwake = false;
		public int channelCount = 1;
		public AudioSource[] sources;

		protected int currentAudioSourceIndex = 0;

		protected void Start()
		{
			InitializeSources();
			OnStart();
		}

		protected void OnDisable()
		{
			Stop();
		}

		protected virtual void OnStart()
		{
			if (_PlayOnAwake)
			{
				Play();
			}
		}

		/// <summary>
		/// Makes sure the sources exist, adding channelCount of them when none were set.
		/// </summary>
		protected void InitializeSources()
		{
			if (sources == null || sources.Length == 0)
			{
				sources = new AudioSource[Mathf.Max(1, channelCount)];
				for (int i = 0; i < sources.Length; i++)
				{
					sources[i] = gameObject.AddComponent<AudioSource>();
					sources[i].playOnAwake = false;
				}
			}
			channelCount = sources.Length;
		}

		public virtual AudioSource Play()
		{
			return Play(0);
		}

		public AudioSource Play(int index)
		{
			if (index < 0 || index >= clips.Count)
			{
				return null;
			}
			return PlayClip(clips[index]);
		}

		public void PlaySound()
		{
			Play();
		}

		public int GetClipCount()
		{
			return clips.Count;
		}

		public void Stop()
		{
			if (sources != null)
			{
				foreach (AudioSource source in sources)
				{
					if (source != null)
					{
						source.Stop();
					}
				}
			}
			OnStop();
		}

		public virtual void OnStop()
		{
		}

		protected AudioSource PlayClip(AudioClip clip)
		{
			InitializeSources();
			AudioSource source = sources[currentAudioSourceIndex];
			source.clip = clip;
			source.loop = false;
			source.Play();
			if (Singleton<AudioSourceManager>.Instance)
			{
				Singleton<AudioSourceManager>.Instance.RegisterSound(source);
			}

			++currentAudioSourceIndex;
			if (currentAudioSourceIndex >= channelCount)
			{
				currentAudioSourceIndex = 0;
			}
			return source;
		}
	}
}
