/*
 * Asset data for a button: an atlas, a sprite name chosen from that atlas, and a font.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO
{
    public class ButtonValidParameters : BaseScriptableObject
	{
		[UIAtlasSelector]
		public UIAtlas _atlas;
		[UISpriteSelector("_atlas")]
		public string _buttonSkin;
        public Font _font;
	}

}
