/*
 * Fades an overlay in when the application loses focus and out when it regains focus, and does
 * nothing while an NGUI input field is selected.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class ResumeFader : BaseMonoBehaviour
    {
        public Tweener m_overlayTweener;

        /// <summary>
        /// Unity sends this message to components on the object whenever focus changes.
        /// </summary>
        public void OnApplicationFocus(bool focus)
        {
            //In the editor, the tweener component may not be set
            if (m_overlayTweener == null)
                return;

            //Check if the Input is Focus, doesn't do the Show or Hide Tween
            if (UIInput.selection != null)
            {
                return;
            }

            if(focus)
            {
                m_overlayTweener.Hide(false);
            }
            else
            {
                m_overlayTweener.Show(false);
            }
        }

        public void Update()
        {
        }
    }
}
