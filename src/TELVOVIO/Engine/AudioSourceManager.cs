/*
 * Keeps the game's sound AudioSources under one mute switch, the sound effects setting: a
 * registered source takes the current mute at once, and setting mute applies it to every
 * registered source still alive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
	[Manager]
	public class AudioSourceManager : Singleton<AudioSourceManager>
	{
		private bool m_mute = false;
		private List<AudioSource> m_sources = new List<AudioSource>();

		public bool mute
		{
			get
			{
				return m_mute;
			}
			set
			{
				m_mute = value;
				m_sources.RemoveAll(source => source == null);
				foreach (AudioSource source in m_sources)
				{
					source.mute = m_mute;
				}
			}
		}

		public void RegisterSound(AudioSource source)
		{
			if (!m_sources.Contains(source))
			{
				m_sources.Add(source);
			}
			source.mute = m_mute;
		}
	}
}
