namespace CasualUtilities
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The sounds collection.
    /// </summary>
    [ExecuteInEditMode]
    public class SoundsCollection : MonoBehaviour
    {
        /// <summary>
        /// The m_current index.
        /// </summary>
        private int m_currentIndex = -1;

        /// <summary>
        /// Gets the Name of this collection
        /// </summary>
        [HideInInspector]
        public string CollectionName
        {
            get
            {
                return this.gameObject.name;
            }
        }

        #region Sounds
        /// <summary>
        /// A list of AudioClip
        /// </summary>
        public List<AudioClip> m_sounds;
        #endregion

        #region Basic Sound And AudioSource Settings
        /// <summary>
        /// Should this collection loop
        /// </summary>
        public bool m_loop;

        /// <summary>
        /// The m_priority.
        /// </summary>
        [Range(0, 255)]
        public int m_priority = 128;

        /// <summary>
        /// The m_bypass effects.
        /// </summary>
        public bool m_bypassEffects;

        /// <summary>
        /// The m_bypass listener effects.
        /// </summary>
        public bool m_bypassListenerEffects;

        /// <summary>
        /// The m_bypass reverb zones.
        /// </summary>
        public bool m_bypassReverbZones;

        /// <summary>
        /// The m_volume.
        /// </summary>
        [Range(0, 1)]
        public float m_volume = 1f;

        /// <summary>
        /// The m_min pitch.
        /// </summary>
        [HideInInspector]
        public float m_minPitch = 1f;

        /// <summary>
        /// The m_max pitch.
        /// </summary>
        [HideInInspector]
        public float m_maxPitch = 1f;

        /// <summary>
        /// The m_random pitch.
        /// </summary>
        public bool m_randomPitch;

        /// <summary>
        /// The m_pitch.
        /// </summary>
        [HideInInspector]
        public float m_pitch = 1;

        /// <summary>
        /// The m_actual pitch.
        /// </summary>
        [HideInInspector]
        public float m_actualPitch = 1;

        /// <summary>
        /// The m_pan 2 d.
        /// </summary>
        [HideInInspector]
        public float m_pan2D;
        #endregion

        /// <summary>
        /// The update pitch.
        /// </summary>
        public void UpdatePitch()
        {
            this.m_actualPitch = this.m_randomPitch ? this.GetRandomPitch() : this.m_pitch;
        }

        /// <summary>
        /// Gets a random AudioClip from A list os sounds attached to this instance of SoundCollection
        /// </summary>
        /// <param name="p_excludeCurrentOne">
        /// Should we exclude the current AudioClip playing
        /// </param>
        /// <returns>
        /// The AudioClip
        /// </returns>
        public AudioClip RandomClip(bool p_excludeCurrentOne = false)
        {
            var currIndex = (p_excludeCurrentOne && this.m_sounds.Count >= 2) ? this.m_currentIndex : -1;
            var selectedIndex = 0;
            do
            {
                selectedIndex = Random.Range(0, this.m_sounds.Count);
            }
            while (selectedIndex == currIndex);

            this.m_currentIndex = selectedIndex;

            this.UpdatePitch();

            return selectedIndex < this.m_sounds.Count ? this.m_sounds[selectedIndex] : null;
        }

        /// <summary>
        /// Generates a random pitch using the Min and Max pitch values
        /// </summary>
        /// <returns>
        /// The pitch value
        /// </returns>
        public float GetRandomPitch()
        {
            return Random.Range(this.m_minPitch, this.m_maxPitch);
        }
    }
}
