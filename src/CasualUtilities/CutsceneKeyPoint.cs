namespace CasualUtilities
{
    using UnityEngine;

    /// <summary>
    /// The cutscene key point.
    /// </summary>
    [System.Serializable]
    [ExecuteInEditMode]
    public class CutsceneKeyPoint : MonoBehaviour
    {
        /// <summary>
        /// The m_animation to next key point.
        /// </summary>
        public AnimationCurve m_animationToNextKeyPoint;

        /// <summary>
        /// The m_time to reach next key point.
        /// </summary>
        public float m_timeToReachNextKeyPoint = 1f;

        /// <summary>
        /// Gets or sets the index in keypoints list.
        /// </summary>
        public int IndexInKeypointsList { get; set; }

        /// <summary>
        /// Gets or sets the camera.
        /// </summary>
        public CasualCamera Camera { get; set; }

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            if (m_animationToNextKeyPoint == null)
            {
                m_animationToNextKeyPoint = new AnimationCurve();
            }
        }
    }
}
