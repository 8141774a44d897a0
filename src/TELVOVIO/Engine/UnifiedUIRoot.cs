/*
 * Keeps the overlay camera of the unified UI root switched on only while an overlay is shown.
 */
using TELVOVIO.Engine;
using UnityEngine;

namespace TELVOVIO.Engine
{
    /// <summary>
    /// Polls every frame, comparing the camera's own active flag with the count of tracked children
    /// whose activeSelf is true. Hiding or removing the last overlay switches the camera off, and
    /// adding one switches it back on.
    /// </summary>
    public class UnifiedUIRoot : BaseMonoBehaviour
    {
        /*****************************************************************************
        * INSPECTOR MEMBERS
        * ***************************************************************************/
        /// <summary>
        /// Reference to Camera
        /// </summary>
        public GameObject m_uiCamera;

        /*****************************************************************************
         * MONOBEHAVIOUR
         * ***************************************************************************/

        private void Update()
        {
            //Active the Unified Camera if has child
            if (m_uiCamera.activeSelf)
            {
                //If camera is active and doesn't have childs
                if (UnifiedUIRootTools.GetActiveChildCount() == 0)
                {
                    //Deactivate Camera
                    m_uiCamera.SetActive(false);
                }
            }
            //Deactivate the Unified Camera if has no child
            else
            {
                //If camera isn't active and has childs
                if (UnifiedUIRootTools.GetActiveChildCount() > 0)
                {
                    //Active camera
                    m_uiCamera.SetActive(true);
                }
            }
        }
    }
}
