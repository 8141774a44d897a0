/*
 * A single tutorial page view; UpdatePage puts the given texture into its image and the given text
 * into its label.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class TutorialPopupPage : BaseMonoBehaviour
    {
        public UITexture m_imageSprite;
        public UILabel m_textLabel;
        public Collider[] m_dragScrollColliders;

        public void UpdatePage(Texture pTexture, string pText)
        {
            m_imageSprite.mainTexture = pTexture;
            m_textLabel.text = pText;
        }
    }
}
