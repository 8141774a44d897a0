/*
 * Holds project-wide popup styling in one ScriptableObject asset: an atlas, a background sprite,
 * and the title's font, size, style, color, effect and gradient. Callers reach it through the
 * static Get, which loads the asset from Resources once and caches it.
 */
using UnityEngine;

/// <summary>
/// Container class for several parameters that are used to manage popups.
/// </summary>
public class PopupParameters : TELVOVIO.Engine.BaseScriptableObject
{

    [TELVOVIO.UIAtlasSelector]
    /// <summary>
    /// The atlas containing the sprites for the different popups used in this project if the sprite type is ui sliced.
    /// </summary>
    public UIAtlas atlas;

    /// <summary>
    /// The string argument names the atlas field above, so keep the two in step if that field is
    /// renamed.
    /// </summary>
    [TELVOVIO.UISpriteSelector("atlas")]
    /// <summary>
    /// The sprite to use in the popup background.
    /// </summary>
    public string spriteBackground;

    /// <summary>
    /// The font to use in the popup title.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public Font titleFont;

    /// <summary>
    /// The size of the title font.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public int titleSize;

    /// <summary>
    /// The style of the title font.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public FontStyle titleStyle;

    /// <summary>
    /// The color of the title font.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public Color titleColor;

    /// <summary>
    /// The effect used for the title.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public UILabel.Effect titleEffectStyle;

    /// <summary>
    /// The effect color for the title.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public Color titleEffectColor;

    /// <summary>
    /// The distance of the title title.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public Vector2 titleEffectDistance;

    /// <summary>
    /// If the title gradient is applied.
    /// FOLLOW NOTATION USED IN UNIFIED PARAMETERS.
    /// </summary>
    public bool titleApplyGradient;

    //used to get access to the prefab popupparams, should not be edited !
    static PopupParameters _params;
    /// <summary>
    /// Loads the asset named PopupParameters from a Resources folder on first use and caches it. If
    /// no such asset exists, the cast yields null, nothing is cached and the load is retried on the
    /// next call.
    /// </summary>
    public static PopupParameters Get()
    {
        if (_params == null)
        {
            _params = Resources.Load("PopupParameters") as PopupParameters;
        }

        return _params;
    }
}
