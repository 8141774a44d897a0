/*
 * Animates a one-shot ring effect that spins, grows with decaying speed and fades, then destroys
 * itself. With the defaults the growth adds at most 0.2/(1-0.9) = 2 units of scale. Alpha reaches
 * 0.9^22 ≈ 0.098 on the 22nd Update, when the object is destroyed. All steps are per frame, so
 * timing depends on frame rate.
 */
using UnityEngine;

namespace TELVOVIO.Engine.FX
{
    public class LightningRing : MonoBehaviour
    {
        public float Speed = 5f;
        public float ScaleDelta = 0.2f;
        public float ScaleDump = 0.9f;
        public float AlphaDump = 0.9f;

        protected float delta;
        protected Transform trans;
        protected Vector3 rot;
        protected Vector3 scale;
        protected Renderer m_renderer;
        protected float alpha = 1f;

        // Use this for initialization
        void Start()
        {
            trans = gameObject.GetComponent<Transform>();
            m_renderer = gameObject.GetComponent<Renderer>();

            scale = trans.localScale;
            rot = trans.localRotation.eulerAngles;

            delta = ScaleDelta;
            alpha = 1f;
        }

        // Update is called once per frame
        void Update()
        {
            rot.z += Speed;

            scale.x += delta;
            scale.y = scale.x;
            delta *= ScaleDump;

            trans.localRotation = Quaternion.Euler(rot);
            trans.localScale = scale;
            // Writes the "_Alpha" float on the renderer's material, so the shader must expose that
            // property.
            m_renderer.material.SetFloat("_Alpha", alpha);

            alpha *= AlphaDump;
            if (alpha < 0.1f)
            {
                Destroy(gameObject, 0f);
            }
        }
    }
}
