namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// The parallax layer.
    /// </summary>
    public class ParallaxLayer : MonoBehaviour
    {
        /// <summary>
        /// The m_parallax factor.
        /// </summary>
        public float m_parallaxFactor;

        /// <summary>
        /// The m_v3 initial position.
        /// </summary>
        private Vector3 m_v3InitialPosition;

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            this.m_v3InitialPosition = this.transform.localPosition;
        }

        /// <summary>
        /// The move relatively to parent by the calculated factor for this layer.
        /// </summary>
        /// <param name="p_totalDX">
        /// The p_total dx.
        /// </param>
        /// <param name="p_totalDY">
        /// The p_total dy.
        /// </param>
        public void Move(float p_totalDX, float p_totalDY)
        {
            var v3position = this.m_v3InitialPosition;
            var actualParralaxFactor = 1 - this.m_parallaxFactor;
            v3position.x = this.m_v3InitialPosition.x + (p_totalDX * actualParralaxFactor);
            v3position.y = this.m_v3InitialPosition.y + (p_totalDY * actualParralaxFactor);

            this.transform.localPosition = v3position;
        }
    }
}
