/**
 * Class to Disable some buttons of the main menu
 */

using System;
using UnityEngine;
using TELVOVIO.Engine;

[System.Serializable]
public class MenuSkinParameters
{
    public Texture2D menuBackground;
}

public class GlobalGameSettingsMainMenu : BaseMonoBehaviour
{
    public UIGrid menuGrid;
    public GameObject helpOption;
    
        /// <summary>
        /// With no short help widget, hides the help entry and repositions the grid so the
        /// remaining entries close the gap.
        /// </summary>
        private void Start()
        {
            var parameters = TutorialScreenParameters.Get();
            if (parameters.m_shortHelpWidget == null)
            {
                helpOption.SetActive(false);
                menuGrid.Reposition();
            }
        }
}
