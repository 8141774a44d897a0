/*
 * Shows Score.Value once, at Start, on the attached UILabel if there is one.
 */
using UnityEngine;

public class FinalScoreLabel : MonoBehaviour {

    void Start()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = Score.Value.ToString();
        }
    }
}
