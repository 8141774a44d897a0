/*
 * Holds a list of dream categories as a BaseScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class DreamParameters : BaseScriptableObject 
	{
		public List<DreamCategory> m_categories = new List<DreamCategory>();
	}
}
