namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// The particle system shape keeper.
    /// </summary>
    public class ParticleSystemShapeKeeper : MonoBehaviour
    {
        /// <summary>
        /// The m_widget.
        /// </summary>
        public UIWidget m_widget;

        /// <summary>
        /// The m_particle system.
        /// </summary>
        private ParticleSystem m_particleSystem;

        /// <summary>
        /// The m_original x.
        /// </summary>
        private float m_originalX;

        /// <summary>
        /// The m_original widget size.
        /// </summary>
        private float m_originalWidgetSize;

        /// <summary>
        /// The m_original emission rate.
        /// </summary>
        private float m_originalEmissionRate;

        /// <summary>
        /// The m_original lifetime.
        /// </summary>
        private float m_originalLifetime;

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            this.m_particleSystem = this.GetComponent<ParticleSystem>();
            this.m_originalX = this.m_particleSystem.transform.localScale.x;
            this.m_originalWidgetSize = this.m_widget.localSize.x;
            this.m_originalEmissionRate = this.m_particleSystem.emissionRate;
            this.m_originalLifetime = this.m_particleSystem.startLifetime;
        }

        /// <summary>
        /// The update.
        /// </summary>
        private void Update()
        {
            var newWidth = this.m_widget.localSize.x;
            var delta = newWidth / this.m_originalWidgetSize;

            var scale = this.m_particleSystem.transform.localScale;
            scale.x = delta * this.m_originalX;
            this.m_particleSystem.transform.localScale = scale;

            this.m_particleSystem.emissionRate = this.m_originalEmissionRate * delta;
            this.m_particleSystem.startLifetime = this.m_originalLifetime * delta;
        }
    }
}
