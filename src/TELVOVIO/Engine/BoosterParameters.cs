/*
 * Menu-side booster list and atlas; the end-game failure booster is identified by its type and
 * kept out of the regular list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class BoosterParameters : LocalModel
	{
		//Contient la liste des boosters
		[HideInInspector] public List<Booster> m_boosters=new List<Booster>();
		//Contient l 'atlas source de l'image du booster
		[HideInInspector] public UIAtlas m_atlas;

		[HideInInspector] public string typeBoosterEndGame;

		public List<Booster> Boosters
		{
			// Builds a new filtered list on every read, so changes to that list don't touch
			// m_boosters.
			get{return m_boosters.Where(b=>b.m_type!=typeBoosterEndGame).ToList();}
		}

		public Booster FailureBooster
		{
			// Null when no booster has that type.
			get{return m_boosters.Find(b=>b.m_type == typeBoosterEndGame);}
		}   
	}
}
