/*
 * One tutorial page: a localization key for its text and a texture for its image.
 */
using UnityEngine;

/// <summary>
/// Content of a single tutorial page.
/// </summary>
[System.Serializable]
public class TutorialScreenPageParameters
{
    [TELVOVIO.LocalizationKey]
    public string m_textLocalizationKey;

    public Texture m_texture;
}
