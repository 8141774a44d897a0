/*
 * Copies Combo.Ratio into the progress bar on the same object every frame, and does nothing if
 * there is no bar.
 */
using UnityEngine;

public class ComboUI : MonoBehaviour
{
    private UIProgressBar m_comboBar;

    void Start()
	{
        m_comboBar = GetComponent<UIProgressBar>();
    }

    void Update()
    {
        if(m_comboBar)
            m_comboBar.value = Combo.Ratio;
    }
}
