/*
 * Rewrites the assigned label with Score.Value every frame.
 */
using UnityEngine;

public class ScoreUI : MonoBehaviour {

    public UILabel m_scoreLabel;

    void Update()
    {
        m_scoreLabel.text = Score.Value.ToString();
    }
}
