/*
 * Shows a loading pop-up only when an operation outlasts a delay. CreateDelayedLoadingBox returns
 * a CreateBoxCall token and starts a coroutine that shows the box after the delay unless the token
 * was cancelled. CancelOrClosePopUp then either cancels a pending token or closes the current
 * pop-up.
 */
using UnityEngine;
using System.Collections;

namespace TELVOVIO.Engine
{
    [Manager]
    public class PopUpToolsManager : Singleton<PopUpToolsManager>
    {
        public CreateBoxCall CreateDelayedLoadingBox(string _title, float _delay = 0.5f)
        {
            CreateBoxCall _createBoxCall = new CreateBoxCall();
            StartCoroutine(CreateDelayedLoadingBoxCall(_createBoxCall, _title, _delay));
            return _createBoxCall;
        }

        IEnumerator CreateDelayedLoadingBoxCall(CreateBoxCall _createBoxCall, string _title, float _delay)
        {
            yield return new WaitForSeconds(_delay);

            // The flag is cleared both when the box is shown here and when it is cancelled, so a
            // later CancelOrClosePopUp can tell the cases apart.
            if (_createBoxCall.doCallAfterDelay)
            {
                _createBoxCall.doCallAfterDelay = false;
                PopUpTools.CreateLoadingBox(_title);
            }
        }

        /// <summary>
        /// A still-pending token is cancelled so no box appears. Otherwise, or with no token,
        /// whatever pop-up is current is closed, which may not be the loading box.
        /// </summary>
        public void CancelOrClosePopUp(CreateBoxCall _createBoxCall = null)
        {
            if (_createBoxCall != null)
            {
                if (_createBoxCall.doCallAfterDelay)
                {
                    _createBoxCall.doCallAfterDelay = false;
                }
                else
                {
                    if (PopUpTools.Instance != null)
                    {
                        PopUpTools.Instance.Close();
                    }
                }
            }
            else
            {
                if (PopUpTools.Instance != null)
                {
                    PopUpTools.Instance.Close();
                }
            }
        }

        public class CreateBoxCall
        {
            public bool doCallAfterDelay = true;
        }
    }
}
