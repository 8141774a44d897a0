/*
 * Holds an array of serializable key and value string pairs.
 */
using System;

namespace TELVOVIO.Engine
{
	public class LocalizationParameters : BaseScriptableObject 
	{
		public LocalizationPair[] m_dico;
	}

	[Serializable]
	public class LocalizationPair
	{
		public String key;
		public String value;
	}
}
