namespace CasualUtilities
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The sound manager.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        #region Sound Sources
        /// <summary>
        /// The m_audio sources.
        /// </summary>
        private AudioSource[] m_audioSources;

        /// <summary>
        /// The m_n audio sources ptr.
        /// </summary>
        private int m_audioSourcesPtr;
        #endregion

        #region Volume and Pitch
        /// <summary>
        /// The m_master volume.
        /// </summary>
        [Range(0, 1)]
        [Space(5)]
        public float m_masterVolume;
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether music only is muted or not.
        /// </summary>
        public bool MusicMuted
        {
            get
            {
                return this.m_muteBackgroundMusic;
            }

            set
            {
                if (this.m_muteBackgroundMusic != value)
                {
                    this.m_muteBackgroundMusic = value;
                    if (this.m_loopSource != null)
                    {
                        this.m_loopSource.mute = this.MusicMuted;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether sounds only is muted or not.
        /// </summary>
        public bool SoundsOnlyMuted
        {
            get
            {
                return this.m_muteSoundsOnly;
            }

            set
            {
                if (this.m_muteSoundsOnly != value)
                {
                    this.m_muteSoundsOnly = value;
                    if (this.m_audioSources != null)
                    {
                        foreach (var src in this.m_audioSources)
                        {
                            src.mute = this.SoundsOnlyMuted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all sounds is muted or not.
        /// </summary>
        public bool AllSoundsMuted
        {
            get
            {
                return this.m_muteSoundsOnly && this.m_muteBackgroundMusic;
            }

            set
            {
                this.MusicMuted = value;
                this.SoundsOnlyMuted = value;
            }
        }

        #region Background Loop
        /// <summary>
        /// The m_loop source.
        /// </summary>
        private AudioSource m_loopSource;

        /// <summary>
        /// The m_background loop.
        /// </summary>
        [Space(5)]
        public AudioClip m_backgroundLoop;

        /// <summary>
        /// The m_background loop priority.
        /// </summary>
        [Range(0, 255)]
        public int m_backgroundLoopPriority = 128;

        /// <summary>
        /// The m_background loop volume.
        /// </summary>
        [Range(0, 1)]
        public float m_backgroundLoopVolume = 1f;

        /// <summary>
        /// The m_background loop pitch.
        /// </summary>
        [Range(0, 3)]
        public float m_backgroundLoopPitch = 1f;

        /// <summary>
        /// The m_background loop bypass effects.
        /// </summary>
        public bool m_backgroundLoopBypassEffects;

        /// <summary>
        /// The m_background loop bypass listener effects.
        /// </summary>
        public bool m_backgroundLoopBypassListenerEffects;

        /// <summary>
        /// The m_background loop bypass reverb zones.
        /// </summary>
        public bool m_backgroundLoopBypassReverbZones;

        /// <summary>
        /// The m_background loop pan 2d.
        /// </summary>
        [Range(-1, 1)]
        public float m_backgroundLoopPan2D;
        #endregion

        /// <summary>
        /// The m_mute background music.
        /// </summary>
        [Space(5)]
        public bool m_muteBackgroundMusic;

        /// <summary>
        /// The m_mute sounds only.
        /// </summary>
        public bool m_muteSoundsOnly;

        /// <summary>
        /// The m_channels count.
        /// </summary>
        [Range(2, 32)]
        [Space(5)]
        public int m_channelsCount;

        /// <summary>
        /// Keeps a list of all implemented sounds in the application where keys are the sound types/names
        /// </summary>
        private Dictionary<string, SoundsCollection> m_soundsCollections;

        /// <summary>
        /// When set, a SoundCollection Dictionary is preset and will be loaded on Start()
        /// </summary>
        public List<SoundsCollection> m_initSoundsCollectionsList;

        /// <summary>
        /// The m_collection from source.
        /// </summary>
        private Dictionary<AudioSource, SoundsCollection> m_collectionFromSource;

        /// <summary>
        /// The increment sources ptr.
        /// </summary>
        private void IncrementSourcesPtr()
        {
            if ((this.m_audioSources == null) || (this.m_audioSources.Length <= 0))
            {
                return;
            }

            this.m_audioSourcesPtr = (this.m_audioSourcesPtr + 1) % this.m_audioSources.Length;
        }

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            this.RemoveAllAudioSources();

            // Create initial Clips
            this.m_loopSource = this.gameObject.AddComponent<AudioSource>();
            this.m_loopSource.clip = this.m_backgroundLoop;
            this.m_loopSource.playOnAwake = true;
            this.m_loopSource.loop = true;
            if (Application.isPlaying)
            {
                this.m_loopSource.Play();
            }

            // Create Channels
            this.m_audioSources = new AudioSource[this.m_channelsCount];
            for (var i = 0; i < this.m_channelsCount; ++i)
            {
                var src = this.gameObject.AddComponent<AudioSource>();
                src.clip = null;
                src.playOnAwake = false;
                this.m_audioSources[i] = src;
            }

            this.m_audioSourcesPtr = 0;

            // Attach sound collections
            this.m_soundsCollections = new Dictionary<string, SoundsCollection>();
            foreach (var col in this.m_initSoundsCollectionsList)
            {
                this.m_soundsCollections.Add(col.CollectionName, col);
            }

            // Make lookups
            this.m_collectionFromSource = new Dictionary<AudioSource, SoundsCollection>();
            foreach (var src in this.m_audioSources)
            {
                this.m_collectionFromSource[src] = null;
            }

            this.UpdateSourcesSettings();
        }

        /// <summary>
        /// Updates the sound source with all SoundCollection settings if any
        /// </summary>
        /// <param name="src">
        /// The AudioSource component to apply the settings to
        /// </param>
        private void UpdateSourceSettings(AudioSource src)
        {
            if (this.m_collectionFromSource == null)
            {
                return;
            }

            var col = this.m_collectionFromSource[src];
            if (col != null)
            {
                src.mute = this.SoundsOnlyMuted;
                src.volume = Math.Min(this.m_masterVolume, col.m_volume);
                src.pitch = col.m_actualPitch;
                src.pan = col.m_pan2D;
                src.bypassEffects = col.m_bypassEffects;
                src.bypassListenerEffects = col.m_bypassListenerEffects;
                src.bypassReverbZones = col.m_bypassReverbZones;
                src.priority = col.m_priority;
                src.loop = col.m_loop;
            }
        }

        /// <summary>
        /// Updates all sources and loop source's settings. (Mute, volume, ...etc)
        /// </summary>
        public void UpdateSourcesSettings()
        {
            foreach (var src in this.m_audioSources)
            {
                this.UpdateSourceSettings(src);
            }

            if (this.m_loopSource != null)
            {
                this.m_loopSource.mute = this.MusicMuted;
                this.m_loopSource.volume = Math.Min(this.m_masterVolume, this.m_backgroundLoopVolume);
                this.m_loopSource.pitch = this.m_backgroundLoopPitch;
                this.m_loopSource.pan = this.m_backgroundLoopPan2D;
                this.m_loopSource.bypassEffects = this.m_backgroundLoopBypassEffects;
                this.m_loopSource.bypassListenerEffects = this.m_backgroundLoopBypassListenerEffects;
                this.m_loopSource.bypassReverbZones = this.m_backgroundLoopBypassReverbZones;
                this.m_loopSource.priority = this.m_backgroundLoopPriority;
            }
        }

        /// <summary>
        /// Returns the currently used source of the given sound type name
        /// </summary>
        /// <param name="p_soundTypeName">
        /// The name of the sound type to return it's source
        /// </param>
        /// <returns>
        /// The AudioSource of the sound type
        /// </returns>
        public AudioSource GetAudioSource(string p_soundTypeName)
        {
            AudioSource match = null;
            foreach (var src in this.m_audioSources)
            {
                if (this.m_collectionFromSource[src] == this.m_soundsCollections[p_soundTypeName])
                {
                    if (src.isPlaying)
                    {
                        return src;
                    }

                    if (match == null)
                    {
                        match = src;
                    }
                }
            }

            return match;
        }

        /// <summary>
        /// Plays a sound
        /// </summary>
        /// <param name="p_soundTypeName">
        /// Name of the sound type to play
        /// </param>
        /// <param name="p_excludeCurrentClipFromChoices">
        /// Should we exclude the current clip from playing (If it's already playing)? 
        /// </param>
        public void Play(string p_soundTypeName, bool p_excludeCurrentClipFromChoices = false)
        {
            var initPtr = this.m_audioSourcesPtr;
            AudioSource selectedSound = null;
            do
            {
                this.IncrementSourcesPtr();
                selectedSound = this.m_audioSources[this.m_audioSourcesPtr];
            }
            while (selectedSound.isPlaying && (initPtr != this.m_audioSourcesPtr));

            try
            {
                this.m_collectionFromSource[selectedSound] = this.m_soundsCollections[p_soundTypeName];
                selectedSound.clip = this.m_soundsCollections[p_soundTypeName].RandomClip(p_excludeCurrentClipFromChoices);
            }
            catch (KeyNotFoundException)
            {
                // Ignore
                return;
            }

            this.UpdateSourceSettings(selectedSound);
            selectedSound.Play();
        }

        /// <summary>
        /// Stops the specified sound.
        /// </summary>
        /// <param name="p_soundTypeName">
        /// The sound type name to stop
        /// </param>
        public void Stop(string p_soundTypeName)
        {
            var src = this.GetAudioSource(p_soundTypeName);
            if (src != null)
            {
                src.Stop();
            }
        }

        /// <summary>
        /// Removes all instances of AudioSource components attached to the parent
        /// </summary>
        public void RemoveAllAudioSources()
        {
            var comps = this.GetComponents<AudioSource>();
            foreach (var comp in comps)
            {
                DestroyImmediate(comp);
            }
        }
    }
}
