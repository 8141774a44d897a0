/*
 * A ScriptableObject holding the game's own art for the score screen: the currencies texture and
 * the mascot texture. ScoreScreenActions loads it from DreamcatcherParameters/ScoreScreenParameters
 * and puts each texture that is set in place of the screen's default.
 */
using UnityEngine;

public class ScoreScreenParameters : TELVOVIO.Engine.BaseScriptableObject
{
	public Texture2D m_gameCurrenciesTexture;
	public Texture2D m_gameMascotTexture;
}
