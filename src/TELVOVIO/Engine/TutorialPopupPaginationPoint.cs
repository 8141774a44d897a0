/*
 * A pagination dot that switches both its sprite and its button's normal sprite between the on and
 * off names, so the button keeps showing the current state.
 */
namespace TELVOVIO.Engine
{
    public class TutorialPopupPaginationPoint : BaseMonoBehaviour
    {
        public UISprite m_sprite;
        public UIButton m_button;
        public string m_spriteNameOn = "point_on";
        public string m_spriteNameOff = "point_off";

        public void SetState(bool pState)
        {
            m_sprite.spriteName = pState ? m_spriteNameOn : m_spriteNameOff;
            m_button.normalSprite = pState ? m_spriteNameOn : m_spriteNameOff;
        }
    }
}
