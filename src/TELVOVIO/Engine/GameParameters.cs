/*
 * Settings asset holding a serialized list of Game entries, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine
{
public class GameParameters : BaseScriptableObject
{
	public List<Game> m_games = new List<Game>();
}

}
