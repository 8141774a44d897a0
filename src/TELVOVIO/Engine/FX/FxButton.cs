/*
 * Gives a button a springy press effect by scaling a target object. Start waits for a parent scale
 * tween to leave zero scale, then records the reference scale. FixedUpdate moves a virtual depth
 * value toward -1 while pressed, lets it spring back and oscillate to 0 on release, and maps that
 * depth to the target's x and y scale.
 */
using UnityEngine;
using System.Collections;

namespace TELVOVIO.Engine.FX
{
    public class FxButton : MonoBehaviour
    {
        protected Vector3 pos = new Vector3();
        protected Vector3 vitesse = new Vector3();

        public float elasticityForce = 0.1f;
        public float damp = 0.95f;

        public float positionRange = 32f;
        public float rotationRange = 45f;
        public float scaleRange = .5f;

        protected Vector3 newPosition;
        protected Vector3 refPosition;
        protected Vector3 newScale;
        protected Vector3 refScale;

        protected bool bPress;

        public GameObject parent;
        public GameObject target;
        protected Tweener parentTweener;

        private bool m_initialized;

        /// <summary>
        /// The depth the pressed state eases toward; only its z is used for scale.
        /// </summary>
        protected static Vector3 PUSH_STATE_POSITION = new Vector3(0, 0, -1f);

        IEnumerator Start()
        {
            if (parent != null)
            {
                parentTweener = parent.GetComponentInParent<Tweener>();
            }
            else
            {
                parentTweener = GetComponentInParent<Tweener>();
            }

            // Capturing scale while an intro scale tween is still at zero would make the reference
            // scale zero, so it waits.
            if (parentTweener != null && parentTweener.type == Tweener.TweenerType.SCALE)
            {
                while (parentTweener.transform.localScale == Vector3.zero)
                {
                    yield return null;
                }
            }

            pos.Set(0, 0, -1);
            vitesse.Set(0, 0, 0);

            newPosition = this.transform.localPosition;
            refPosition = this.transform.localPosition;

            newScale = this.transform.localScale;
            refScale = this.transform.localScale;

            if (!target)
            {
                target = gameObject;
            }

            m_initialized = true;
        }

        void FixedUpdate()
        {
            if (!m_initialized)
            {
                return;
            }

            if (bPress == true)
            {
                // Each fixed step moves 20% of the remaining way toward z = -1, with velocity
                // cleared so release starts from rest.
                pos = pos * 0.8f + PUSH_STATE_POSITION * 0.2f;
                vitesse.Set(0, 0, 0);
            }
            else
            {
                vitesse *= damp;
                vitesse += -pos * elasticityForce;

                // Truncating to two decimals rounds toward zero, so a decaying oscillation settles
                // at exactly 0.
                vitesse.z = (float)(System.Math.Truncate(vitesse.z * 100) / 100);

                pos += vitesse;
                pos.z = (float)(System.Math.Truncate(pos.z * 100) / 100);
            }

            // With scaleRange 0.5: z = -1 gives 1.25, z = 0 gives 1.0 and z = 1 gives 0.75, each
            // times the reference scale.
            newScale.x = (1 + scaleRange * .5f) - scaleRange * (pos.z * .5f + .5f);
            newScale.y = newScale.x;

            newScale.x *= refScale.x;
            newScale.y *= refScale.y;

            newScale.x = (float)(System.Math.Truncate(newScale.x * 100) / 100);
            newScale.y = (float)(System.Math.Truncate(newScale.y * 100) / 100);

            target.transform.localScale = newScale;
        }

        void OnPress(bool b)
        {
            bPress = b;
        }

        /// <summary>
        /// Dragging off the button releases it, so the spring returns even without a release event.
        /// </summary>
        void OnDragOut(GameObject go)
        {
            bPress = false;
        }
    }
}
