/*
 * Fills one leaderboard row with a name, rank, score and avatar key, then styles it by rank. Ranks
 * 1 to 3 each show their own podium background object and name color. Any other rank hides all
 * three and picks the background sprite and tint from whether the row is the player's own.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class GameLeaderboardItem : BaseMonoBehaviour
    {
        public UILabel m_pseudoLabel;
        public UILabel m_rankLabel;
        public UILabel m_scoreLabel;
        public ProfileAvatar m_avatar;

        public UISprite m_background;

        public Color m_colorFirst;
        public Color m_colorSecond;
        public Color m_colorThird;

        public Color m_colorMyRank;
        public Color m_colorNormal;

        public GameObject m_backgroundFirst;
        public GameObject m_backgroundSecond;
        public GameObject m_backgroundThird;

        [UIAtlasSelectorAttribute]
        public UIAtlas m_atlasName;

        [UISpriteSelectorAttribute("m_atlasName")]
        public string m_backgroundMyrank;
        [UISpriteSelectorAttribute("m_atlasName")]
        public string m_backgroundNormal;

        public Color m_backgroundNormalEven;
        public Color m_backgroundNormalOdd;


        /// <summary>
        /// Every branch sets all three podium objects, so a call fully overrides what an earlier
        /// call showed. Ranks 1 to 3 leave m_background's sprite and color as they were.
        /// </summary>
        public void SetData(string pPseudo, long pRank, long pScore, string pAvatar, bool pIsPlayer)
        {
            m_pseudoLabel.text = pPseudo;
            m_rankLabel.text = pRank.ToString();
            m_scoreLabel.text = pScore.ToString();
            m_avatar.SetAvatar(pAvatar);

            if (pRank == 1)
            {
                m_backgroundFirst.SetActive(true);
                m_backgroundSecond.SetActive(false);
                m_backgroundThird.SetActive(false);

                m_pseudoLabel.color = m_colorFirst;
            }
            else if (pRank == 2)
            {
                m_backgroundFirst.SetActive(false);
                m_backgroundSecond.SetActive(true);
                m_backgroundThird.SetActive(false);

                m_pseudoLabel.color = m_colorSecond;
            }
            else if (pRank == 3)
            {
                m_backgroundFirst.SetActive(false);
                m_backgroundSecond.SetActive(false);
                m_backgroundThird.SetActive(true);

                m_pseudoLabel.color = m_colorThird;
            }
            else
            {
                m_backgroundFirst.SetActive(false);
                m_backgroundSecond.SetActive(false);
                m_backgroundThird.SetActive(false);

                // The player's row outside the top three always uses the my-rank sprite with the
                // even tint, whatever the parity of its rank.
                if (pIsPlayer)
                {
                    m_background.spriteName = m_backgroundMyrank;
                    m_background.color = m_backgroundNormalEven;
                    m_pseudoLabel.color = m_colorMyRank;
                }
                else
                {
                    m_background.spriteName = m_backgroundNormal;
                    // Non-player rows alternate tint: rank 5 gives the odd color and rank 6 the
                    // even one. A negative odd rank gives -1 here and so also takes the even
                    // color.
                    m_background.color = pRank % 2 == 1 ? m_backgroundNormalOdd : m_backgroundNormalEven;
                    m_pseudoLabel.color = m_colorNormal;
                }
            }
        }
    }
}
